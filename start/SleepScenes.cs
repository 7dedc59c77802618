using System.Linq;
using TMPro;
using UnityEngine;

// Sleep, robbed, energy and settings popups, the tutorial prefabs, the fireworks and the city's settings/energy buttons, wired as the editor would.
public static class SleepScenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("HotelPopUpScene", Hotel);
		EngineLoop.RegisterScene("SleepOnStreetPopUpScene", Street);
		EngineLoop.RegisterScene("RobbedPopup", Robbed);
		EngineLoop.RegisterScene("EnergyPopup", Energy);
		EngineLoop.RegisterScene("SettingsPopup", Settings);
		EngineLoop.RegisterResource("GlobalResources/Tutorial/SpeechBubble", SpeechBubblePrefab);
		EngineLoop.RegisterResource("GlobalResources/Tutorial/HighlightObject", HighlightPrefab);
		EngineLoop.RegisterResource("GlobalResources/Fireworks/Rocket", RocketPrefab);
	}

	// The city's part: the tutorial guide (Rome's intro chain, inactive until the city's results are handled), the fireworks
	// show over the map, the settings and energy popup buttons in the menu, the dial's weather effects and the push manager.
	public static void CityPieces(GameObject root, CityController city)
	{
		city.Tutorial = Tutorial(root, RomeChain(root.transform.Find("SceneContainer/City/PinPoints").gameObject));

		var show = Scenes.Child(root, "Fireworks");
		show.transform.localPosition = new Vector3(0, 0, -6);
		show.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
		show.GetComponent<BoxCollider2D>().enabled = false;
		var fireworks = show.AddComponent<CityFireworks>();
		var background = Scenes.Child(show, "Background");
		background.AddComponent<SpriteRenderer>().sprite = new Sprite();
		fireworks.Background = background.AddComponent<AlphaScript>();
		fireworks.Background.alpha = 0;
		fireworks.NoOfFireworks = 4;
		fireworks.Fireworks = new[] { Resources.Load<GameObject>("GlobalResources/Fireworks/Rocket") };
		fireworks.Sound1 = show.AddComponent<AudioSource>();
		fireworks.Sound2 = show.AddComponent<AudioSource>();

		var menu = root.transform.Find("CityMenu").gameObject;
		var settings = CityScenes.Button(menu, "SettingsButton", new Vector3(2.2f, 4.5f, 0));
		var open = settings.AddComponent<OpenPopupButton>();
		open.SceneToOpen = "SettingsPopup";
		open.SetPosition = false;
		var energy = CityScenes.Button(menu, "EnergyButton", new Vector3(0, 4.5f, 0));
		var energyButton = energy.AddComponent<EnergyPopupButton>();
		energyButton.BoxCollider = energy.GetComponent<BoxCollider2D>();
		energyButton.BoxCollider.enabled = false;
		energyButton.Sprite = energy.GetComponent<SpriteRenderer>();
		energyButton.Sprite.enabled = false;
		open = energy.AddComponent<OpenPopupButton>();
		open.SceneToOpen = "EnergyPopup";
		open.SetPosition = false;

		var dial = menu.transform.Find("Energy").GetComponent<EnergyProgressCircle>();
		foreach (var effect in new[] { dial.SunEffect, dial.RainEffect, dial.SnowEffect })
		{
			effect.AddComponent<WeatherEffectAnimation>();
			AnimationEventHost.Add(effect, 1f, "Done");
		}
		var suggested = menu.transform.Find("SuggestedWeatherItem").GetComponent<SuggestedWeatherItem>();
		suggested.ItemObject.SetActive(true);
		suggested.ItemObject.AddComponent<SuggestedWeatherItemButton>().WeatherItem = suggested;
		new GameObject("GCMManager").AddComponent<GCMManager>();
	}

	// An inactive guide in front of root: TutorialScript of Rome with its chain, the bubble above the character.
	public static TutorialScript Tutorial(GameObject root, params TutorialChainItem[] chain)
	{
		var go = Scenes.Child(root, "Tutorial", new Vector3(0, 0, -8), false);
		var tutorial = go.AddComponent<TutorialScript>();
		tutorial.City = CityEnum.Rome;
		tutorial.SpeechBubblePosition = new Vector3(0, 1, -0.5f);
		tutorial.TutorialChain = chain;
		var character = Scenes.Child(go, "Character", new Vector3(0, -5, 0));
		character.AddComponent<SpriteRenderer>().sprite = new Sprite();
		tutorial.Character = character.AddComponent<TutorialCharacterScript>();
		return tutorial;
	}

	// Rome's intro chain, in the order the game's checks allow: the tourist center first (applying for a job there unlocks
	// the job pins and the newspaper), the job, after a job the single questions, after one answered the sights, the
	// quest and the guitar, when tired the night's beds, from the second day the travel center. Each bubble that names a
	// pin unlocks its type as it opens (so the pin shows before it is highlighted) and lets only that pin take a tap; the
	// menus come with the bubbles as they close.
	static TutorialChainItem[] RomeChain(GameObject pins)
	{
		return new[]
		{
			Item("ROME_INTRO_WELCOME", null, 0, 0, Part("ROME_INTRO_WELCOME_1", null, "MENU_COINS;MENU_ENERGY;MENU_SETTINGS"),
				Part("ROME_INTRO_WELCOME_2", "TOURIST_CENTER_UNLOCKED", null, pins, PinPointTypes.TOURIST_CENTER)),
			Item("ROME_INTRO_JOB", "JOB_GAME_UNLOCKED", 0, 0, Part("ROME_INTRO_JOB_1", null, "MENU_XP;MENU_TICKETS", pins, PinPointTypes.JOB_GAME, PinPointTypes.JOB_QUIZ)),
			Item("ROME_INTRO_SINGLE_QUESTION", "HAS_PLAYED_JOB", 0, 0, Part("ROME_INTRO_SINGLE_QUESTION_1", "SINGLEQUESTION_UNLOCKED", "MENU_STORE", pins, PinPointTypes.SINGLEQUESTION)),
			Item("ROME_INTRO_SIGHT", "ANSWERED_SINGLE_QUESTION", 0, 0, Part("ROME_INTRO_SIGHT_1", "SIGHT_UNLOCKED;QUEST_UNLOCKED;GUITAR_UNLOCKED", "MENU_STARS;MENU_PASSPORT;MENU_LETTER", pins, PinPointTypes.SIGHT)),
			Item("ROME_INTRO_SLEEP", null, 0, 30, Part("ROME_INTRO_SLEEP_1", "HOTEL_UNLOCKED;SLEEP_ON_STREET_UNLOCKED", "MENU_WEATHER")),
			Item("ROME_INTRO_TRAVEL", null, 2, 0, Part("ROME_INTRO_TRAVEL_1", "TRAVEL_CENTER_UNLOCKED", null, pins, PinPointTypes.TRAVEL_CENTER)),
		};
	}

	// A chain item shown from day minDays on, and with energy > 0 only once the energy is at most that.
	public static TutorialChainItem Item(string key, string requires, int minDays, int energy, params TutorialChainItemPart[] parts)
	{
		return new TutorialChainItem { TutorialChainItemKey = key, RequiresPlayerPref = requires, MinDays = minDays, RequiresEnergy = energy > 0, Energy = energy, Parts = parts };
	}

	// A bubble with the text term "Rome tutorial/<term>"; preKeys are set as it opens, keys as it closes. With pin types,
	// the first shown pin of them is highlighted and alone takes taps.
	public static TutorialChainItemPart Part(string term, string preKeys, string keys, GameObject pins = null, params PinPointTypes[] types)
	{
		var part = new TutorialChainItemPart { SpeechBubbleText = "Rome tutorial/" + term, PlayerPrefPreKey = preKeys, PlayerPrefKey = keys };
		if (pins != null)
		{
			part.HighlightedObjects = pins.GetComponentsInChildren<PinPointScript>(true).Where(p => types.Contains(p.PinpointType)).Select(p => p.gameObject).ToArray();
			part.HighlightBlocksOther = true;
		}
		return part;
	}

	// The newspaper's native ad card: picture, title, text and call to action, faded in once filled.
	public static NewsPopupAd NewsAd(GameObject parent)
	{
		var go = CityScenes.Button(parent, "NewsAd", new Vector3(0, -3, -0.2f));
		go.AddComponent<AlphaScript>();
		var ad = go.AddComponent<NewsPopupAd>();
		ad.Image = CityScenes.Image(Scenes.Child(go, "Image"));
		ad.AdTitle = CityScenes.Text(go, "Title");
		ad.AdText = CityScenes.Text(go, "Text");
		ad.AdCallToAction = CityScenes.Text(go, "CallToAction");
		return ad;
	}

	// Root "HotelPopUpScene": HotelPopUpController with the three rooms' price and energy texts and sleep buttons; hidden until the prices arrive.
	static void Hotel()
	{
		var root = Scenes.Popup("HotelPopUpScene", false);
		var hotel = root.AddComponent<HotelPopUpController>();
		hotel.Content = Scenes.Child(root, "Content", false);
		var types = new[] { SleepTypes.Hotel1Star, SleepTypes.Hotel3Star, SleepTypes.Hotel5Star };
		var texts = new TextMeshPro[6];
		for (int i = 0; i < 3; i++)
		{
			var room = CityScenes.Button(hotel.Content, types[i].ToString(), new Vector3(-2 + i * 2, 0, -0.5f));
			var button = room.AddComponent<SleepInHotelButton>();
			button.Controller = hotel;
			button.SleepType = types[i];
			texts[i * 2] = CityScenes.Text(room, "Price");
			texts[i * 2 + 1] = CityScenes.Text(room, "Energy");
		}
		hotel.Room1StarPrice = texts[0];
		hotel.Room1StarEnergy = texts[1];
		hotel.Room3StarsPrice = texts[2];
		hotel.Room3StarsEnergy = texts[3];
		hotel.Room5StarsPrice = texts[4];
		hotel.Room5StarsEnergy = texts[5];
		root.SetActive(true);
	}

	// Root "SleepOnStreetPopUpScene": SleepOnStreetController with energy and risk texts, the two protection items and the sleep button.
	static void Street()
	{
		var root = Scenes.Popup("SleepOnStreetPopUpScene", false);
		var street = root.AddComponent<SleepOnStreetController>();
		street.Content = Scenes.Child(root, "Content", false);
		street.EnergyText = CityScenes.Text(street.Content, "Energy");
		street.RobberyText = CityScenes.Text(street.Content, "Risk");
		street.LeftItem = StreetItem(CityScenes.Button(street.Content, "LeftItem", new Vector3(-1.5f, 0, -0.5f)));
		street.RightItem = StreetItem(CityScenes.Button(street.Content, "RightItem", new Vector3(1.5f, 0, -0.5f)));
		CityScenes.Button(street.Content, "SleepButton", new Vector3(0, -2.5f, -0.5f)).AddComponent<SleepOnStreetButton>().Controller = street;
		root.SetActive(true);
	}

	// The item slot on go (the buy item popups' and the street's protection items) with its buy, bought and amount symbols.
	public static StreetItemButton StreetItem(GameObject go)
	{
		var item = go.AddComponent<StreetItemButton>();
		item.ImageScript = CityScenes.Image(go);
		item.BuySymbol = Scenes.Child(go, "Buy", false);
		item.BuySymbol.AddComponent<Animator>();
		item.BoughtSymbol = Scenes.Child(go, "Bought", false);
		item.AmountSymbol = Scenes.Child(go, "Amount", false);
		item.AmountText = CityScenes.Text(item.AmountSymbol, "AmountText");
		return item;
	}

	// Root "RobbedPopup": the robber walks in after two seconds (its clip ends in RobbedAnimationComplete) while the robbery music
	// (3 s, played on awake) runs; then the loss shows.
	static void Robbed()
	{
		var root = Scenes.Popup("RobbedPopup");
		var robbed = root.AddComponent<RobbedPopupScript>();
		robbed.Content = Scenes.Child(root, "Content", false);
		robbed.Text = CityScenes.Text(robbed.Content, "Text");
		robbed.RobbedItemImage = CityScenes.Image(Scenes.Child(robbed.Content, "Item"));
		robbed.CoinSprite = new Sprite();
		robbed.Character = Scenes.Child(root, "Robber", false);
		robbed.Character.AddComponent<Animator>();
		var animation = robbed.Character.AddComponent<RobbedAnimationScript>();
		animation.RobbedPopup = robbed;
		animation.Character = robbed.Character;
		AnimationEventHost.Add(robbed.Character, 1.5f, "RobbedAnimationComplete");
		robbed.Laugh = JobScenes.Sound(root, "Laugh");
		robbed.Puew = JobScenes.Sound(root, "Puew");
		robbed.RobbedMusic = JobScenes.Sound(root, "RobbedMusic");
		robbed.RobbedMusic.clip = new AudioClip { length = 3f };
		robbed.RobbedMusic.Play();
		root.SetActive(true);
	}

	// Root "EnergyPopup": the forecast slots with their weather icon templates, the weather protection items, the max-energy
	// items and their progress bar; hidden until the server data arrives.
	static void Energy()
	{
		var root = Scenes.Popup("EnergyPopup", false);
		var energy = root.AddComponent<EnergyPopupScript>();
		energy.Content = Scenes.Child(root, "Content", false);
		var templates = Scenes.Child(root, "Templates", false);
		energy.SunForecast = Scenes.Child(templates, "Sun");
		energy.CloudForecast = Scenes.Child(templates, "Cloud");
		energy.RainForecast = Scenes.Child(templates, "Rain");
		energy.SnowForecast = Scenes.Child(templates, "Snow");
		energy.WeatherForecasts = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			energy.WeatherForecasts[i] = Scenes.Child(energy.Content, "Day" + i);
			energy.WeatherForecasts[i].transform.localPosition = new Vector3(-2 + i, 3, 0);
		}
		energy.SunEnergyItemButton = EnergyItem(energy.Content, "SunItem", new Vector3(-2, 1, -0.5f));
		energy.SunText = CityScenes.Text(energy.Content, "SunText");
		energy.RainEnergyItemButton = EnergyItem(energy.Content, "RainItem", new Vector3(0, 1, -0.5f));
		energy.RainText = CityScenes.Text(energy.Content, "RainText");
		energy.SnowEnergyItemButton = EnergyItem(energy.Content, "SnowItem", new Vector3(2, 1, -0.5f));
		energy.SnowText = CityScenes.Text(energy.Content, "SnowText");
		energy.MaxEnergyItemButtons = new[] { EnergyItem(energy.Content, "MaxItem0", new Vector3(-2, -2, -0.5f)),
			EnergyItem(energy.Content, "MaxItem1", new Vector3(0, -2, -0.5f)), EnergyItem(energy.Content, "MaxItem2", new Vector3(2, -2, -0.5f)) };
		energy.ProgressBarContainer = Scenes.Child(energy.Content, "Progress", false);
		energy.ProgressBar = Scenes.Child(energy.ProgressBarContainer, "Bar");
		energy.ProgressBar.transform.localScale = new Vector3(1, 0.001f, 1);
		energy.ProgressBarText = CityScenes.Text(energy.Content, "ProgressText");
		root.SetActive(true);
	}

	static EnergyPopupItemButton EnergyItem(GameObject parent, string name, Vector3 localPosition)
	{
		var go = CityScenes.Button(parent, name, localPosition);
		var item = go.AddComponent<EnergyPopupItemButton>();
		item.ImageScript = CityScenes.Image(go);
		item.Button = go.GetComponent<SpriteRenderer>();
		item.ButtonBackground = Scenes.Child(go, "Background").AddComponent<SpriteRenderer>();
		item.OwnedButtonBackground = Scenes.Child(go, "OwnedBackground").AddComponent<SpriteRenderer>();
		item.BuySymbol = Scenes.Child(go, "Buy", false);
		item.BoughtSymbol = Scenes.Child(go, "Bought", false);
		return item;
	}

	// Root "SettingsPopup": the expandable menu with sound and music sliders, notifications, language flags (behind the
	// Language button until it slides them out), restore purchases, Facebook login and achievements rows, the badges and
	// a first-visit intro overlay.
	static void Settings()
	{
		var root = Scenes.Popup("SettingsPopup");
		var settings = root.AddComponent<SettingsPopup>();
		settings.Content = Scenes.Child(root, "Content", false);
		var content = settings.Content;
		var menu = Scenes.Child(content, "Menu");
		var animator = menu.AddComponent<Animator>();
		CityScenes.Button(content, "ExpandButton", new Vector3(2, 4, -0.5f)).AddComponent<SettingsExpandButton>().SettingsAnimator = animator;

		var sound = Scenes.Child(menu, "Sound");
		sound.transform.localPosition = new Vector3(0, 2, -0.5f);
		var soundSettings = sound.AddComponent<SoundSettings>();
		soundSettings.Slider = Slider(sound);
		soundSettings.SoundOffSymbol = Scenes.Child(sound, "Off", false);
		var music = Scenes.Child(menu, "Music");
		music.transform.localPosition = new Vector3(0, 0.5f, -0.5f);
		var musicSettings = music.AddComponent<MusicSettings>();
		musicSettings.Slider = Slider(music);
		musicSettings.MusicOffSymbol = Scenes.Child(music, "Off", false);

		var notifications = CityScenes.Button(menu, "Notifications", new Vector3(-2, -1, -0.5f)).AddComponent<NotificationSettings>();
		notifications.CheckMark = Scenes.Child(notifications.gameObject, "CheckMark", false);

		var language = CityScenes.Button(menu, "Language", new Vector3(0, -1, -0.5f)).AddComponent<LanguageSettings>();
		language.SwedishFlag = CityScenes.Button(language.gameObject, "sv", new Vector3(0, 0, 0.1f));
		language.SwedishFlag.AddComponent<LanguageChooser>().Controller = language;
		language.SwedishFlag.GetComponent<LanguageChooser>().LanguageCode = "sv";
		language.EnglishFlag = CityScenes.Button(language.gameObject, "en", new Vector3(0, 0, 0.1f));
		language.EnglishFlag.AddComponent<LanguageChooser>().Controller = language;
		language.EnglishFlag.GetComponent<LanguageChooser>().LanguageCode = "en";

		var restore = CityScenes.Button(menu, "RestorePurchases", new Vector3(-2, -2.5f, -0.5f)).AddComponent<RestorePurchasesSettings>();
		restore.gameObject.AddComponent<Animator>();
		restore.RestoreIcon = Scenes.Child(restore.gameObject, "RestoreIcon");
		var facebookLogin = CityScenes.Button(menu, "FacebookLogin", new Vector3(0, -2.5f, -0.5f)).AddComponent<FacebookLoginSettings>();
		facebookLogin.LoggedInObject = Scenes.Child(facebookLogin.gameObject, "LoggedIn", false);
		facebookLogin.LoggedOutObject = Scenes.Child(facebookLogin.gameObject, "LoggedOut");
		CityScenes.Button(menu, "AchievementsButton", new Vector3(2, -2.5f, -0.5f)).AddComponent<ResetTutorialButton>();

		var badges = Scenes.Child(content, "Badges");
		var total = badges.AddComponent<SettingsTotalNotifications>();
		total.Text = CityScenes.Text(badges, "Total");
		total.Animator = total.Text.gameObject.AddComponent<Animator>();
		var facebook = Scenes.Child(badges, "Facebook").AddComponent<SettingsFacebookNotifications>();
		facebook.Text = CityScenes.Text(facebook.gameObject, "Count");
		facebook.Animator = facebook.gameObject.AddComponent<Animator>();
		var achievements = Scenes.Child(badges, "Achievements").AddComponent<SettingsAchievementNotifications>();
		achievements.Text = CityScenes.Text(achievements.gameObject, "Count");
		achievements.Animator = achievements.gameObject.AddComponent<Animator>();

		IntroOverlay(root, "Settings", 2);
		root.SetActive(true);
	}

	// A volume slider (0 to 100) on parent.
	static SliderScript Slider(GameObject parent)
	{
		var slider = CityScenes.Slider(parent, -0.1f);
		slider.MaxValue = 100;
		slider.SliderButton.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		return slider;
	}

	// A full-screen intro overlay in front of its scene: bubbles that pop up one by one, closed by a tap, shown once per key.
	public static IntroOverlayController IntroOverlay(GameObject parent, string key, int bubbles)
	{
		var go = Scenes.Child(parent, "IntroOverlay");
		go.transform.localPosition = new Vector3(0, 0, -2);
		go.AddComponent<BoxCollider2D>().size = new Vector2(20, 20);
		var intro = go.AddComponent<IntroOverlayController>();
		intro.IntroOverlayKey = key;
		var overlay = Scenes.Child(go, "Overlay");
		overlay.AddComponent<SpriteRenderer>().sprite = new Sprite();
		intro.Overlay = overlay.AddComponent<SingleAlphaScript>();
		intro.Bubbles = new GameObject[bubbles];
		for (int i = 0; i < bubbles; i++)
		{
			intro.Bubbles[i] = Scenes.Child(go, "Bubble" + i, false);
			intro.Bubbles[i].AddComponent<Animator>();
		}
		return intro;
	}

	// The guide's speech bubble: a hidden container (the bubble's animator) with top, middle and bottom images and the text;
	// SpeechBubbleTextButton closes it on the next release.
	static Object SpeechBubblePrefab()
	{
		var go = new GameObject("SpeechBubble");
		var bubble = go.AddComponent<SpeechBubble>();
		bubble.ContentSprite = new Sprite();
		bubble.Container = Scenes.Child(go, "Container", false);
		bubble.Container.AddComponent<Animator>();
		bubble.Container.AddComponent<BoxCollider2D>().size = new Vector2(4, 2);
		bubble.Content = Scenes.Child(bubble.Container, "Content");
		bubble.ContentImage = Scenes.Child(bubble.Content, "Image");
		bubble.ContentImage.AddComponent<SpriteRenderer>().sprite = bubble.ContentSprite;
		bubble.TopImage = Scenes.Child(bubble.Container, "Top");
		bubble.BottomImage = Scenes.Child(bubble.Container, "Bottom");
		bubble.Text = CityScenes.Text(bubble.Content, "Text");
		bubble.Container.AddComponent<SpeechBubbleTextButton>().SpeechBubble = bubble;
		return go;
	}

	// The highlight ring: fades in, its mask, and the circle collider that takes the taps when it blocks the rest.
	static Object HighlightPrefab()
	{
		var go = new GameObject("HighlightObject");
		go.AddComponent<SpriteRenderer>().sprite = new Sprite();
		go.AddComponent<CircleCollider2D>().radius = 0.8f;
		var overlay = go.AddComponent<TutorialHighlightOverlay>();
		overlay.Alpha = go.AddComponent<AlphaScript>();
		overlay.Mask = Scenes.Child(go, "Mask", false);
		return go;
	}

	// One firework (the game's Fireworks): the rocket with its trail, light and sparks, and the explosion beside it under one parent.
	static Object RocketPrefab()
	{
		var go = new GameObject("Firework");
		var rocket = Scenes.Child(go, "Rocket");
		var explosion = Scenes.Child(go, "Explosion");
		var fireworks = rocket.AddComponent<Fireworks>();
		fireworks.particleArray = new[] { rocket.AddComponent<ParticleSystem>(), explosion.AddComponent<ParticleSystem>() };
		fireworks.point_light = rocket.AddComponent<Light>();
		fireworks.trail_renderer = rocket.AddComponent<TrailRenderer>();
		return go;
	}
}
