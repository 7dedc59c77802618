/*
 * Opens Rome's Settings popup with FBConnected set or cleared, then taps its Facebook row:
 * connecting saves the user on the server and sets FBConnected, logging out clears the prefs and
 * goes back through the splash scene.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Facebook in the city, signed in to the stand-in: the Settings row.
public class FacebookTests : CityTest
{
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
		Assert.Equal(FB.UserId, Server.Requests.Single(r => r.Endpoint == "save_facebook_user.php").Fields["fbid"]);
		Assert.Equal(1, PlayerPrefs.GetInt("FBConnected"));
	}

	[Fact]
	public void LoggingOutInSettingsClearsPrefsAndRestarts()
	{
		var row = facebookRow(true);
		PlayerPrefs.SetString("uid", "555");
		tap(row);
		Assert.False(PlayerPrefs.HasKey("FBConnected"));
		// The splash flow asks the server for a new identifier, so uid comes back as 100001
		// instead of the 555 put in before.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "SplashScene" && PlayerPrefs.HasKey("uid"), 20));
		Assert.Equal("100001", PlayerPrefs.GetString("uid"));
	}
}
