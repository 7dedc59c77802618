/*
 * Loads Rome against the test server and checks what the city does with the answers: player and
 * currency values, pins built from the city data, results left by a finished scene, popups opened
 * by pins and results, and input that pans, zooms and taps. Most tests change one server answer
 * with Server.Answer and changed, or put a result into ParameterPassing, before load, then wait
 * with EngineLoop.RunUntil and inspect Server.Requests. Scenes a pin or result would open are
 * registered as plain popups where only their opening matters.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The city hub: Rome loads from the server, shows the currency, routes results and pins to popups, pans and zooms.
public class CityTests : CityTest
{
	[Fact]
	public void LoadCityRendersServerDataAndHandlesLeftResults()
	{
		// A result put before load is handled as the city starts: the 40 earned coins are posted
		// with add_coins, shown as a received item, and the result bundle is cleared afterwards.
		ParameterPassing.PutResult("earned_cash", "40");
		load();
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_city_data.php" && r.Fields["c"] == "6");
		Assert.Equal(6, Player.currentCityId);
		Assert.Equal("Rome", Player.currentCityName);
		Assert.Equal(WeatherTypes.Sun, Player.weather);
		Assert.Equal(500, CurrencyManager.Coins);
		Assert.Equal("SliceGame", JobsManager.GetJob(501).SceneName);
		// pin returns the first pin of a type, so each type checked here is expected once with the
		// id from the city data.
		Assert.Equal(501, pin(PinPointTypes.JOB_GAME).ObjectId);
		Assert.Equal(502, pin(PinPointTypes.JOB_QUIZ).ObjectId);
		Assert.Equal(11, pin(PinPointTypes.SIGHT).ObjectId);
		Assert.Equal(7, pin(PinPointTypes.QUEST).ObjectId);
		// Location questions are cached in PlayerPrefs under a key ending in the city id, 6 for
		// Rome.
		Assert.Contains("101", PlayerPrefs.GetString("LOCATION_QUESTIONS_6"));
		Assert.Equal(1, asked("get_encounters.php"));
		Assert.Equal(1, asked("get_achievements.php"));
		Assert.Contains(Server.Requests, r => r.Endpoint == "add_coins.php" && r.Fields["c"] == "40");
		Assert.NotNull(GameObject.Find("ReceivedItemScript (40)"));
		Assert.Null(ParameterPassing.GetResultBundle());
	}

	[Fact]
	public void CurrencyShowsServerValuesAndPostsChanges()
	{
		load();
		var currency = CurrencyManager.Instance;
		// The texts fill in some frames after load, so the test waits for them instead of reading
		// at once.
		Assert.True(EngineLoop.RunUntil(() => currency.currencyText.text == "500" && currency.ticketsText.text == "20", 5));
		Assert.Equal("80 / 100", currency.energyProgressObject.GetComponent<EnergyProgressCircle>().Text.text);

		// The next currency fetch answers 525, the earlier 500 plus the 25 added, so the shown 525
		// can only come from a refresh after the change.
		Server.Answer("get_user_currency", changed("get_user_currency", "\"coins\":\"500\"", "\"coins\":\"525\""));
		CurrencyManager.AddCoins(25);
		CurrencyManager.AddTickets(3);
		CurrencyManager.AddEnergy(5);
		Assert.True(EngineLoop.RunUntil(() => currency.currencyText.text == "525", 10));
		Assert.Contains(Server.Requests, r => r.Endpoint == "add_coins.php" && r.Fields["c"] == "25");
		Assert.Contains(Server.Requests, r => r.Endpoint == "add_tickets.php" && r.Fields["t"] == "3");
		Assert.Contains(Server.Requests, r => r.Endpoint == "add_energy.php" && r.Fields["e"] == "5");
		// Energy at 80 of 100 is not low, so the energy popup stays closed.
		Assert.False(opened("EnergyLowPopup"));
	}

	[Fact]
	public void LowEnergyInTheDayOpensEnergyLowPopupOnce()
	{
		// Energy 8 instead of 80 opens the low-energy popup; the second Refresh must not add
		// another, so one popup is left.
		Server.Answer("get_city_data", changed("get_city_data", "\"energy\":\"80\"", "\"energy\":\"8\""));
		load();
		Assert.True(EngineLoop.RunUntil(() => opened("EnergyLowPopup"), 5));
		CurrencyManager.Instance.Refresh();
		EngineLoop.Run(2);
		Assert.Single(PopupsManager.Instance.Popups);
	}

	// The backpack, then an item's popup on it: a tap on the dark background closes the top one, the last close refreshes the city.
	[Fact]
	public void PopupsStackAndTheLastCloseRefreshesTheCity()
	{
		load();
		var popups = PopupsManager.Instance;
		tap(GameObject.Find("CityMenu/Backpack"));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("BackpackPopup/Content/Items/BackpackItem(Clone)") != null, 5));
		EngineLoop.Run(1);
		tap(GameObject.Find("BackpackPopup/Content/Items/BackpackItem(Clone)"));
		Assert.True(EngineLoop.RunUntil(() => popups.Popups.Count == 2, 5));
		// Popups are listed in opening order: the backpack first, its item popup on top.
		Assert.Equal(new[] { "BackpackPopup", "BackpackItemPopup" }, popups.Popups.Select(p => p.name));

		// A world point near the bottom-left, on the dark background outside both popups' content.
		var corner = new Vector3(-2.5f, -4.5f, 0);
		EngineLoop.Run(1);
		// The first tap closes only the top popup; its scene unloads while the backpack stays in
		// the list.
		tap(corner);
		EngineLoop.Run(1.5f);
		Assert.False(SceneManager.GetSceneByName("BackpackItemPopup").isLoaded);
		Assert.Equal("BackpackPopup", popups.Popups.Single().name);

		// A refresh_currency result left before the last close makes the city fetch the currency
		// again; the count taken before the tap keeps earlier fetches from counting.
		ParameterPassing.PutResult("refresh_currency", "1");
		int refreshes = asked("get_user_currency.php");
		tap(corner);
		Assert.True(EngineLoop.RunUntil(() => asked("get_user_currency.php") > refreshes, 5));
		Assert.Empty(popups.Popups);
		Assert.False(popups.backgroundVisible);
	}

	[Theory]
	[InlineData("user_job_id", "PostJobPopUpScene", "earned_cash")]
	[InlineData("souvenir_id", "PostSouvenirPopUpScene", "earned_cash")]
	[InlineData("robbed", "RobbedPopup", "robbed_amount")]
	public void EachResultOpensItsPopup(string key, string popup, string passed)
	{
		// Each result's scene is registered as a plain popup, so only its opening and the
		// parameter passed to it are checked.
		EngineLoop.RegisterScene(popup, () => CityScenes.PlainPopup(popup));
		ParameterPassing.PutResult(key, "1");
		// A robbery passes its amount under robbed_amount, 30; the other two results pass
		// earned_cash, 120.
		if (key == "robbed")
		{
			ParameterPassing.PutResult("robbed_type", "COINS");
			ParameterPassing.PutResult("robbed_amount", "30");
		}
		else
			ParameterPassing.PutResult("earned_cash", "120");
		load();
		Assert.True(EngineLoop.RunUntil(() => opened(popup), 5));
		Assert.Equal(key == "robbed" ? "30" : "120", ParameterPassing.GetParameterBundle()[passed]);
		// Unlike a bare earned_cash result at load, these results lead to no add_coins from the
		// city.
		Assert.Equal(0, asked("add_coins.php"));
	}

	[Theory]
	[InlineData(PinPointTypes.JOB_GAME, "select_user_job_id", "501")]
	[InlineData(PinPointTypes.QUEST, "quest_popup_id", "7")]
	[InlineData(PinPointTypes.SIGHT, "souvenir_id", "11")]
	[InlineData(PinPointTypes.SINGLEQUESTION, "single_question", "1")]
	[InlineData(PinPointTypes.NEWSPAPER, null, null)]
	public void TappedPinOpensItsPopup(PinPointTypes type, string key, string value)
	{
		// PinScenes maps a pin type to the scene its tap opens; the newspaper passes no parameter,
		// so its key is null and only the opening is checked.
		string scene = CityScenes.PinScenes[type];
		EngineLoop.RegisterScene(scene, () => CityScenes.PlainPopup(scene));
		load();
		tap(pin(type).gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened(scene), 5));
		if (key != null)
			Assert.Equal(value, ParameterPassing.GetParameterBundle()[key]);
	}

	[Fact]
	public void TrafficDrivesItsRouteWhileTheDayMusicPlays()
	{
		load();
		var car = Object.FindObjectOfType<TrafficVehicleScript>();
		var from = car.transform.localPosition;
		EngineLoop.Run(1);
		// One second of driving moves the car up and to the right in local space.
		Assert.True(car.transform.localPosition.x > from.x && car.transform.localPosition.y > from.y);
		Assert.True(CityMusic.Instance.Source.isPlaying);
	}

	[Fact]
	public void TouristCenterPinLoadsItsScene()
	{
		load();
		tap(pin(PinPointTypes.TOURIST_CENTER).gameObject);
		// The tourist center is a full scene switch fetched as an asset bundle, hence the longer
		// 15-second wait.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "TouristCenter", 15));
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_asset_bundle.php" && r.Fields["s"] == "TouristCenter");
	}

	[Fact]
	public void DragPansWithinTheMapAndPinchZooms()
	{
		load();
		var map = GameObject.Find("SceneContainer/City");
		// Integer division gives the screen's middle pixel.
		var center = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.SetMouse(center, true);
		EngineLoop.Step();
		Input.SetMouse(center + new Vector3(0, -200, 0), true);
		EngineLoop.Step();
		// A 200-pixel drag down moves the map about one world unit, hence the range around -1.
		Assert.InRange(map.transform.position.y, -1.2f, -0.8f);
		Input.SetMouse(center + new Vector3(0, -2000, 0), true);
		EngineLoop.Step();
		Input.SetMouse(center + new Vector3(0, -2000, 0), false);
		EngineLoop.Step();
		// A drag of 2000 pixels stops at -3, the lowest position the map is allowed.
		Assert.Equal(-3f, map.transform.position.y, 3);

		// Two touches 200 pixels apart spread to 300 apart; the asserted scale matches the ratio
		// of the distances, 300 / 200 = 1.5.
		Input.SetTouches(new Touch { position = new Vector2(400, 900), phase = TouchPhase.Began }, new Touch { position = new Vector2(600, 900), phase = TouchPhase.Began });
		EngineLoop.Step();
		Input.SetTouches(new Touch { position = new Vector2(350, 900), phase = TouchPhase.Moved }, new Touch { position = new Vector2(650, 900), phase = TouchPhase.Moved });
		EngineLoop.Step();
		Assert.Equal(1.5f, map.transform.localScale.x, 3);
	}

	[Fact]
	public void FirstVisitPansTheCityThenOpensPassport()
	{
		// Without the Romefirstmove key the city starts panning on its own at load and sets the
		// key again at once.
		PlayerPrefs.DeleteKey("Romefirstmove");
		load();
		Assert.True(MoveCityFirstTime.IsMoving);
		Assert.Equal(1, PlayerPrefs.GetInt("Romefirstmove"));
		var map = GameObject.Find("SceneContainer/City");
		// The pan goes down past -2.9, then ends back at 0, and the passport is fetched as an
		// asset bundle.
		Assert.True(EngineLoop.RunUntil(() => map.transform.position.y < -2.9f, 5));
		Assert.True(EngineLoop.RunUntil(() => !MoveCityFirstTime.IsMoving, 15));
		Assert.Equal(0f, map.transform.position.y);
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_asset_bundle.php" && r.Fields["s"] == "Passport");
	}

	[Fact]
	public void FriendPinOpensFriendPopupAndSendsCoins()
	{
		// With FBConnected set, load asks for the city's Facebook friends, which walkers then take
		// on.
		PlayerPrefs.SetInt("FBConnected", 1);
		load();
		// The city's friends (Anna, James) walk as walkers of their gender; a walker left over gets the social pin.
		Assert.True(EngineLoop.RunUntil(() => asked("get_city_facebook_friends.php") == 1, 5));
		var person = Object.FindObjectsOfType<WalkingPersonScript>().First(p => p.AssignedFacebook);
		Assert.True(EngineLoop.RunUntil(() => person.Pinpoint.activeSelf, 10));
		tap(person.Pinpoint);
		Assert.True(EngineLoop.RunUntil(() => opened("FriendPopupScene") && GameObject.Find("FriendPopupScene/Content") != null, 10));
		var friend = GameObject.Find("FriendPopupScene").GetComponent<FriendPopupScript>();
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_friend_info.php" && r.Fields["f"] == person.FacebookId);
		Assert.Equal("Anna Smith", friend.FriendNameText.text);
		Assert.Equal(250, friend.Slider.MaxValue);
		// The amount starts at 125, half the 250 maximum.
		Assert.Equal("125", friend.AmountText.text);

		// The knob dragged to the right end: all the coins the slider allows.
		EngineLoop.Run(1);
		var knob = friend.Slider.SliderButton.transform.position;
		// Press on the knob, move 2.5 world units right, release: three steps dragging past the
		// slider's end, so the value stops at the maximum, 250.
		foreach (var (x, pressed) in new[] { (0f, true), (2.5f, true), (2.5f, false) })
		{
			Input.SetMouse(screenPoint(knob + new Vector3(x, 0, 0)), pressed);
			EngineLoop.Step();
		}
		Assert.Equal(250, friend.Slider.GetValue());
		// Sending is followed by a currency fetch, so a fetch beyond the count taken here marks
		// the send as finished.
		int refreshes = asked("get_user_currency.php");
		tap(friend.GetComponentInChildren<FriendPopupSendButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => asked("get_user_currency.php") > refreshes, 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "send_coins.php" && r.Fields["f"] == person.FacebookId && r.Fields["c"] == "250");
	}

	[Fact]
	public void NewAppVersionIsPromptedOncePerVersion()
	{
		// An android_version newer than 1.0 opens the upgrade popup and marks 1.1 as seen in
		// PlayerPrefs, so a second load with the same answer opens nothing.
		Server.Answer("get_city_data", changed("get_city_data", "\"android_version\":\"1.0\"", "\"android_version\":\"1.1\""));
		load();
		Assert.True(EngineLoop.RunUntil(() => opened("UpgradeAppPopup"), 5));
		Assert.Equal(1, PlayerPrefs.GetInt("SEEN_VERSION_POPUP_1.1"));

		// Clearing the manager makes the second load build a fresh one, so the first popup is not
		// counted.
		PopupsManager.Instance = null;
		load();
		EngineLoop.Run(2);
		Assert.False(opened("UpgradeAppPopup"));
	}

	[Fact]
	public void TicketsReplyWithoutSuccessTakesTheTicketsBack()
	{
		load();
		// The reply has no success field, so the ticket change is treated as failed.
		Server.Answer("add_tickets", "{\"code\":0,\"data\":{\"tickets\":\"25\"}}");
		bool? added = null;
		CurrencyManager.AddTickets(5, true, ok => added = ok);
		// Tickets go up at once, 20 + 5 = 25, before the server answers; the failed reply brings
		// them back to 20 and passes false to the callback.
		Assert.Equal(25, CurrencyManager.Tickets);
		Assert.True(EngineLoop.RunUntil(() => added != null, 5));
		Assert.False(added.Value);
		Assert.Equal(20, CurrencyManager.Tickets);
	}
}
