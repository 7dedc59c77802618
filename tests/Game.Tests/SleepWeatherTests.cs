/*
 * Tests city features: sleeping, weather and energy, settings, the guided tutorial, the push
 * question, ads, and fireworks. Most tests script server answers, often by editing an endpoint's
 * usual response with changed or Replace. They then load the city, tap through to the feature and
 * check popups, PlayerPrefs, statics and recorded requests. The constructor resets the
 * CurrencyManager, energy dial and Player weather statics that other tests change, and Dispose
 * clears the ad limits again. The helpers night, shown, close and serverDay set up night answers,
 * wait for popups, close them and fix the server's day and energy.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Sleep, weather and energy, settings, tutorial, push, ads and fireworks, each from its start in the city.
public class SleepWeatherTests : CityTest, System.IDisposable
{
	public SleepWeatherTests()
	{
		// The Facebook request count, ad limits, dial angle and weather are statics shared by
		// every test in the process.
		CurrencyManager.FacebookRequests = 0;
		CurrencyManager.AdsPerDay = CurrencyManager.AdsInterval = 0;
		EnergyProgressCircle.Rotation = -155;
		Player.weather = WeatherTypes.Sun;
		Player.WeatherEnergyFactor = 1;
	}

	// The ad limits are statics the next test class would meet in its loading scene.
	void System.IDisposable.Dispose()
	{
		CurrencyManager.AdsPerDay = CurrencyManager.AdsInterval = 0;
		Dispose();
	}

	void night()
	{
		// Only is_night changes in the city data; everything else stays as the usual answer.
		Server.Answer("get_city_data", changed("get_city_data", "\"is_night\":\"0\"", "\"is_night\":\"1\""));
	}

	// Open with its content, and past the 0.4 s in which PopupsManager takes no other popup.
	static void shown(string popup)
	{
		Assert.True(EngineLoop.RunUntil(() => opened(popup) && GameObject.Find(popup + "/Content") != null, 5));
		EngineLoop.Run(0.5f);
	}

	// A tap on the dark background, below the popup.
	internal static void close()
	{
		// The wait first gets a popup that just opened past its guard time; the 1.5 s after lets
		// it finish closing before the next step.
		EngineLoop.Run(0.5f);
		tap(PopupsManager.Instance.Background.transform.position + new Vector3(0, -4.5f, 0));
		EngineLoop.Run(1.5f);
	}

	[Fact]
	public void HotelShowsRoomsAsksForCoinsThenSleeps()
	{
		night();
		load();
		tap(pin(PinPointTypes.HOTEL).gameObject);
		shown("HotelPopUpScene");
		var hotel = GameObject.Find("HotelPopUpScene").GetComponent<HotelPopUpController>();
		// The room texts come from the city's answers: 50 coins for one star and 100% energy for
		// five stars.
		Assert.Equal("50", hotel.Room1StarPrice.text);
		Assert.Equal("100%", hotel.Room5StarsEnergy.text);
		var buttons = hotel.GetComponentsInChildren<SleepInHotelButton>();

		// Code 1 on sleep is the answer that makes the game open the not-enough-coins popup.
		Server.Answer("sleep", "{\"success\":true,\"code\":1,\"amount\":\"350\"}");
		tap(buttons.Single(b => b.SleepType == SleepTypes.Hotel5Star).gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("NotEnoughCoinsPopup"), 5));
		close();

		Server.Answer("sleep", response("sleep"));
		// The count is taken before the tap, so the later greater-than test proves a new currency
		// refresh after sleeping.
		int refreshes = asked("get_user_currency.php");
		tap(buttons.Single(b => b.SleepType == SleepTypes.Hotel1Star).gameObject);
		Assert.True(EngineLoop.RunUntil(() => !opened("HotelPopUpScene") && asked("get_user_currency.php") > refreshes, 5));
		// Both sleep requests must have been sent, one from each tap, told apart by their s field.
		Assert.Contains(Server.Requests, r => r.Endpoint == "sleep.php" && r.Fields["s"] == "2" && r.Fields["c"] == "6");
		Assert.Contains(Server.Requests, r => r.Endpoint == "sleep.php" && r.Fields["s"] == "4");
	}

	[Fact]
	public void StreetSleeperIsRobbedOfCoins()
	{
		night();
		load();
		tap(pin(PinPointTypes.SLEEP_ON_STREET).gameObject);
		shown("SleepOnStreetPopUpScene");
		var street = GameObject.Find("SleepOnStreetPopUpScene").GetComponent<SleepOnStreetController>();
		Assert.Equal("+30%", street.EnergyText.text);
		Assert.Equal("Medium risk of being robbed", street.RobberyText.text);
		Assert.True(street.LeftItem.BuySymbol.activeSelf);
		Assert.True(street.RightItem.BoughtSymbol.activeSelf);

		tap(street.LeftItem.gameObject);
		// Tapping an item not yet bought puts its id in the parameter bundle before the buy popup
		// opens.
		Assert.Equal("5", ParameterPassing.GetParameterBundle()["item_id"]);
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup"), 5));
		close();

		// The answer reports a robbery of 30 coins, which the robbed popup must show.
		Server.Answer("sleep", "{\"success\":true,\"code\":0,\"robbed\":\"1\",\"robbed_of\":{\"type\":\"COINS\",\"amount\":\"30\"}}");
		tap(street.GetComponentInChildren<SleepOnStreetButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("RobbedPopup"), 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "sleep.php" && r.Fields["s"] == "1");
		var robbed = GameObject.Find("RobbedPopup").GetComponent<RobbedPopupScript>();
		int refreshes = asked("get_user_currency.php");
		Assert.True(EngineLoop.RunUntil(() => robbed.Content.activeSelf, 10));
		Assert.Contains("30", robbed.Text.text);
		Assert.True(robbed.Laugh.isPlaying);
		Assert.False(robbed.Character.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => asked("get_user_currency.php") > refreshes, 5));
	}

	[Fact]
	public void NightRollsTheWeatherWhoseFactorGoesWithEveryRequest()
	{
		load();
		var weather = WeatherScript.Instance;
		var dial = GameObject.Find("CityMenu/Energy").GetComponent<EnergyProgressCircle>();
		Assert.True(weather.SunIcon.activeSelf);

		Server.Answer("get_weather", "{\"success\":true,\"code\":0,\"weather\":\"rain\",\"weather_item\":\"-1\",\"weather_energy_factor\":\"1.5\"}");
		// This refresh reports night and drops energy from 80 to 60; the dial's sun effect shows
		// while it changes and is gone within 2.
		Server.Answer("get_user_currency", changed("get_user_currency", "\"is_night\":\"0\",", "\"is_night\":\"1\",").Replace("\"energy\":\"80\"", "\"energy\":\"60\""));
		CurrencyManager.Instance.Refresh();
		Assert.True(EngineLoop.RunUntil(() => dial.SunEffect.activeSelf, 5));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Weather/RockyRain") != null, 5));
		Assert.Equal(DayTime.Night, weather.shownDayTime);
		Assert.True(weather.NightOverlay.activeSelf);
		Assert.True(weather.soundRain.isPlaying);
		// The factor comes from the weather answer's weather_energy_factor.
		Assert.Equal(1.5f, Player.WeatherEnergyFactor);
		Assert.True(EngineLoop.RunUntil(() => !dial.SunEffect.activeSelf, 2));

		Server.Answer("get_weather", "{\"success\":true,\"code\":0,\"weather\":\"snow\",\"weather_item\":\"-1\",\"weather_energy_factor\":\"2\"}");
		Server.Answer("get_user_currency", response("get_user_currency"));
		CurrencyManager.Instance.Refresh();
		Assert.True(EngineLoop.RunUntil(() => weather.SnowIcon.activeSelf, 5));
		// The refresh that brought snow was sent with the factor held before it, 1.5; the snow
		// roll's 2 only arrives in its answer.
		Assert.Equal("1.5", Server.Requests.Last(r => r.Endpoint == "get_user_currency.php").Fields["w"]);
		Assert.Equal(DayTime.Day, weather.shownDayTime);
		Assert.True(GameObject.Find("Weather/RockySnow") != null);
		Assert.False(weather.soundRain.isPlaying);
		// The night overlay fades out rather than vanishing, so this waits up to 6.
		Assert.True(EngineLoop.RunUntil(() => !weather.NightOverlay.activeSelf, 6));
	}

	[Fact]
	public void SuggestedRainItemIsToldAboutInTheMorningThenOffered()
	{
		// The city starts at night, raining, with item 12 suggested; the later weather answer
		// suggests nothing.
		Server.Answer("get_city_data", changed("get_city_data", "\"weather\":\"sun\",\"weather_item\":\"-1\"", "\"weather\":\"rain\",\"weather_item\":\"12\"").Replace("\"is_night\":\"0\"", "\"is_night\":\"1\""));
		Server.Answer("get_weather", "{\"success\":true,\"code\":0,\"weather\":\"rain\",\"weather_item\":\"-1\",\"weather_energy_factor\":\"1.2\"}");
		Server.Answer("get_item_info", changed("get_item_info", "{\"name\"", "{\"id\":\"12\",\"name\""));
		// Without a fresh login and with the intro blocked, no intro tutorial covers the
		// suggestion.
		PlayerPrefs.DeleteKey("JUST_LOGGED_IN");
		PlayerPrefs.SetInt("BLOCK_INTRO_TUTORIAL", 1);
		load();
		EngineLoop.Run(1);
		// Nothing is asked at load; the item info is fetched only after the next currency refresh.
		Assert.Equal(0, asked("get_item_info.php"));
		CurrencyManager.Instance.Refresh();
		Assert.True(EngineLoop.RunUntil(() => asked("get_item_info.php") == 1, 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_item_info.php" && r.Fields["i"] == "12");
		var suggested = WeatherScript.Instance.SuggestedWeatherItem;
		for (int i = 1; i <= 3; i++)
		{
			// SEEN_SUGGESTED_ITEM_TEXT_PART counts the bubble parts shown (1 to 3); each is held
			// 1.1 s before the tap moves on.
			Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetInt("SEEN_SUGGESTED_ITEM_TEXT_PART") == i && TutorialCharacterScript.Shown, 5));
			var bubble = GameObject.Find("SpeechBubble").GetComponent<SpeechBubble>();
			if (i == 1)
				Assert.Equal("It is raining here.", bubble.BubbleText);
			EngineLoop.Run(1.1f);
			tap(new Vector3(0, 0, 0));
		}
		Assert.True(EngineLoop.RunUntil(() => TutorialCharacterScript.Shown == false, 3));
		// After the last part, the suggested item is highlighted and opens the buy popup for item
		// 12.
		Assert.True(suggested.ItemHalo.activeSelf);
		tap(suggested.Image.gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup"), 5));
		Assert.Equal("12", ParameterPassing.GetParameterBundle()["item_id"]);
	}

	[Fact]
	public void EnergyPopupShowsForecastAndItemsAndSellsTheMissingOnes()
	{
		load();
		tap(GameObject.Find("CityMenu/EnergyButton"));
		shown("EnergyPopup");
		var energy = GameObject.Find("EnergyPopup").GetComponent<EnergyPopupScript>();
		// The five forecast slots are read by the name of each slot's first child, in order.
		Assert.Equal(new[] { "Sun(Clone)", "Rain(Clone)", "Cloud(Clone)", "Snow(Clone)", "Sun(Clone)" }, energy.WeatherForecasts.Select(f => f.transform.GetChild(0).name));
		Assert.True(energy.RainEnergyItemButton.Owned);
		Assert.False(energy.SunEnergyItemButton.Owned);
		Assert.True(energy.MaxEnergyItemButtons[0].BoughtSymbol.activeSelf);
		Assert.True(energy.ProgressBarContainer.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => energy.ProgressBar.transform.localScale.y > 4.5f, 2));

		// The rain item is owned, so its tap opens nothing; the unowned sun item opens the buy
		// popup for item 17.
		tap(energy.RainEnergyItemButton.gameObject);
		EngineLoop.Run(0.5f);
		Assert.False(opened("BuyItemPopup"));
		tap(energy.SunEnergyItemButton.gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup"), 5));
		Assert.Equal("17", ParameterPassing.GetParameterBundle()["item_id"]);
	}

	[Fact]
	public void SettingsSetVolumeNotificationsAndBadges()
	{
		load();
		CurrencyManager.FacebookRequests = 2;
		tap(GameObject.Find("CityMenu/SettingsButton"));
		shown("SettingsPopup");
		// Opening the popup stores the flag, so the intro overlay shows once; the next test sets
		// it beforehand to skip the overlay.
		Assert.Equal(1, PlayerPrefs.GetInt("Settings_IntroOverlay"));
		var intro = GameObject.Find("SettingsPopup/IntroOverlay");
		// The overlay is tapped only after its third child shows; the tap then removes it.
		Assert.True(EngineLoop.RunUntil(() => intro.transform.GetChild(2).gameObject.activeSelf, 3));
		tap(intro);
		Assert.True(EngineLoop.RunUntil(() => intro == null, 3));
		EngineLoop.Run(1);

		var popup = GameObject.Find("SettingsPopup");
		var expand = popup.GetComponentInChildren<SettingsExpandButton>();
		tap(expand.gameObject);
		Assert.True(expand.SettingsAnimator.GetBool("Expanded"));

		var sound = popup.GetComponentInChildren<SoundSettings>();
		var camera = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
		// The drag goes press, move 800 px left in screen space, release, with a step between each
		// so the slider sees every phase; it ends at value 0.
		Vector3 knob = camera.WorldToScreenPoint(sound.Slider.SliderButton.transform.position);
		Input.SetMouse(knob, true);
		EngineLoop.Step();
		Input.SetMouse(knob - new Vector3(800, 0, 0), true);
		EngineLoop.Step();
		Input.SetMouse(knob - new Vector3(800, 0, 0), false);
		EngineLoop.Run(0.2f);
		Assert.Equal(0, sound.Slider.SliderValue);
		// Slider value 0 is stored and applied to the mixer as -80.
		Assert.Equal(-80f, PlayerPrefs.GetFloat("EffectsVolume"));
		Assert.True(AudioHandler.Instance.audioMixer.GetFloat("EffectsVolume", out float effects) && effects == -80f);
		Assert.True(sound.SoundOffSymbol.activeSelf);

		var notifications = popup.GetComponentInChildren<NotificationSettings>();
		Assert.True(notifications.CheckMark.activeSelf);
		// Unticking notifications sends unregister_gcm and stores ACCEPTED_PUSH as 0.
		tap(notifications.gameObject);
		Assert.True(EngineLoop.RunUntil(() => asked("unregister_gcm.php") == 1, 5));
		Assert.Equal(0, PlayerPrefs.GetInt("ACCEPTED_PUSH"));
		Assert.Equal("2", popup.GetComponentInChildren<SettingsFacebookNotifications>().Text.text);
	}

	[Fact]
	public void SettingsRestoreUnpaidShowFacebookRowAndOpenAchievements()
	{
		PlayerPrefs.SetInt("Settings_IntroOverlay", 1);
		load();
		tap(GameObject.Find("CityMenu/SettingsButton"));
		shown("SettingsPopup");
		var popup = GameObject.Find("SettingsPopup");
		Assert.True(popup.GetComponentInChildren<FacebookLoginSettings>().LoggedOutObject.activeSelf);

		var restore = popup.GetComponentInChildren<RestorePurchasesSettings>();
		tap(restore.gameObject);
		// The restore button's animator is off right after the tap and on again within half a
		// second.
		Assert.False(restore.GetComponent<Animator>().enabled);
		EngineLoop.Run(0.5f);
		Assert.True(restore.GetComponent<Animator>().enabled);
		Assert.Equal(500, CurrencyManager.Coins);

		// The ResetTutorialButton tap leads to the achievements popup.
		tap(popup.GetComponentInChildren<ResetTutorialButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("AchievementsPopup"), 5));
	}

	// The server's day, energy and time of day, in the city's data and in each currency refresh.
	void serverDay(int day, int energy, bool night = false)
	{
		// serverDay(1, 30) turns backpacker_day "4" into "1" and energy "80" into "30" in both
		// answers, sets is_night, and swaps SliceGame for Firefighter so the job pin opens the
		// Firefighter scene.
		foreach (string endpoint in new[] { "get_city_data", "get_user_currency" })
			Server.Answer(endpoint, response(endpoint).Replace("\"backpacker_day\":\"4\"", "\"backpacker_day\":\"" + day + "\"").Replace("\"energy\":\"80\"", "\"energy\":\"" + energy + "\"")
				.Replace("\"is_night\":\"0\"", night ? "\"is_night\":\"1\"" : "\"is_night\":\"0\"").Replace("SliceGame", "Firefighter"));
	}

	// Rome's guide leads a new player (auto-login, nothing stored) by taps alone through the tourist centre's newspaper, the
	// job, the single question, the sight and the night to the travel centre on the second day.
	[Fact]
	public void NewPlayerIsLedThroughRomesTutorialToTheTravelCenter()
	{
		// With nothing stored, the launch is a first start for a new player.
		PlayerPrefs.DeleteAll();
		Server.Answer("check_registration", "{\"success\":true,\"code\":0,\"registered\":true}");
		serverDay(1, 80);
		SceneManager.LoadScene("SplashScene");
		// Returns "" when no bubble exists, so StartsWith works before the first bubble appears.
		string bubble() => Object.FindObjectOfType<SpeechBubble>()?.BubbleText ?? "";
		void guide(string text, PinPointScript highlighted = null)
		{
			// Waits until the guide is shown with the expected text and the city camera has
			// stopped moving, checks the highlight if one is given, then waits 1.1 s before the
			// bubble accepts a tap.
			Assert.True(EngineLoop.RunUntil(() => TutorialCharacterScript.Shown && bubble().StartsWith(text) && !MoveCityFirstTime.IsMoving, 30));
			if (highlighted != null)
				Assert.NotNull(highlighted.GetComponent<TutorialHighlight>());
			EngineLoop.Run(1.1f);
		}
		// The city counts as loaded only once the loading scene is unloaded, not just when Rome is
		// active.
		void cityLoaded() => Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Rome" && !SceneManager.GetSceneByName("LoadingScene").isLoaded, 30));

		// A tap anywhere (here on the locked job pin) closes the welcome; the next bubble points at the tourist centre.
		guide("Welcome to Rome");
		tap(pin(PinPointTypes.JOB_GAME).gameObject);
		guide("Backpackers earn", pin(PinPointTypes.TOURIST_CENTER));
		Assert.False(opened("PreJobPopUpScene"));
		tap(pin(PinPointTypes.TOURIST_CENTER).gameObject);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "TouristCenter", 20));

		// The centre's guide points at the newspaper, whose first job's Apply lies on screen.
		var newspaper = GameObject.Find("NewspaperButton");
		guide("This is the tourist center");
		Assert.NotNull(newspaper.GetComponent<TutorialHighlight>());
		EngineLoop.Run(2);
		tap(newspaper);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Job 1") != null, 10));
		EngineLoop.Run(1.5f);
		tap(GameObject.Find("Job 1"));
		EngineLoop.Run(0.5f);
		tap(Object.FindObjectOfType<JobNewsJobApplyButton>().gameObject);
		var call = Object.FindObjectOfType<JobNewsController>().JobCallContent.GetComponent<JobCallController>();
		// The call is ready once the number reaches 15 characters, starting with the +39 prefix.
		Assert.True(EngineLoop.RunUntil(() => call.Phone.PhoneNumber.text.Length == 15, 10));
		Assert.StartsWith("+39 ", call.Phone.PhoneNumber.text);
		tap(call.gameObject);
		cityLoaded();

		// Back in Rome the job pin is highlighted and its first tap opens it; the job is played to its post-job screen.
		guide("You got a job", pin(PinPointTypes.JOB_GAME));
		tap(pin(PinPointTypes.JOB_GAME).gameObject);
		PreJobController pre = null;
		// The assignment inside the lambda keeps the controller found, and the wait also requires
		// MENU_XP to be set to 1.
		Assert.True(EngineLoop.RunUntil(() => (pre = Object.FindObjectOfType<PreJobController>()) != null && pre.StartButton.activeSelf && PlayerPrefs.GetInt("MENU_XP") == 1, 10));
		EngineLoop.Run(1);
		tap(pre.StartButton);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Firefighter" && !SceneManager.GetSceneByName("LoadingScene").isLoaded, 20));
		EngineLoop.Run(0.5f);
		tap(Object.FindObjectOfType<FirefighterController>().IntroContainer.StartButton.gameObject);
		// The job took the player's energy.
		serverDay(1, 30);
		JobEndedPopup ended = null;
		Assert.True(EngineLoop.RunUntil(() => (ended = Object.FindObjectOfType<JobEndedPopup>()) != null, 40));
		EngineLoop.Run(1);
		tap(ended.GameFailContainer.GetComponentInChildren<JobEndedFinishButtonScript>().gameObject);
		PostJobController post = null;
		// The tap waits for the button's collider to be enabled, because a tap before that would
		// miss.
		Assert.True(EngineLoop.RunUntil(() => (post = Object.FindObjectOfType<PostJobController>()) != null && post.AcceptSalaryButton.activeInHierarchy && post.AcceptSalaryButton.GetComponent<Collider2D>().enabled, 30));
		Assert.Equal(1, PlayerPrefs.GetInt("HAS_PLAYED_JOB"));
		tap(post.AcceptSalaryButton);

		// The single question, then the sight; energy at 30 brings the sleep bubble.
		guide("Well done");
		// Single also proves that exactly one pin carries the highlight at this point.
		var question = Object.FindObjectsOfType<PinPointScript>().Single(p => p.GetComponent<TutorialHighlight>() != null);
		Assert.Equal(PinPointTypes.SINGLEQUESTION, question.PinpointType);
		tap(question.gameObject);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SingleQuestionController>()?.mayClick == true, 10));
		// The answer is tapped through the parent of its "Italy" text.
		tap(Object.FindObjectsOfType<TMPro.TextMeshPro>().Single(t => t.text == "Italy").transform.parent.gameObject);
		guide("Rome is full of sights", pin(PinPointTypes.SIGHT));
		tap(pin(PinPointTypes.SIGHT).gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("SouvenirPopUpScene"), 5));
		EngineLoop.Run(2);
		close();
		// A bubble with no highlight closes on the first tap; the next reaches the pin.
		guide("You are getting tired");
		tap(pin(PinPointTypes.TOURIST_CENTER).gameObject);
		EngineLoop.Run(1);
		tap(pin(PinPointTypes.TOURIST_CENTER).gameObject);

		// Night falls while the player is in the tourist centre; a night in the hotel brings the second day.
		serverDay(1, 30, true);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "TouristCenter", 20));
		EngineLoop.Run(1);
		tap(GameObject.Find("CityButton"));
		cityLoaded();
		var hotel = pin(PinPointTypes.HOTEL);
		Assert.True(EngineLoop.RunUntil(() => hotel.IsShown(), 10));
		EngineLoop.Run(2);
		tap(hotel.gameObject);
		shown("HotelPopUpScene");
		// The second day is scripted before the sleep tap, so the refresh after sleeping returns
		// day 2 with energy 80.
		serverDay(2, 80);
		tap(Object.FindObjectsOfType<SleepInHotelButton>().Single(b => b.SleepType == SleepTypes.Hotel1Star).gameObject);
		guide("A new day");
		tap(pin(PinPointTypes.TRAVEL_CENTER).gameObject);
		EngineLoop.Run(1);
		tap(pin(PinPointTypes.TRAVEL_CENTER).gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("TravelCenter"), 10));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PushQuestionRegistersTheDeviceTokenOnlyWhenAccepted(bool accept)
	{
		// A static that persists across tests; clearing it lets the question register again.
		CityController.PushRegistered = false;
		PlayerPrefs.SetInt("TRY_ACCEPT_PUSH", 1);
		// A player past the intro, whose guide would stand in front of the question.
		PlayerPrefs.DeleteKey("JUST_LOGGED_IN");
		PlayerPrefs.SetInt("BLOCK_INTRO_TUTORIAL", 1);
		load();
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TextPopup/Content") != null, 5));
		if (!accept)
		{
			// Several no buttons can exist; only the active one belongs to the shown question.
			tap(Object.FindObjectsOfType<TextPopupNoButton>().Single(b => b.gameObject.activeInHierarchy).gameObject);
			EngineLoop.Run(1);
			// The default of -1 tells an unset key apart from the stored 0.
			Assert.Equal(0, PlayerPrefs.GetInt("NotificationSetting", -1));
			Assert.Equal(0, asked("register_gcm.php"));
			return;
		}
		tap(Object.FindObjectsOfType<TextPopupYesButton>().Single(b => b.gameObject.activeInHierarchy).gameObject);
		Assert.True(EngineLoop.RunUntil(() => asked("register_gcm.php") == 1, 5));
		Assert.StartsWith("stand-in-token-", Server.Requests.Single(r => r.Endpoint == "register_gcm.php").Fields["gcm"]);
		Assert.Equal(1, PlayerPrefs.GetInt("NotificationSetting"));
		Assert.Equal(1, PlayerPrefs.GetInt("SEEN_PUSH_QUESTION"));
	}

	[Fact]
	public void InterstitialWithNoFillFallsBackAndTheGlobeStillLoads()
	{
		// On the phone, as the start sets it, with a city currency that allows ads.
		Application.platform = RuntimePlatform.Android;
		// The city's ads_per_day goes from 0 to 3, so ads are allowed.
		Server.Answer("get_city_data", changed("get_city_data", "\"ads_per_day\":\"0\"", "\"ads_per_day\":\"3\""));
		load();
		// StartupScript's set-up of the Widespace classes. Their static constructors run once a process (reflection can't
		// run them again): where an earlier test ran them off the phone or its reset took their object, do what they do.
		WidespaceAds.Init();
		if (WidespaceAndroid._plugin == null)
		{
			WidespaceAndroid._currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			WidespaceAndroid._plugin = new AndroidJavaClass("com.ixsavel.widespacesdk.Widespace").CallStatic<AndroidJavaObject>("getInstance");
		}
		if (GameObject.Find("WidespaceAndroidManager") == null)
			Object.DontDestroyOnLoad(new GameObject("WidespaceAndroidManager").AddComponent<WidespaceAndroidManager>().gameObject);

		tap(GameObject.Find("CityMenu/WeatherButton"));
		// The loop runs until a ShowWidespaceAd call appears among the recorded Java calls.
		Assert.True(EngineLoop.RunUntil(() => AndroidJavaObject.Calls.Any(c => c.Contains("ShowWidespaceAd")), 10));
		var ad = Object.FindObjectOfType<BpInterstitialAd>();
		Assert.True(ad.LoadingOrShowing());
		EngineLoop.Run(1);
		// While the ad loads, the globe's loading scene is already active.
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);

		// The Widespace SDK has no ad; neither has the Audience Network fallback.
		Assert.True(EngineLoop.RunUntil(() => ad.AntennaAnimator.WasTriggered("Hide"), 5));
		Assert.False(BpInterstitialAd.AdLoading);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "GlobeScene", 15));
		// With no ad shown, no last-seen time is stored.
		Assert.False(PlayerPrefs.HasKey("LastAdSeen"));
	}

	[Fact]
	public void SeenAdsHoldTheIntervalAndTheDailyCap()
	{
		// With a cap of 1 and an interval of 10, one ad is allowed; after it, both limits block.
		// Dropping the interval to 0 still blocks because the cap is reached, and raising the cap
		// to 2 allows ads again.
		CurrencyManager.AdsPerDay = 1;
		CurrencyManager.AdsInterval = 10;
		Assert.True(CurrencyManager.AllowAd());
		CurrencyManager.AdSeen();
		Assert.False(CurrencyManager.AllowAd());
		CurrencyManager.AdsInterval = 0;
		Assert.False(CurrencyManager.AllowAd());
		CurrencyManager.AdsPerDay = 2;
		Assert.True(CurrencyManager.AllowAd());
	}

	[Fact]
	public void NewsNativeAdWithNoFillRemovesItsCard()
	{
		load();
		tap(pin(PinPointTypes.NEWSPAPER).gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("JobNewsPopup"), 5));
		var news = GameObject.Find("JobNewsPopup").GetComponent<JobNewsController>();
		// The ad card exists when the news opens and is removed within 3 s when no ad fills it,
		// while the popup stays open.
		Assert.NotNull(news.NewsAd);
		Assert.True(EngineLoop.RunUntil(() => news.NewsAd == null, 3));
		Assert.True(opened("JobNewsPopup"));
	}

	[Fact]
	public void NoRewardedVideoShowsTheNoVideosText()
	{
		load();
		Assert.NotNull(BpSupersonicManager.Instance);
		tap(GameObject.Find("CityMenu/CoinShopButton"));
		shown("ShopPopUpScene");
		tap(GameObject.Find("ShopPopUpScene/Content/FreeTab"));
		tap(GameObject.Find("ShopPopUpScene/Content/FreeItems/Offerwall"));
		tap(GameObject.Find("ShopPopUpScene/Content/FreeItems/Video"));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TextPopup/Content") != null, 5));
		// No result bundle is set, because no video reward was given.
		Assert.Null(ParameterPassing.GetResultBundle());
	}

	[Fact]
	public void FireworksRunWhenTheLastPopupCloses()
	{
		// Low energy by day: the game opens its popup.
		Server.Answer("get_city_data", changed("get_city_data", "\"energy\":\"80\"", "\"energy\":\"5\""));
		load();
		var show = Object.FindObjectOfType<CityFireworks>();
		// Set after load; the fireworks wait until no popup is open.
		CityFireworks.Show = true;
		Assert.True(EngineLoop.RunUntil(() => opened("EnergyLowPopup"), 5));
		EngineLoop.Run(1);
		Assert.Empty(Object.FindObjectsOfType<Fireworks>());
		close();
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Fireworks>().Length > 0, 3));
		// The flag is cleared once the show starts; the collider is on during the show and off
		// once only one child remains.
		Assert.False(CityFireworks.Show);
		Assert.True(show.GetComponent<BoxCollider2D>().enabled);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<ParticleSystem>().Any(p => p.name == "Explosion" && p.isPlaying), 3));
		Assert.True(EngineLoop.RunUntil(() => !show.GetComponent<BoxCollider2D>().enabled && show.transform.childCount == 1, 15));
	}
}
