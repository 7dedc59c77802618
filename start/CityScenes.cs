using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

// The city scenes (Rome, the scene the launch goes to) and the popups and prefabs the city opens, wired as the editor would.
public static class CityScenes
{
	// The popup (or scene) each map pin opens: PinPointScript.sceneToOpen, an inspector value.
	public static readonly Dictionary<PinPointTypes, string> PinScenes = new Dictionary<PinPointTypes, string>
	{
		{ PinPointTypes.SIGHT, "SouvenirPopUpScene" },
		{ PinPointTypes.JOB_GAME, "PreJobPopUpScene" },
		{ PinPointTypes.JOB_QUIZ, "PreJobPopUpScene" },
		{ PinPointTypes.REQUEST, "PreJobPopUpScene" },
		{ PinPointTypes.HOTEL, "HotelPopUpScene" },
		{ PinPointTypes.SLEEP_ON_STREET, "SleepOnStreetPopUpScene" },
		{ PinPointTypes.TOURIST_CENTER, "TouristCenter" },
		{ PinPointTypes.TRAVEL_CENTER, "TravelCenter" },
		{ PinPointTypes.NEWSPAPER, "JobNewsPopup" },
		{ PinPointTypes.GUITAR, "GuitarPopup" },
		{ PinPointTypes.SINGLEQUESTION, "SingleQuestion" },
		{ PinPointTypes.QUEST, "QuestPopUpScene" },
	};

	// Each city's telephone country code (CityController.CountryCode, an inspector value), by city id.
	public static readonly Dictionary<int, string> CountryCodes = new Dictionary<int, string> { { 6, "39" }, { 7, "33" }, { 8, "44" }, { 9, "49" } };

	public static void Register()
	{
		Register("Rome", 6);
		EngineLoop.RegisterScene("EnergyLowPopup", () => PlainPopup("EnergyLowPopup"));
		EngineLoop.RegisterScene("UpgradeAppPopup", () => PlainPopup("UpgradeAppPopup"));
		EngineLoop.RegisterScene("FriendPopupScene", FriendPopup);
		EngineLoop.RegisterResource("GlobalResources/All/ReceivedItem", ReceivedItemPrefab);
		EngineLoop.RegisterResource("GlobalResources/Quests/QuestPinPointContainer", QuestPinPrefab);
	}

	public static void Register(string sceneName, int cityId)
	{
		EngineLoop.RegisterScene(sceneName, () => City(sceneName, cityId));
	}

