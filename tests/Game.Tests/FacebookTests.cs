using System.Linq;
using UnityEngine;
using Xunit;

// Facebook in the city, signed in to the stand-in: the friends' pins, a friend's popup and passport.
public class FacebookTests : CityTest
{
	[Fact]
	public void FriendPinsOpenTheFriendAndTheirPassport()
	{
		PlayerPrefs.SetInt("FBConnected", 1);
		PlayerPrefs.SetInt("MENU_PASSPORT", 1);
		Server.Answer("get_asset_bundle", "{\"success\":true,\"code\":0,\"data\":{\"asset_bundle_name\":\"passport\",\"asset_bundle_server\":\"http://127.0.0.1/\"}}");
		load();
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<WalkingPersonScript>().Any(w => w.AssignedFacebook), 5));
		Assert.Equal("10001,10002", Server.Requests.Single(r => r.Endpoint == "get_city_facebook_friends.php").Fields["f"]);
		var friend = Object.FindObjectsOfType<WalkingPersonScript>().First(w => w.AssignedFacebook);
		EngineLoop.Run(0.5f);
		tap(friend.Pinpoint);
		Assert.True(EngineLoop.RunUntil(() => opened("FriendPopupScene") && asked("get_friend_info.php") == 1, 5));
		Assert.Equal(friend.FacebookId, Server.Requests.Single(r => r.Endpoint == "get_friend_info.php").Fields["f"]);
		EngineLoop.Run(1);

		tap(GameObject.Find("FriendPopupScene/Content/PassportButton"));
		Assert.True(EngineLoop.RunUntil(() => asked("get_passport.php") == 1, 10));
		Assert.Equal(friend.FacebookId, Server.Requests.Single(r => r.Endpoint == "get_passport.php").Fields["f"]);
	}
}
