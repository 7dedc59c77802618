/*
 * Runs the launch from SplashScene against the test server: it gets an identifier, stores it in
 * PlayerPrefs as uid, checks registration, then shows the registration buttons or loads the
 * player's current scene. The constructor clears the loading screens' statics that GameTest leaves
 * alone, since these tests start outside the city. launch loads the splash scene, steps once so
 * its objects exist, and returns its StartupScript.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The launch job: splash, identifier, registration check, then the registration buttons or the player's current scene.
public class LaunchTests : GameTest
{
	public LaunchTests()
	{
		SceneLoadingScript.Instance = null;
		SceneLoadingScript.IsShown = SceneLoadingScript.IsHiding = false;
		FastSceneLoadingScript.Instance = null;
		FastSceneLoadingScript.IsShown = FastSceneLoadingScript.IsHiding = false;
		LoadingSceneScript.CachedSceneResults = null;
		LoadingSceneScript.SceneToLoad = null;
		LoadingSceneScript.IsFast = false;
		BpInterstitialAd.AdLoading = false;
		BackpackerManager.Instance = null;
		TutorialCharacterScript.Shown = false;
		Player.setLanguage("en");
		Player.timeStatus = DayTime.NONE;
		Scenes.Register();
	}

	StartupScript launch()
	{
		SceneManager.LoadScene("SplashScene");
		// One step so the splash scene's objects exist before Find looks them up.
		EngineLoop.Step();
		return GameObject.Find("SplashScene").GetComponent<StartupScript>();
	}

	[Fact]
	public void NotRegisteredShowsRegistrationButtons()
	{
		var startup = launch();
		// Unregistered, the buttons controller is activated and its animator gets the
		// ShowStartScreenButtons trigger.
		Assert.True(EngineLoop.RunUntil(() => startup.ButtonsController.gameObject.activeSelf, 10));
		Assert.False(startup.Ixsavel.gameObject.activeSelf);
		Assert.Equal("100001", PlayerPrefs.GetString("uid"));
		Assert.Equal(1, asked("check_registration.php"));
		Assert.True(startup.ButtonsController.GetComponent<Animator>().WasTriggered("ShowStartScreenButtons"));
	}

	[Fact]
	public void RegisteredGoesToCurrentScene()
	{
		Server.Answer("check_registration", "{\"success\":true,\"code\":0,\"registered\":true}");
		Server.Answer("get_current_scene", "{\"success\":true,\"code\":0,\"data\":{\"scene_name\":\"Rome\",\"is_night\":\"1\",\"locale_code\":\"sv\"}}");
		launch();
		// The night is read while loading; the city's own data sets the time of day once it has loaded.
		DayTime timeWhileLoading = DayTime.NONE;
		// The loop records the time of day on the first frame the loading scene is loaded, because
		// the city's own data can change it once Rome is in; is_night "1" must give Night there.
		Assert.True(EngineLoop.RunUntil(() =>
		{
			bool loading = SceneManager.GetSceneByName("LoadingScene").isLoaded;
			if (loading && timeWhileLoading == DayTime.NONE)
				timeWhileLoading = Player.timeStatus;
			return !loading && SceneManager.GetActiveScene().name == "Rome";
		}, 20));
		Assert.Equal(DayTime.Night, timeWhileLoading);
		// The scene answer's locale_code sets the language as well.
		Assert.Equal("sv", Player.language);
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_asset_bundle.php" && r.Fields["s"] == "Rome");
		// The guide greets the auto-logged-in player.
		Assert.True(EngineLoop.RunUntil(() => TutorialCharacterScript.Shown && PlayerPrefs.GetInt("ROME_INTRO_WELCOME_PART") == 1, 10));
	}

	// The guide then leads on (SleepWeatherTests.NewPlayerIsLedThroughRomesTutorialToTheTravelCenter).
	[Fact]
	public void QuickStartGuestIsWelcomedInRome()
	{
		var startup = launch();
		Assert.True(EngineLoop.RunUntil(() => startup.ButtonsController.gameObject.activeSelf, 10));
		// The first registration check answered not registered, so the buttons showed; the
		// registered answer only serves the calls after it.
		Server.Answer("check_registration", "{\"success\":true,\"code\":0,\"registered\":true}");
		tap(startup.ButtonsController.transform.Find("QuickstartButton").gameObject);
		Assert.True(EngineLoop.RunUntil(() => TutorialCharacterScript.Shown && !MoveCityFirstTime.IsMoving, 30));
		Assert.Equal("Welcome to Rome, Backpacker! I will show you around.", Object.FindObjectOfType<SpeechBubble>().BubbleText);
		// The tourist center pin stays hidden while the guide welcomes the player.
		Assert.False(Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == PinPointTypes.TOURIST_CENTER).IsShown());
	}

	[Fact]
	public void SecondLaunchReusesStoredUid()
	{
		launch();
		Assert.True(EngineLoop.RunUntil(() => asked("check_registration.php") == 1, 10));
		launch();
		Assert.True(EngineLoop.RunUntil(() => asked("check_registration.php") == 2, 10));
		// The second launch reuses the uid stored by the first: one identifier request in all, and
		// the last request still sends 100001.
		Assert.Equal(1, asked("get_unique_identifier.php"));
		Assert.Equal("100001", Server.Requests.Last().Fields["uid"]);
	}

	[Fact]
	public void FailedIdentifierLeavesSplash()
	{
		// A failed identifier stops the launch: after 5 more seconds nothing is stored, no
		// registration check is made, no buttons show and SplashScene is still active.
		Server.Answer("get_unique_identifier", "{\"success\":false,\"code\":1}");
		var startup = launch();
		Assert.True(EngineLoop.RunUntil(() => asked("get_unique_identifier.php") == 1, 10));
		EngineLoop.Run(5);
		Assert.False(PlayerPrefs.HasKey("uid"));
		Assert.Equal(0, asked("check_registration.php"));
		Assert.False(startup.ButtonsController.gameObject.activeSelf);
		Assert.Equal("SplashScene", SceneManager.GetActiveScene().name);
	}
}
