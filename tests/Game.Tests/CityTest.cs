using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A test in Rome (city 6): the city's statics reset, the scenes registered, a player who has just logged in.
public abstract class CityTest : GameTest
{
	protected CityTest()
	{
		CityController.Instance = null;
		CityController.LocationQuestions = null;
		CityController.PushRegistered = true;
		CurrencyManager.Instance = null;
		CurrencyManager.Initiated = CurrencyManager.ShouldRefresh = CurrencyManager.HasShownEnergyLowPopUp = false;
		CurrencyManager.Tickets = 0;
		PinPointManager.Instance = null;
		PinPointScript.MouseDown = WalkingPersonScript.MouseDown = false;
		JobsManager.Instance = null;
		JobsManager.fetchedJobs = null;
		TravelTicketsManager.Instance = null;
		EncountersManager.NextEncounter = null;
		AchievementsManager.Instance = null;
		BackpackerManager.Instance = null;
		PopupsManager.Instance = null;
		ParametersManager.Instance = null;
		SceneLoadingScript.Instance = null;
		SceneLoadingScript.IsShown = SceneLoadingScript.IsHiding = false;
		LoadingSceneScript.CachedSceneResults = null;
		BpInterstitialAd.AdLoading = GlobeScript.Travelling = false;
		BpSupersonicManager.Instance = null;
		BuyItemPopup.Callback = null;
		Passport.ForceCityId = 0;
		CityFireworks.Show = false;
		TutorialCharacterScript.Shown = false;
		ParameterPassing.ClearParameters();
		ParameterPassing.ClearResults();
		Player.timeStatus = DayTime.NONE;
		Scenes.Register();
		// Rome unlocks its menus and pins for a player who has just logged in.
		PlayerPrefs.SetInt("JUST_LOGGED_IN", 1);
		PlayerPrefs.SetInt("Romefirstmove", 1);
		PlayerPrefs.SetString("uid", "100001");
	}

	// What else a class waits for once Rome's pins and popups are up.
	protected virtual bool ready()
	{
		return true;
	}

	protected CityController load()
	{
		SceneManager.LoadScene("Rome");
		Assert.True(EngineLoop.RunUntil(() => PinPointManager.Instance != null && PopupsManager.Instance != null && ready(), 10));
		EngineLoop.Run(1);
		return CityController.Instance;
	}

	// The default answer of an endpoint, as is or with one value changed.
	protected static string response(string endpoint)
	{
		return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "responses", endpoint + ".json"));
	}

	protected static string changed(string endpoint, string from, string to)
	{
		return response(endpoint).Replace(from, to);
	}

	protected static bool opened(string popup)
	{
		return PopupsManager.Instance.Popups.Any(p => p != null && p.name == popup);
	}

	protected static PinPointScript pin(PinPointTypes type)
	{
		return Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == type);
	}
}
