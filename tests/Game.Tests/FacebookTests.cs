using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Facebook in the city, signed in to the stand-in: the friends' pins, a friend's popup and passport; the Settings row.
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

	// The Settings popup's Facebook row, opened by the city's settings button.
	GameObject facebookRow(bool connected)
	{
		PlayerPrefs.SetInt("FBConnected", connected ? 1 : 0);
		PlayerPrefs.SetInt("Settings_IntroOverlay", 1);
		load();
		tap(GameObject.Find("CityMenu/SettingsButton"));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("SettingsPopup/Content") != null, 5));
		EngineLoop.Run(1);
		return Object.FindObjectOfType<FacebookLoginSettings>().gameObject;
	}

	[Fact]
	public void ConnectingLaterInSettingsSavesTheUser()
	{
		var row = facebookRow(false);
		tap(row);
		Assert.True(EngineLoop.RunUntil(() => row.transform.Find("LoggedIn").gameObject.activeSelf, 5));
		Assert.Equal("10000", Server.Requests.Single(r => r.Endpoint == "save_facebook_user.php").Fields["fbid"]);
		Assert.Equal(1, PlayerPrefs.GetInt("FBConnected"));
	}

	[Fact]
	public void LoggingOutInSettingsClearsPrefsAndRestarts()
	{
		var row = facebookRow(true);
		PlayerPrefs.SetString("uid", "555");
		tap(row);
		Assert.False(PlayerPrefs.HasKey("FBConnected"));
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "SplashScene" && PlayerPrefs.HasKey("uid"), 20));
		Assert.Equal("100001", PlayerPrefs.GetString("uid"));
	}
}
