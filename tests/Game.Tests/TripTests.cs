using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Trips: a ground trip on the globe, and the first visit of a second city.
public class TripTests : CityTest
{
	public TripTests()
	{
		LoadingSceneScript.IsFast = false;
	}

	static void tapAt(string path)
	{
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find(path) != null, 10));
		EngineLoop.Run(1);
		tap(GameObject.Find(path));
	}

	// A ready train ticket to Paris, tapped in Rome and in its popup: the train rides the network and reaches its last
	// point's trigger well before the traveler's one-minute fallback.
	[Fact]
	public void TrainTripMovesTheTrainAndEndsOnItsTrigger()
	{
		Server.Answer("get_city_data", response("get_city_data").Replace("\"tickets\":null", "\"tickets\":{\"id\":\"900\",\"to_location_id\":\"7\",\"travel_type_id\":\"2\",\"departure_time_left\":\"0\",\"purchased_prio\":\"0\",\"city_name\":\"Paris\",\"country_name\":\"France\"}"));
		Server.Answer("get_ticket", response("get_ticket").Replace("\"travel_type_id\":\"1\"", "\"travel_type_id\":\"2\""));
		load();
		tapAt("DepartureSystem(Clone)/TicketReady/TravelNowButton");
		tapAt("DepartureReadyPopup/Content/TravelNowButton");
		GameObject train = null;
		Assert.True(EngineLoop.RunUntil(() => (train = GameObject.Find("GlobeScene/Earth/RotatorY/RotatorX/Train")) != null, 20));
		Vector3 from = train.transform.position;
		EngineLoop.Run(10);
		Assert.True((train.transform.position - from).magnitude > 0.1f);
		// Reported within 40 s of setting off: the one-minute fallback has not ended it.
		Assert.True(EngineLoop.RunUntil(() => asked("travel.php") > 0, 30));
		Assert.Equal("2", Server.Requests.Last(r => r.Endpoint == "travel.php").Fields["t"]);
	}

	// The game opened in Rome, then in Paris for the first time: each city pans on its own first visit, under its key.
	[Fact]
	public void SecondCityPansOnItsFirstVisitUnderItsOwnKey()
	{
		PlayerPrefs.DeleteKey("Romefirstmove");
		Server.Answer("check_registration", "{\"success\":true,\"code\":0,\"registered\":true}");
		foreach (string city in new[] { "Rome", "Paris" })
		{
			Server.Answer("get_current_scene", response("get_current_scene").Replace("Rome", city));
			SceneManager.LoadScene("SplashScene");
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == city && !SceneManager.GetSceneByName("LoadingScene").isLoaded, 20));
			Assert.True(MoveCityFirstTime.IsMoving);
			Assert.Equal(1, PlayerPrefs.GetInt(city + "firstmove"));
			Assert.True(EngineLoop.RunUntil(() => !MoveCityFirstTime.IsMoving, 20));
		}
	}
}