	// Root <sceneName>: CityController; SceneContainer (drag/pinch) holding the map "City" with the weather background,
	// "PinPoints" (one pin a PinPointTypes value but QUEST, which comes from the quest prefab, and a second single question),
	// walking people, traffic and balloons; the music; "CityMenu" with CurrencyManager and WeatherScript. The camera rig
	// "Cameras" is a root of its own.
	public static CityController City(string sceneName, int cityId)
	{
		Scenes.Cameras();
		var root = Scenes.Root(sceneName);
		var city = root.AddComponent<CityController>();
		city.cityId = cityId;
		city.sceneName = sceneName;
		city.CountryCode = CountryCodes[cityId];

		var container = Scenes.Child(root, "SceneContainer");
		container.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
		var map = Scenes.Child(container, "City");
		map.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1200, 1600), new Rect(0, 0, 1200, 1600), new Vector2(0.5f, 0.5f));
		map.AddComponent<MoveCityFirstTime>().ObjectToMove = map;
		container.AddComponent<CityDragController>().DragObject = map;
		container.AddComponent<CityPinchController>().PinchObject = map;

		var weather = Scenes.Child(map, "Weather");
		foreach (string rocky in new[] { "RockyCloud", "RockyRain", "RockySnow" })
			Scenes.Child(weather, rocky, false);

		var pins = Scenes.Child(map, "PinPoints");
		int i = 0;
		foreach (PinPointTypes type in Enum.GetValues(typeof(PinPointTypes)))
		{
			if (type != PinPointTypes.QUEST)
			{
				Pin(pins, type, new Vector3(-2 + i % 3 * 2, -3 + i / 3 * 2, -1));
				i++;
			}
		}
		// refreshPinpoints asks for two single questions.
		Pin(pins, PinPointTypes.SINGLEQUESTION, new Vector3(-1, 2, -1));
		People(map);
		Life(root, map);
		Menu(root);
		SleepScenes.CityPieces(root, city);
		root.SetActive(true);
		return city;
	}

	public static PinPointScript Pin(GameObject parent, PinPointTypes type, Vector3 localPosition)
	{
		var go = Scenes.Child(parent, type.ToString());
		go.transform.localPosition = localPosition;
		go.AddComponent<Animator>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<PinHideClip>();
		Scenes.Child(go, "Sprite").AddComponent<SpriteRenderer>().sprite = new Sprite();
		var pin = go.AddComponent<PinPointScript>();
		pin.PinpointType = type;
		pin.sceneToOpen = PinScenes[type];
		pin.opensPopup = type != PinPointTypes.TOURIST_CENTER;
		pin.hiddenByDefault = true;
		pin.nightObject = type == PinPointTypes.HOTEL || type == PinPointTypes.SLEEP_ON_STREET;
		pin.SleepingParticleSystem = Scenes.Child(go, "Sleeping", false);
		pin.AttentionAnimation = Scenes.Child(go, "Attention", false);
		if (type == PinPointTypes.SIGHT)
			pin.ObjectExtra = 1;
		return pin;
	}

	// Two walkers in a trigger area, each with a friend pin and a social pin (both hidden until given).
	static void People(GameObject map)
	{
		var people = Scenes.Child(map, "People");
		people.AddComponent<WalkingPeopleController>();
		var area = people.AddComponent<BoxCollider2D>();
		area.size = new Vector2(5, 8);
		area.isTrigger = true;
		var male = Scenes.Child(people, "MaleBody", false);
		var female = Scenes.Child(people, "FemaleBody", false);
		for (int i = 0; i < 2; i++)
		{
			var go = Scenes.Child(people, "Person");
			go.transform.localPosition = new Vector3(-1 + i * 2, 3.5f, 0);
			go.AddComponent<Rigidbody2D>().gravityScale = 0;
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
			var person = go.AddComponent<WalkingPersonScript>();
			person.AvailableMales = new[] { male };
			person.AvailableFemales = new[] { female };
			person.PersonContainer = Scenes.Child(go, "Body");
			person.Pinpoint = PersonPin(go, "FriendPin");
			Image(person.Pinpoint);
			person.Pinpoint.AddComponent<WalkingPersonPinpointScript>().Person = person;
			person.SocialPinpoint = PersonPin(go, "SocialPin");
			person.SocialPinpoint.AddComponent<WalkingPersonSocialPinpointScript>().SocialExclamationMark = Scenes.Child(person.SocialPinpoint, "Exclamation");
		}
	}

	// The city's life: traffic (one route across the map, one car), the music with its noise and owl, and a balloon now and then.
	static void Life(GameObject root, GameObject map)
	{
		var traffic = Scenes.Child(map, "Traffic").AddComponent<TrafficController>();
		traffic.VehiclesContainer = Scenes.Child(traffic.gameObject, "Vehicles");
		var route = Scenes.Child(traffic.gameObject, "Route");
		foreach (var point in new[] { new Vector3(-3, -4, 0), new Vector3(0, -2, 0), new Vector3(3, 0, 0) })
			Scenes.Child(route, "Point", point);
		traffic.Routes = new[] { route };
		traffic.Vehicles = new[] { ArcadeScenes.Prefab("CityCar", () =>
		{
			var car = new GameObject("Car");
			car.AddComponent<SpriteRenderer>();
			var vehicle = car.AddComponent<TrafficVehicleScript>();
			vehicle.UpRight = vehicle.DownRight = vehicle.DownLeft = vehicle.UpLeft = new Sprite();
			return car;
		}) };

		var music = Scenes.Child(root, "CityMusic").AddComponent<CityMusic>();
		music.Clips = new[] { new AudioClip() };
		music.Source = music.gameObject.AddComponent<AudioSource>();
		music.NoiceSource = music.gameObject.AddComponent<AudioSource>();
		music.OwlSource = music.gameObject.AddComponent<AudioSource>();
		music.Source.loop = music.NoiceSource.loop = music.OwlSource.loop = true;

		var balloons = Scenes.Child(map, "Balloons").AddComponent<RandomObjectInstantiator>();
		balloons.parent = balloons.gameObject;
		balloons.objects = new[] { ArcadeScenes.Prefab("CityBalloon", () =>
		{
			var balloon = new GameObject("Balloon");
			balloon.AddComponent<SpriteRenderer>().sprite = new Sprite();
			return balloon;
		}) };
		balloons.interval = 20;
	}

	static GameObject PersonPin(GameObject person, string name)
	{
		var pin = Scenes.Child(person, name, false);
		pin.transform.localPosition = new Vector3(0, 0.8f, -1);
		pin.AddComponent<BoxCollider2D>();
		pin.AddComponent<Animator>();
		return pin;
	}

	// The HUD: coins, tickets, energy dial, backpack, globe, package, level and active-quest buttons, the coin and ticket
	// shops, résumé, ask-for-coins and passport buttons, and the weather button with its day/night parts.
	static void Menu(GameObject root)
	{
		var menu = Scenes.Child(root, "CityMenu");
		menu.transform.localPosition = new Vector3(0, 0, -2);
		var currency = Currency(menu, Image(OpenPopup(MenuItem(menu, "Backpack", new Vector3(-2.2f, -2, 0), "MENU_BACKPACK"), "BackpackPopup")));
		currency.globeButtonObject = Button(menu, "GlobeButton", new Vector3(2.2f, -4.5f, 0));
		currency.globeButtonObject.AddComponent<GlobeButtonScript>();
		currency.ItemsPackageButton = ShopScenes.PackageButton(menu);
		PassportScenes.XpButton(menu);
		PassportScenes.ActiveQuestButton(menu);
		var coinShop = MenuItem(menu, "CoinShopButton", new Vector3(-2.2f, 2, 0), "MENU_COINS");
		coinShop.AddComponent<CoinShopButtonScript>().FreeSprite = Faded(coinShop, "Free", true).GetComponent<SpriteRenderer>();
		MenuItem(menu, "TicketShopButton", new Vector3(2.2f, 2, 0), "MENU_TICKETS").AddComponent<TicketShopButtonScript>();
		OpenPopup(MenuItem(menu, "ResumeButton", new Vector3(2.2f, -2, 0), "MENU_XP"), "ResumePopup");
		OpenPopup(MenuItem(menu, "AskForCoinsButton", new Vector3(-2.2f, 0, 0), "MENU_LETTER"), "AskForCoins");
		OpenPopup(MenuItem(menu, "PassportButton", new Vector3(2.2f, 0, 0), "MENU_PASSPORT"), "Passport").GetComponent<OpenPopupButton>().FromAssetBundle = true;

		var button = Button(menu, "WeatherButton", new Vector3(-2.2f, 4.5f, 0));
		var weather = button.AddComponent<WeatherScript>();
		weather.NightIcon = Faded(button, "NightIcon", true);
		weather.WeatherIcon = Faded(button, "WeatherIcon", true);
		weather.SunIcon = Scenes.Child(weather.WeatherIcon, "Sun", false);
		weather.CloudIcon = Scenes.Child(weather.WeatherIcon, "Cloud", false);
		weather.RainIcon = Scenes.Child(weather.WeatherIcon, "Rain", false);
		weather.SnowIcon = Scenes.Child(weather.WeatherIcon, "Snow", false);
		weather.SunriseObject = Faded(root, "Sunrise", false);
		weather.SunsetObject = Faded(root, "Sunset", false);
		weather.NightOverlay = Scenes.Child(root, "NightOverlay", false);
		weather.NightOverlay.AddComponent<SpriteRenderer>().color = new Color(0, 0, 0.2f, 0.6f);
		weather.soundRain = button.AddComponent<AudioSource>();
		// The suggested item flies to (3, -3); its picture sits left of that, on screen.
		var suggested = Scenes.Child(menu, "SuggestedWeatherItem");
		weather.SuggestedWeatherItem = suggested.AddComponent<SuggestedWeatherItem>();
		weather.SuggestedWeatherItem.ItemObject = Scenes.Child(suggested, "Item", new Vector3(-0.6f, 0, 0), false);
		weather.SuggestedWeatherItem.ItemHalo = Scenes.Child(suggested, "Halo");
		weather.SuggestedWeatherItem.Image = Image(weather.SuggestedWeatherItem.ItemObject);
		weather.SuggestedWeatherItem.Image.gameObject.AddComponent<BoxCollider2D>();
	}

	// The currency piece of a HUD: CurrencyManager with the coins and tickets, their coin stack and rain, the energy dial and
	// the backpack's picture.
	public static CurrencyManager Currency(GameObject menu, AsyncImageScript backpack)
	{
		var currency = menu.AddComponent<CurrencyManager>();
		currency.currencyText = Text(menu, "CoinsText");
		currency.ticketsText = Text(menu, "TicketsText");
		currency.coinStackObject = Scenes.Child(menu, "CoinStack");
		currency.coinStackObject.AddComponent<Animator>();
		currency.ticketSymbolObject = Scenes.Child(menu, "TicketSymbol");
		currency.BackpackerBag = backpack;
		currency.CoinsRain = Scenes.Child(menu, "CoinsRain", false).AddComponent<ParticleSystem>();
		currency.CoinsGainGlow = Scenes.Child(menu, "CoinsGainGlow").AddComponent<ParticleSystem>();
		var energy = Scenes.Child(menu, "Energy");
		var dial = energy.AddComponent<EnergyProgressCircle>();
		dial.SunEffect = Scenes.Child(energy, "SunEffect", false);
		dial.RainEffect = Scenes.Child(energy, "RainEffect", false);
		dial.SnowEffect = Scenes.Child(energy, "SnowEffect", false);
		dial.Text = Text(energy, "EnergyText");
		currency.energyProgressObject = energy;
		return currency;
	}

	public static TextMeshPro Text(GameObject parent, string name, string text = "")
	{
		var t = Scenes.Child(parent, name).AddComponent<TextMeshPro>();
		t.text = text;
		return t;
	}

	// A tappable child: box collider and a sprite.
	public static GameObject Button(GameObject parent, string name, Vector3 localPosition, bool active = true)
	{
		var go = Scenes.Child(parent, name, localPosition, active);
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<SpriteRenderer>().sprite = new Sprite();
		return go;
	}

	// A HUD button hidden (CityMenuItem) until its MENU_* key is set.
	static GameObject MenuItem(GameObject menu, string name, Vector3 localPosition, string key)
	{
		var go = Button(menu, name, localPosition);
		go.AddComponent<CityMenuItem>().RequiresPlayerPref = key;
		return go;
	}

	static GameObject OpenPopup(GameObject go, string scene)
	{
		go.AddComponent<OpenPopupButton>().SceneToOpen = scene;
		return go;
	}

	static GameObject Faded(GameObject parent, string name, bool active)
	{
		var go = Scenes.Child(parent, name, active);
		go.AddComponent<SpriteRenderer>().sprite = new Sprite();
		go.AddComponent<AlphaScript>();
		return go;
	}

	// An AsyncImageScript with its picture and the frame it is measured against.
	public static AsyncImageScript Image(GameObject go)
	{
		var image = go.AddComponent<AsyncImageScript>();
		image.Image = Scenes.Child(go, "Picture").AddComponent<SpriteRenderer>();
		image.MeasureImage = Scenes.Child(go, "Frame").AddComponent<SpriteRenderer>();
		image.MeasureImage.sprite = new Sprite();
		return image;
	}

	// A popup scene with nothing but its text: root named as the scene, Popup, closed by the dark background.
	public static GameObject PlainPopup(string sceneName)
	{
		var root = Scenes.Popup(sceneName);
		Text(root, "Text", sceneName);
		root.SetActive(true);
		return root;
	}

	// SliderScript on go: the value text, the background whose width gives the edges, the fill and the draggable knob (at knobZ).
	public static SliderScript Slider(GameObject go, float knobZ)
	{
		var slider = go.AddComponent<SliderScript>();
		slider.ValueText = Text(go, "Value");
		slider.BackgroundSprite = Scenes.Child(go, "Background").AddComponent<SpriteRenderer>();
		slider.BackgroundSprite.sprite = Sprite.Create(new Texture2D(400, 50), new Rect(0, 0, 400, 50), new Vector2(0.5f, 0.5f));
		slider.ValueSprite = Scenes.Child(go, "Fill");
		var knob = Scenes.Child(go, "Knob", new Vector3(0, 0, knobZ));
		knob.AddComponent<BoxCollider2D>();
		slider.SliderButton = knob.AddComponent<SliderButtonScript>();
		slider.SliderButton.Slider = slider;
		return slider;
	}

	// Root "FriendPopupScene": FriendPopupScript with the friend's picture, texts, stars bar and coin slider;
	// the send button (FriendPopupSendButton) and the passport button.
	static void FriendPopup()
	{
		var root = Scenes.Popup("FriendPopupScene", false);
		var friend = root.AddComponent<FriendPopupScript>();
		friend.Content = Scenes.Child(root, "Content");
		var content = friend.Content;
		friend.FriendImage = Image(Scenes.Child(content, "FriendImage"));
		friend.FriendNameText = Text(content, "Name");
		friend.FriendLocationText = Text(content, "Location");
		friend.HelpTitle = Text(content, "HelpTitle");
		friend.HelpText = Text(content, "HelpText");
		friend.StarsText = Text(content, "Stars");
		friend.PassportText = Text(content, "PassportText");
		friend.AmountText = Text(content, "Amount");
		friend.ProgressBarGreen = Scenes.Child(content, "ProgressBarGreen", false);
		friend.ProgressBar = friend.ProgressBarGreen.AddComponent<PassportStarProgressBar>();
		Scenes.Child(friend.ProgressBarGreen, "Bar");

		var slider = friend.Slider = Slider(Scenes.Child(content, "Slider"), -1);
		slider.UsesText = false;

		var send = Scenes.Child(content, "SendButton");
		send.transform.localPosition = new Vector3(0, -2, -1);
		send.AddComponent<BoxCollider2D>();
		send.AddComponent<Animator>();
		var sendButton = send.AddComponent<FriendPopupSendButton>();
		sendButton.FriendPopup = friend;
		sendButton.SliderButton = slider.SliderButton.GetComponent<BoxCollider2D>();
		sendButton.SendAlpha = Faded(send, "Send", true).GetComponent<AlphaScript>();
		sendButton.SentAlpha = Faded(send, "Sent", true).GetComponent<AlphaScript>();
		sendButton.SentText = Text(sendButton.SentAlpha.gameObject, "SentText");

		var passport = Scenes.Child(content, "PassportButton");
		passport.transform.localPosition = new Vector3(0, 2, -1);
		passport.AddComponent<BoxCollider2D>();
		passport.AddComponent<FriendPopupPassportButton>().FriendPopup = friend;
		root.SetActive(true);
	}

	// The reward that flies to the HUD: item picture, coins and tickets showers, and the unlocked location card. It stands
	// in front of the popups (z -5), as its sorting order draws it.
	static Object ReceivedItemPrefab()
	{
		var go = new GameObject("ReceivedItem");
		go.transform.position = new Vector3(0, 0, -8);
		go.AddComponent<AlphaScript>();
		var item = go.AddComponent<ReceivedItemScript>();
		item.AnimationTarget = Scenes.Child(go, "Target");
		item.ItemHalo = Scenes.Child(go, "Halo");
		item.ItemContainer = Scenes.Child(go, "Item", false);
		item.ItemObject = Scenes.Child(item.ItemContainer, "Object");
		item.ItemObject.AddComponent<Animator>();
		item.ItemObject.AddComponent<BoxCollider2D>();
		item.ItemObject.AddComponent<ReceivedItemObjectScript>().ReceivedItem = item;
		item.ItemImageLoader = Image(item.ItemObject);
		item.ItemTitle = Text(item.ItemContainer, "Title");
		item.ItemName = Text(item.ItemContainer, "Name");
		item.ItemDropped = Scenes.Child(go, "Dropped", false);

		var coins = Scenes.Child(go, "Coins");
		item.ReceivedCoins = coins.AddComponent<ReceivedCoinsScript>();
		item.ReceivedCoins.CoinParent = Scenes.Child(coins, "CoinParent");
		item.ReceivedCoins.Coin = Scenes.Child(item.ReceivedCoins.CoinParent, "Coin", false);
		item.ReceivedCoins.Coin.AddComponent<ReceivedCoinScript>().ReceivedCoins = item.ReceivedCoins;
		item.ReceivedCoins.CoinsSummary = Scenes.Child(coins, "Summary");
		item.ReceivedCoins.CoinsText = Text(item.ReceivedCoins.CoinsSummary, "CoinsText");

		var tickets = Scenes.Child(go, "Tickets", false);
		item.ReceivedTickets = tickets.AddComponent<ReceivedTicketsScript>();
		item.ReceivedTickets.TicketParent = Scenes.Child(tickets, "TicketParent");
		item.ReceivedTickets.Ticket = Scenes.Child(item.ReceivedTickets.TicketParent, "Ticket", false);
		item.ReceivedTickets.Ticket.AddComponent<Animator>();
		item.ReceivedTickets.Ticket.AddComponent<ReceivedTicketScript>().ReceivedTickets = item.ReceivedTickets;
		item.ReceivedTickets.TicketsSummary = Scenes.Child(tickets, "Summary");
		item.ReceivedTickets.TicketsText = Text(item.ReceivedTickets.TicketsSummary, "TicketsText");

		item.LocationContainer = Scenes.Child(go, "Location", false);
		item.LocationObject = Scenes.Child(item.LocationContainer, "Object");
		item.LocationObject.AddComponent<Animator>();
		item.LocationTitleText = Text(item.LocationContainer, "Title");
		item.LocationNameText = Text(item.LocationContainer, "Name");
		item.LocationCitiesContainer = Scenes.Child(item.LocationContainer, "Cities");
		item.LocationDropped = Scenes.Child(go, "LocationDropped", false);
		item.LocationStars = Scenes.Child(item.LocationContainer, "Stars", false);
		item.LocationStarsText = Text(item.LocationContainer, "StarsText");
		item.LocationSound = go.AddComponent<AudioSource>();
		return go;
	}

	// The quest giver standing on the map: QuestPinpointScript with its picture and the QUEST pin.
	static Object QuestPinPrefab()
	{
		var go = new GameObject("QuestPinPointContainer");
		var quest = go.AddComponent<QuestPinpointScript>();
		quest.Content = Scenes.Child(go, "Content", false);
		quest.Image = Image(quest.Content);
		quest.Image.LoadOnStart = true;
		quest.ShadowImage = Scenes.Child(quest.Content, "Shadow").AddComponent<SpriteRenderer>();
		Pin(go, PinPointTypes.QUEST, Vector3.zero);
		return go;
	}
}

// The host's part of a pin's hide clip, which shrinks the pin away: while its Animator's "hide" is on, the pin takes no taps.
public class PinHideClip : MonoBehaviour
{
	void LateUpdate()
	{
		GetComponent<BoxCollider2D>().enabled = !GetComponent<Animator>().GetBool("hide");
	}
}
