/*
 * Builds the travel scenes and one prefab in code. Register hands EngineLoop a builder for each
 * scene name or resource path, and each builder then runs on its own. Every builder makes a root,
 * adds the controller component, and fills that component's fields with child objects, texts,
 * sprites and buttons it creates. It switches the root on only after every field is assigned. The
 * Cities table drives the globe locations, the per-city scene registration, the arrival scenes and
 * the network nodes, so its order and length matter wherever code indexes it. Sprite and Backdrop
 * are shared helpers.
 */
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

// The travel scenes: travel centre (new and older), departure ticket and popups, globe, arrivals and city unlock, wired as the editor would.
public static class TravelScenes
{
	// The cities the globe knows: id, scene name and direction from the globe centre (the camera looks along +z).
	public static readonly (long id, string scene, Vector3 direction)[] Cities =
	{
		(6, "Rome", new Vector3(0.05f, 0.2f, -1)),
		(7, "Paris", new Vector3(-0.05f, 0.35f, -1)),
		(8, "London", new Vector3(-0.12f, 0.45f, -1)),
		(9, "Berlin", new Vector3(1, 0.3f, 0.3f)),
	};

	/// <summary>
	/// Ties each scene name and resource path to its builder. The WideScreen resource is just an
	/// empty object named "WideScreen".
	/// </summary>
	public static void Register()
	{
		EngineLoop.RegisterScene("TravelCenter", TravelCenterPopup);
		EngineLoop.RegisterScene("TravelCenterPopUp", OldTravelCenterPopup);
		EngineLoop.RegisterScene("DeparturePurchasePrioPopup", PurchasePrioPopup);
		EngineLoop.RegisterScene("DepartureReadyPopup", ReadyPopup);
		EngineLoop.RegisterScene("UnlockCityPopup", UnlockPopup);
		EngineLoop.RegisterScene("GlobeScene", Globe);
		EngineLoop.RegisterResource("GlobalResources/Travel/DepartureSystem", DepartureSystemPrefab);
		EngineLoop.RegisterResource("GlobalResources/All/WideScreen", () => new GameObject("WideScreen"));
		foreach (var city in Cities)
		{
			// Every city except id 6 (Rome) is passed to CityScenes.Register with its scene name.
			// All four cities still get an arrival scene below.
			if (city.id != 6)
				CityScenes.Register(city.scene, (int)city.id);
			// The lambda captures this per-iteration local, so each registration builds its own
			// city. For example, "ArrivingToParis" calls Arriving("Paris").
			string scene = city.scene;
			EngineLoop.RegisterScene("ArrivingTo" + scene, () => Arriving(scene));
		}
	}

	/// <summary>
	/// Adds a SpriteRenderer on a new child, optionally inactive, and gives it a fresh Sprite so
	/// its sprite field is never left unset.
	/// </summary>
	static SpriteRenderer Sprite(GameObject parent, string name, bool active = true)
	{
		var sprite = Scenes.Child(parent, name, active).AddComponent<SpriteRenderer>();
		sprite.sprite = new Sprite();
		return sprite;
	}

	// A dark full-screen backdrop, faded by AlphaScript, with its collider (off until the popup is shown).
	static GameObject Backdrop(GameObject parent)
	{
		// z = 1 places the backdrop behind the popup's own children, which use z 0 or less.
		var background = Scenes.Child(parent, "Background", new Vector3(0, 0, 1));
		background.AddComponent<SpriteRenderer>().sprite = new Sprite();
		var collider = background.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(6, 10);
		collider.enabled = false;
		background.AddComponent<AlphaScript>();
		return background;
	}

	// Root "TravelCenter": TravelCenter, coins, info popup, the billboard strip with one billboard a transport type and
	// their buttons, and the ticket confirmation popup (below the screen until a ticket is bought).
	public static void TravelCenterPopup()
	{
		var root = Scenes.Popup("TravelCenter");
		var center = root.AddComponent<TravelCenter>();
		center.Tutorial = Scenes.Child(root, "Tutorial", false);
		center.Coins = CityScenes.Text(root, "Coins");
		// The info popup is parked at y = -15, below the visible area, like the confirmation
		// popup.
		var info = Scenes.Child(root, "InformationPopup", new Vector3(0, -15, -3));
		center.InformationPopup = info.AddComponent<TravelCenterInformationPopupScript>();
		center.InformationPopup.Background = Backdrop(info);
		JobScenes.Button<TravelCenterInformationPopupCloseButton>(info, "CloseButton", new Vector3(2.2f, 3, -1)).Popup = center.InformationPopup;
		JobScenes.Button<TravelCenterShowInfoButton>(root, "InfoButton", new Vector3(2.2f, 4.4f, -1)).TravelCenter = center;

		var strip = Scenes.Child(root, "Billboards");
		center.Billboards = strip.AddComponent<TravelCenterBillboardsScript>();
		// Both arrays are sized for the four transport types in the types array, and the indices
		// match it: 0 Flight, 1 Train, 2 Boat, 3 Bus.
		var billboards = new TravelCenterBillboardScript[4];
		var buttons = new GameObject[4];
		// The transport buttons along the bottom, each below its place until its billboard has shown.
		var bar = Scenes.Child(root, "Buttons", new Vector3(0, -4.4f, -1));
		string[] types = { "Flight", "Train", "Boat", "Bus" };
		for (int i = 0; i < 4; i++)
		{
			// Billboards sit 12 units apart along the strip: Flight at x 0, Train at 12, Boat at
			// 24, Bus at 36.
			var billboard = Scenes.Child(strip, types[i] + "Billboard", new Vector3(i * 12, 0, 0)).AddComponent<TravelCenterBillboardScript>();
			billboard.TravelCenter = center;
			// Each billboard gets its own inactive route-row template as a child.
			billboard.TicketPrefab = TicketTemplate(billboard.gameObject, center);
			billboard.ButtonActiveSprite = new Sprite();
			billboard.ButtonInactiveSprite = new Sprite();
			// x = -2.1 + i * 1.4 gives -2.1, -0.7, 0.7 and 2.1, a row centred on the bar. The same
			// object is stored on the billboard and in the shared array.
			buttons[i] = billboard.BillboardButton = Scenes.Child(bar, types[i] + "Button", new Vector3(-2.1f + i * 1.4f, -2, 0));
			var button = Scenes.Child(buttons[i], "Button");
			button.AddComponent<SpriteRenderer>();
			button.AddComponent<CircleCollider2D>();
			var script = button.AddComponent<TravelCenterBillboardButtonScript>();
			script.Billboards = center.Billboards;
			script.Billboard = billboard;
			// Every button script holds the same array reference, including its own button.
			// Entries are still being filled while the loop runs, but all four are set once it
			// finishes.
			script.OtherButtons = buttons;
			billboards[i] = billboard;
		}
		// These tab fields rely on the fixed index order of the types array.
		center.flightTab = billboards[0];
		center.trainTab = billboards[1];
		center.boatTab = billboards[2];
		center.busTab = billboards[3];
		// Built last, after the billboards and their ticket templates exist.
		center.ConfirmationPopupScript = Confirmation(root, center);
		root.SetActive(true);
	}

	// One route row (inactive template): flag, names, departure, cost with coin/ticket symbol, buy/priority/travel-now buttons.
	static GameObject TicketTemplate(GameObject billboard, TravelCenter center)
	{
		// The row template starts inactive, 3 units up on its billboard and slightly in front of
		// it (z -0.5).
		var ticket = Scenes.Child(billboard, "Ticket", new Vector3(0, 3, -0.5f), false);
		var item = ticket.AddComponent<TravelCenterItemScript>();
		item.FlagImage = CityScenes.Image(Scenes.Child(ticket, "Flag"));
		item.DestinationAirportName = CityScenes.Text(ticket, "AirportCode");
		item.DestinationName = CityScenes.Text(ticket, "Destination");
		item.DepartureTime = CityScenes.Text(ticket, "Departure");
		item.Cost = CityScenes.Text(ticket, "Cost");
		item.CoinsSymbol = Scenes.Child(ticket, "CoinsSymbol");
		item.TicketSymbol = Scenes.Child(ticket, "TicketSymbol", false);
		item.UnlockIcon = Scenes.Child(ticket, "UnlockIcon", false);
		// The buy, priority and travel-now buttons share one spot at (2.5, 0, -0.5). Only the buy
		// button starts active; the other two start hidden.
		var buy = JobScenes.Button<TravelCenterItemBuyButtonScript>(ticket, "BuyButton", new Vector3(2.5f, 0, -0.5f));
		buy.TravelCenterItem = item;
		item.PurchaseButton = buy.gameObject;
		var prio = JobScenes.Button<TravelCenterItemPrioButtonScript>(ticket, "PrioButton", new Vector3(2.5f, 0, -0.5f), false);
		prio.TravelCenterItem = item;
		item.PurchasePrioButton = prio.gameObject;
		var now = JobScenes.Button<TravelCenterItemTravelNowButtonScript>(ticket, "TravelNowButton", new Vector3(2.5f, 0, -0.5f), false);
		now.TravelItem = item;
		item.TravelNowButton = now.gameObject;
		return ticket;
	}

	/// <summary>
	/// Builds the ticket confirmation popup, parked at y = -15 and at z = -5, in front of the info
	/// popup's z = -3. It links the popup back to the travel centre, and its yes and close buttons
	/// back to it.
	/// </summary>
	static TravelCenterConfirmationPopupScript Confirmation(GameObject root, TravelCenter center)
	{
		var go = Scenes.Child(root, "ConfirmationPopup", new Vector3(0, -15, -5));
		var popup = go.AddComponent<TravelCenterConfirmationPopupScript>();
		popup.TravelCenter = center;
		popup.Background = Backdrop(go);
		popup.LoadingContainer = Scenes.Child(go, "Loading", false);
		// One inactive ticket top exists for each transport type: flight, train, ferry and bus.
		popup.FlightTicketTop = Scenes.Child(go, "FlightTicketTop", false);
		popup.TrainTicketTop = Scenes.Child(go, "TrainTicketTop", false);
		popup.FerryTicketTop = Scenes.Child(go, "FerryTicketTop", false);
		popup.BusTicketTop = Scenes.Child(go, "BusTicketTop", false);
		popup.TicketDestinationName = CityScenes.Text(go, "Destination");
		popup.TicketCost = CityScenes.Text(go, "TicketCost");
		popup.TicketEnergy = CityScenes.Text(go, "Energy");
		popup.TicketDeparture = CityScenes.Text(go, "Departure");
		popup.PopupCost = CityScenes.Text(go, "Cost");
		popup.PopupTicketDiscount = CityScenes.Text(go, "Discount");
		popup.CardSpriteRenderer = Sprite(go, "Card");
		popup.HasCardObject = Scenes.Child(go, "HasCard", false);
		popup.BuyCardObject = Scenes.Child(go, "BuyCard", false);
		// The card purchase button lives under BuyCardObject, which starts inactive, so it is
		// hidden along with that object.
		popup.ItemButton = JobScenes.Button<BuyTicketItemButton>(popup.BuyCardObject, "BuyCardButton", new Vector3(0, -2, -1));
		popup.ItemButton.Popup = popup;
		// The chained assignment gives all five card-sprite fields one and the same Sprite
		// instance.
		popup.PremiumCardSprite = popup.FlightCardSprite = popup.TrainCardSprite = popup.BoatCardSprite = popup.BusCardSprite = new Sprite();
		popup.OwnedButtonBackground = Sprite(go, "OwnedButtonBackground");
		popup.ButtonBackground = Sprite(go, "ButtonBackground");
		popup.Button = Sprite(go, "Button");
		JobScenes.Button<BuyTicketYesButton>(go, "YesButton", new Vector3(1.5f, -3, -1)).Popup = popup;
		JobScenes.Button<BuyTicketCloseButton>(go, "CloseButton", new Vector3(2.2f, 3, -1)).Popup = popup;
		return popup;
	}

	// Root "TravelCenterPopUp": the older TravelCenterScript with one tab a transport type, each a grid of ticket cards.
	public static void OldTravelCenterPopup()
	{
		var root = Scenes.Popup("TravelCenterPopUp");
		var center = root.AddComponent<TravelCenterScript>();
		center.currentCoins = CityScenes.Text(root, "Coins").gameObject;
		center.currentBpTickets = CityScenes.Text(root, "Tickets").gameObject;
		center.Content = Scenes.Child(root, "Content", false);
		center.InsufficientFundsPopup = Scenes.Child(root, "InsufficientFunds", false);
		center.ConfirmationPopup = Scenes.Child(root, "ConfirmationPopup", false);
		// A single inactive card serves as TicketPrefab for all four tabs.
		var card = Scenes.Child(root, "TicketCard", new Vector3(0, 0, -1), false);
		card.AddComponent<BoxCollider2D>();
		var ticket = card.AddComponent<TravelCenterPopUpTicket>();
		ticket.ticketPurchased = Scenes.Child(card, "Purchased", false);
		ticket.DestinationText = CityScenes.Text(card, "Destination");
		ticket.DestinationImage = Sprite(card, "Image");
		ticket.CoinsText = CityScenes.Text(card, "Coins");
		ticket.EnergyText = CityScenes.Text(card, "Energy");
		ticket.DepartureText = CityScenes.Text(card, "Departure");
		var tabs = new GameObject[4];
		string[] types = { "flight", "train", "boat", "bus" };
		for (int i = 0; i < 4; i++)
		{
			// Tabs sit under the inactive Content object at x = -3, -1, 1 and 3, y = 4. They are
			// hidden until Content is switched on.
			tabs[i] = Scenes.Child(center.Content, types[i] + "Tab", new Vector3(-3 + i * 2, 4, 0));
			tabs[i].AddComponent<BoxCollider2D>();
			var look = tabs[i].AddComponent<PopUpTabScript>();
			// Each tab starts with its Active child on and its Inactive child off.
			look.ActiveObjects = new[] { Scenes.Child(tabs[i], "Active") };
			look.InactiveObjects = new[] { Scenes.Child(tabs[i], "Inactive", false) };
			var tab = tabs[i].AddComponent<TravelCenterTabScript>();
			tab.TravelCenter = center;
			// The lowercase type strings are stored as each tab's travelType.
			tab.travelType = types[i];
			tab.content = Scenes.Child(tabs[i], "Tickets");
			tab.TicketPrefab = card;
		}
		center.flightTab = tabs[0];
		center.trainTab = tabs[1];
		center.boatTab = tabs[2];
		center.busTab = tabs[3];
		root.SetActive(true);
	}

	// The ticket in the city (under SceneContainer): the waiting part with countdown and upgrade button, the ready part with
	// the travel-now button.
	static Object DepartureSystemPrefab()
	{
		// Each call returns a new, unparented DepartureSystem at (0, 3.5, -3). The ready and
		// waiting parts are both created inactive.
		var go = new GameObject("DepartureSystem");
		go.transform.position = new Vector3(0, 3.5f, -3);
		var system = go.AddComponent<DepartureSystemScript>();
		var ready = Scenes.Child(go, "TicketReady", false).AddComponent<DepartureTicketReadyScript>();
		ready.DepartureSystem = system;
		ready.DestinationName = CityScenes.Text(ready.gameObject, "Destination");
		ready.TicketTypeImage = Sprite(ready.gameObject, "TicketType");
		ready.TicketTypeImageRound = Sprite(ready.gameObject, "TicketTypeRound");
		// Four transport-icon fields share one Sprite, and four ticket-sprite fields share
		// another.
		ready.flightSprite = ready.trainSprite = ready.boatSprite = ready.busSprite = new Sprite();
		ready.flightTicketSprite = ready.trainTicketSprite = ready.boatTicketSprite = ready.busTicketSprite = new Sprite();
		JobScenes.Button<DepartureTravelNowButton>(ready.gameObject, "TravelNowButton", new Vector3(0, 0, -1)).DepartureTicketReady = ready;
		system.TicketReady = ready.gameObject;

		// The waiting part links its countdown and upgrade button both ways. The countdown points
		// back to the waiting script, and the upgrade button points to the system.
		var waiting = Scenes.Child(go, "TicketWaiting", false).AddComponent<DepartureTicketWaitingScript>();
		waiting.DepartureSystem = system;
		waiting.DestinationName = CityScenes.Text(waiting.gameObject, "Destination");
		waiting.TicketTopSprite = Sprite(waiting.gameObject, "TicketTop");
		waiting.flightTicketSprite = waiting.trainTicketSprite = waiting.boatTicketSprite = waiting.busTicketSprite = new Sprite();
		waiting.Countdown = Scenes.Child(waiting.gameObject, "Countdown").AddComponent<DepartureTicketCountdownScript>();
		waiting.Countdown.WaitingScript = waiting;
		waiting.Countdown.CountDownText = CityScenes.Text(waiting.Countdown.gameObject, "Text");
		waiting.Upgrade = JobScenes.Button<DepartureTicketUpgradeScript>(waiting.gameObject, "UpgradeButton", new Vector3(1.5f, 0, -1));
		waiting.Upgrade.DepartureSystem = system;
		system.TicketWaiting = waiting.gameObject;
		return go;
	}

	// Root "DeparturePurchasePrioPopup": the priority offer (hidden until the price is loaded) and its buy button.
	public static void PurchasePrioPopup()
	{
		var root = Scenes.Popup("DeparturePurchasePrioPopup");
		var prio = root.AddComponent<DeparturePurchasePrioScript>();
		// The description, price and buy button are all children of the inactive Content, so they
		// appear only when Content is shown.
		prio.Content = Scenes.Child(root, "Content", false);
		prio.DescriptionText = CityScenes.Text(prio.Content, "Description", "Leave for [0], [1] now for [2] tickets");
		prio.TicketsPriceText = CityScenes.Text(prio.Content, "Price");
		JobScenes.Button<DeparturePurchasePrioButtonScript>(prio.Content, "BuyButton", new Vector3(0, -2, -1)).PurchasePrio = prio;
		root.SetActive(true);
	}

	// Root "DepartureReadyPopup": the ready ticket (hidden until loaded) with its transport picture and TravelNowButton.
	public static void ReadyPopup()
	{
		var root = Scenes.Popup("DepartureReadyPopup");
		var ready = root.AddComponent<DepartureReadyPopupScript>();
		ready.Content = Scenes.Child(root, "Content", false);
		// The description keeps its bracketed slots [0] and [1] exactly as written here.
		ready.DescriptionText = CityScenes.Text(ready.Content, "Description", "Travel to [0], [1]?");
		ready.TravelTypeImage = Sprite(ready.Content, "TravelType");
		ready.flightSprite = new Sprite();
		ready.trainSprite = new Sprite();
		ready.boatSprite = new Sprite();
		ready.busSprite = new Sprite();
		JobScenes.Button<TravelNowButton>(ready.Content, "TravelNowButton", new Vector3(0, -2, -1)).DepartureReadyPopup = ready;
		root.SetActive(true);
	}

	// Root "UnlockCityPopup": the city name, its unlock price and the unlock button.
	public static void UnlockPopup()
	{
		var root = Scenes.Popup("UnlockCityPopup");
		var unlock = root.AddComponent<UnlockCityPopup>();
		unlock.NameText = CityScenes.Text(root, "Name");
		unlock.PriceText = CityScenes.Text(root, "Price");
		// MethodButton is given the unlock button, the root, and the method name "Unlock".
		MethodButton.Add(CityScenes.Button(root, "UnlockButton", new Vector3(0, -2, -1)), root, "Unlock");
		root.SetActive(true);
	}

	// "ArrivalCity" (the name the older travel chain finds) with ArrivingToCity: the four incoming vehicles, whose arrival
	// clip ends in TransportationDone after 3 s, the background and the fade cover; the camera rig beside it.
	public static void Arriving(string scene)
	{
		// The camera rig is created before the root, as in the globe scene.
		Scenes.Cameras();
		var root = Scenes.Root("ArrivalCity");
		var arriving = root.AddComponent<ArrivingToCity>();
		// "TouristCenter" is the scene name that TouristCenterScenes.Register hands to EngineLoop.
		arriving.touristCenterSceneName = "TouristCenter";
		arriving.ZoomPosition = new Vector3(0, 1, 0);
		arriving.BackgroundObjects = Sprite(root, "BackgroundObjects").gameObject;
		arriving.ArrivingVehiclesParent = Scenes.Child(root, "ArrivingVehicles");
		// Each vehicle is an inactive sprite with AlphaScript and a link back to the arrival
		// controller. Its timed event is added by AnimationEventHost.
		GameObject vehicle(string name)
		{
			var go = Sprite(arriving.ArrivingVehiclesParent, name, false).gameObject;
			go.AddComponent<AlphaScript>();
			go.AddComponent<ArrivingVehicle>().ArrivingController = arriving;
			AnimationEventHost.Add(go, 3f, "TransportationDone");
			return go;
		}
		arriving.incomingAirplane = vehicle("Airplane");
		arriving.incomingBoat = vehicle("Boat");
		arriving.incomingTrain = vehicle("Train");
		arriving.incomingBus = vehicle("Bus");
		arriving.fadeInCover = Sprite(root, "FadeInCover", false).gameObject;
		// z = -9 places the fade cover in front of every other child of this root.
		arriving.fadeInCover.transform.localPosition = new Vector3(0, 0, -9);
		arriving.fadeInCover.AddComponent<AlphaScript>();
		root.SetActive(true);
	}

	// Root "GlobeScene": GlobeScript on the globe centre; "Earth" (zoomed) > "RotatorY" (spins, with a rigidbody) >
	// "RotatorX" (tilts) holding the city locations, the paths, the vehicles and the ground networks; the pin and popup
	// templates, the traveler, the player UI (back, city list, show location/trip) and the monitor UI.
	public static void Globe()
	{
		var rig = Scenes.Cameras();
		// The camera at z = -30 looks along +z toward the globe centre at the origin.
		rig.PerspectiveCamera.transform.position = new Vector3(0, 0, -30);
		var root = Scenes.Root("GlobeScene");
		var globe = root.AddComponent<GlobeScript>();
		// 5 matches the radius the ground-network nodes are scaled to in Network.
		globe.GlobeSize = 5;
		var earth = Scenes.Child(root, "Earth");
		var zoomer = globe.Zoomer = earth.AddComponent<GlobeZoomer>();
		zoomer.PinchObject = earth;
		var rotatorY = Scenes.Child(earth, "RotatorY").AddComponent<GlobeRotator>();
		// RotatorY carries a Rigidbody of its own. SpinnerRigidbody is a different one, on a
		// separate "Spinner" child of the root.
		rotatorY.gameObject.AddComponent<Rigidbody>();
		rotatorY.SpinnerRigidbody = Scenes.Child(root, "Spinner").AddComponent<Rigidbody>();
		var rotatorX = Scenes.Child(rotatorY.gameObject, "RotatorX").AddComponent<GlobeRotator>();
		// Only RotatorX tilts, and UsesMaxValues is set so the tilt is held between -60 and 60.
		rotatorX.RotateX = rotatorX.UsesMaxValues = true;
		rotatorX.MinRotation = -60;
		rotatorX.MaxRotation = 60;
		var surface = rotatorX.gameObject;

		globe.GlobeLocations = new GlobeLocationScript[Cities.Length];
		for (int i = 0; i < Cities.Length; i++)
		{
			// Each location's local position is the raw direction vector from Cities, not
			// normalised. Rome sits at (0.05, 0.2, -1), while network nodes are scaled to length
			// 5.
			var location = Scenes.Child(surface, Cities[i].scene, Cities[i].direction).AddComponent<GlobeLocationScript>();
			location.LocationId = Cities[i].id;
			location.Globe = globe;
			globe.GlobeLocations[i] = location;
		}

		globe.GlobeUI = Scenes.Child(root, "GlobeUI");
		globe.GlobeUI.transform.localPosition = new Vector3(0, 0, -4);
		var ui = globe.GlobeUI;
		globe.BackButton = JobScenes.Button<GlobeBackButtonScript>(ui, "BackButton", new Vector3(-2.2f, 4.5f, 0)).gameObject;
		// The popup and the city list must exist before the rotator loop and Pinpoint, which read
		// globe.Popup and globe.CityList.
		globe.Popup = LocationPopup(ui);
		globe.CityList = CityList(ui, globe);
		JobScenes.Button<GlobeCityListButtonScript>(ui, "CityListButton", new Vector3(2.2f, 4.5f, 0)).GlobeCityList = globe.CityList;
		JobScenes.Button<GlobeShowLocationButton>(ui, "ShowLocationButton", new Vector3(2.2f, -4.5f, 0)).Globe = globe;
		// The monitor UI starts inactive. Its three player-count texts and the AudioSource live on
		// it.
		globe.GlobeMonitorUI = Scenes.Child(root, "GlobeMonitorUI", false);
		globe.PlayersNowText = CityScenes.Text(globe.GlobeMonitorUI, "PlayersNow");
		globe.PlayersTodayText = CityScenes.Text(globe.GlobeMonitorUI, "PlayersToday");
		globe.PlayersActiveTodayText = CityScenes.Text(globe.GlobeMonitorUI, "PlayersActiveToday");
		globe.NewPurchase = globe.GlobeMonitorUI.AddComponent<AudioSource>();

		// Both rotators get the same globe, zoomer and city list.
		foreach (var rotator in new[] { rotatorX, rotatorY })
		{
			rotator.Globe = globe;
			rotator.Zoomer = zoomer;
			rotator.GlobeCityList = globe.CityList;
		}
		// Pinpoint reads globe.Zoomer and globe.Popup, so it must follow their assignment.
		globe.PositionTemplate = Pinpoint(root, globe, rotatorX, rotatorY);

		var traveler = globe.Traveler = Scenes.Child(root, "Traveler", false).AddComponent<GlobeTraveler>();
		traveler.Globe = globe;
		traveler.BackButton = globe.BackButton;
		traveler.GlobeRotatorX = rotatorX;
		traveler.GlobeRotatorY = rotatorY;
		traveler.GlobeZoomer = zoomer;
		traveler.Music = traveler.gameObject.AddComponent<AudioSource>();
		// The globe and the traveler share one Paths container on the rotating surface. The path
		// template is likewise shared, but sits on the root.
		globe.PathsContainer = traveler.PathsContainer = Scenes.Child(surface, "Paths");
		globe.PathTemplate = traveler.PathTemplate = Scenes.Child(root, "PathTemplate", false);
		traveler.TripPathsContainer = Scenes.Child(surface, "TripPaths");
		traveler.TripPathsContainer.AddComponent<AlphaScript>();
		// GetComponent finds the AlphaScript added just above. The show-trip button therefore
		// fades the whole trip-paths container.
		JobScenes.Button<GlobeShowTripButton>(ui, "ShowTripButton", new Vector3(-2.2f, -4.5f, 0)).TripObject = traveler.TripPathsContainer.GetComponent<AlphaScript>();
		// All four default trip-path templates are one object, and all four mark templates are a
		// second object.
		traveler.TripPathDefaultFlightTemplate = traveler.TripPathDefaultTrainTemplate = traveler.TripPathDefaultBoatTemplate = traveler.TripPathDefaultBusTemplate = Sprite(root, "TripPathTemplate", false).gameObject;
		traveler.TripPathFlightTemplate = traveler.TripPathTrainTemplate = traveler.TripPathBoatTemplate = traveler.TripPathBusTemplate = Sprite(root, "TripPathMarkTemplate", false).gameObject;
		traveler.PlaneObject = Vehicle(surface, "Plane", globe);
		traveler.TrainObject = Vehicle(surface, "Train", globe);
		traveler.BoatObject = Vehicle(surface, "Boat", globe);
		traveler.BusObject = Vehicle(surface, "Bus", globe);
		// Vehicles and networks sit on RotatorX, so they turn and tilt with the globe.
		traveler.Network = Network(surface);
		root.SetActive(true);
	}

	// The pin template: faces LookAtMe (the camera), a 3D collider for the globe's taps, the lock and button (both animated),
	// the three button looks, the stars, the friends and the shadow that opens the location popup.
	static GameObject Pinpoint(GameObject root, GlobeScript globe, GlobeRotator rotatorX, GlobeRotator rotatorY)
	{
		// The template is inactive and sits under the root, not on the rotating surface.
		var go = Scenes.Child(root, "PositionTemplate", false);
		go.AddComponent<SphereCollider>().radius = 0.2f;
		var pin = go.AddComponent<GlobeLocationPinpointScript>();
		pin.Zoom = globe.Zoomer;
		pin.GlobeRotatorX = rotatorX;
		pin.GlobeRotatorY = rotatorY;
		pin.Popup = globe.Popup;
		// LookAtMe sits at z = -30, the same spot as the perspective camera.
		pin.LookAtMe = Scenes.Child(root, "LookAtMe", new Vector3(0, 0, -30));
		pin.GlobeFront = Scenes.Child(root, "GlobeFront", new Vector3(0, 0, -5));
		pin.StarsAnimator = Scenes.Child(go, "Stars").AddComponent<Animator>();
		pin.FriendContainer = Scenes.Child(go, "Friend", false);
		pin.FriendImage = CityScenes.Image(pin.FriendContainer);
		var friend = Scenes.Child(go, "FriendTemplate", false).AddComponent<GlobeLocationFriendScript>();
		friend.Image = CityScenes.Image(friend.gameObject);
		pin.FriendTemplate = friend.gameObject;
		pin.ShadowOverlay = Scenes.Child(go, "Shadow");
		// A zero scale leaves the shadow invisible even though its object is active.
		pin.ShadowOverlay.transform.localScale = Vector3.zero;
		pin.Lock = Scenes.Child(go, "Lock");
		pin.Lock.AddComponent<Animator>();
		pin.Button = Scenes.Child(go, "Button");
		pin.Button.AddComponent<Animator>();
		// The button looks and all eight star renderers are created as children of pin.Button.
		MeshRenderer mesh(string name) => Scenes.Child(pin.Button, name).AddComponent<MeshRenderer>();
		pin.ButtonActive = mesh("Active");
		pin.ButtonVisited = mesh("Visited");
		pin.ButtonInactive = mesh("Inactive");
		pin.SwooshSound = go.AddComponent<AudioSource>();
		pin.StarCompleted = Scenes.Child(go, "StarCompleted", false);
		pin.Star1Earned = mesh("Star1Earned");
		pin.Star1NotEarned = mesh("Star1NotEarned");
		pin.Star2Earned = mesh("Star2Earned");
		pin.Star2NotEarned = mesh("Star2NotEarned");
		pin.Star3Earned = mesh("Star3Earned");
		pin.Star3NotEarned = mesh("Star3NotEarned");
		pin.Star4Earned = mesh("Star4Earned");
		pin.Star4NotEarned = mesh("Star4NotEarned");
		// Passing true includes inactive children, so every MeshRenderer on the template starts
		// out not drawn.
		foreach (var renderer in go.GetComponentsInChildren<MeshRenderer>(true))
			renderer.enabled = false;
		return go;
	}

	// The location popup (closed by a tap on it): name, stars needed, coming-soon note and the unlock button.
	static GlobeLocationPopupScript LocationPopup(GameObject ui)
	{
		// Starts inactive under the UI. The 5 by 3 collider takes the tap on the popup itself.
		var go = Scenes.Child(ui, "LocationPopup", new Vector3(0, -2, -1), false);
		go.AddComponent<BoxCollider2D>().size = new Vector2(5, 3);
		var popup = go.AddComponent<GlobeLocationPopupScript>();
		popup.NameText = CityScenes.Text(go, "Name");
		popup.StarsDescriptionText = CityScenes.Text(go, "StarsDescription");
		popup.StarsText = CityScenes.Text(go, "Stars");
		popup.ComingSoonContainer = Scenes.Child(go, "ComingSoon", false);
		// The coming-soon text is created but not stored in any field.
		CityScenes.Text(popup.ComingSoonContainer, "Text");
		// The unlock button starts hidden. The Animator it drives sits on the popup object, not on
		// the button.
		var unlock = JobScenes.Button<GlobeLocationUnlockButton>(go, "UnlockButton", new Vector3(0, -1, -1), false);
		unlock.Popup = popup;
		unlock.PopupAnimation = go.AddComponent<Animator>();
		popup.UnlockButton = unlock.gameObject;
		return popup;
	}

	// The city list sliding in from the right: a row template with icon, name, stars and progress, in a scrolling container.
	static GlobeCityListScript CityList(GameObject ui, GlobeScript globe)
	{
		// x = 6 starts the list off to the right of the view.
		var list = Scenes.Child(ui, "CityList", new Vector3(6, 0, -1)).AddComponent<GlobeCityListScript>();
		list.Measurerer = list.gameObject.AddComponent<SpriteRenderer>();
		// With Sprite.Create's default of 100 pixels per unit, the 400 by 1000 texture gives a 4
		// by 10 unit sprite.
		list.Measurerer.sprite = UnityEngine.Sprite.Create(new Texture2D(400, 1000), new Rect(0, 0, 400, 1000), new Vector2(0.5f, 0.5f));
		list.ButtonIcon = Sprite(list.gameObject, "ButtonIcon");
		list.ButtonIconShowSprite = new Sprite();
		list.ButtonIconHideSprite = new Sprite();
		list.diffY = 1.2f;
		list.CitiesContainer = Scenes.Child(list.gameObject, "Cities");
		// ListScrollScript is added but switched off.
		list.CitiesContainer.AddComponent<ListScrollScript>().enabled = false;
		var row = Scenes.Child(list.CitiesContainer, "CityTemplate", new Vector3(0, 3, -0.5f), false);
		row.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
		var item = row.AddComponent<GlobeCityListItem>();
		item.Globe = globe;
		item.GlobeCityList = list;
		item.Background = row.AddComponent<SpriteRenderer>();
		// At 100 pixels per unit, the 400 by 100 texture gives a 4 by 1 unit background, the same
		// size as the row's collider.
		item.Background.sprite = UnityEngine.Sprite.Create(new Texture2D(400, 100), new Rect(0, 0, 400, 100), new Vector2(0.5f, 0.5f));
		item.AltBackground = new Sprite();
		item.CityIcon = Sprite(row, "Icon");
		item.CurrentIcon = new Sprite();
		item.VisitedIcon = new Sprite();
		item.NotVisitedIcon = new Sprite();
		item.CompletedIcon = new Sprite();
		item.LockedIcon = new Sprite();
		item.Name = CityScenes.Text(row, "Name");
		item.Star1Container = Scenes.Child(row, "Star1", false);
		item.Star2Container = Scenes.Child(row, "Star2", false);
		item.Star3Container = Scenes.Child(row, "Star3", false);
		item.Star4Container = Scenes.Child(row, "Star4", false);
		item.Progress25Container = Scenes.Child(row, "Progress25", false);
		item.Progress50Container = Scenes.Child(row, "Progress50", false);
		item.Progress75Container = Scenes.Child(row, "Progress75", false);
		item.Progress100Container = Scenes.Child(row, "Progress100", false);
		list.CityTemplate = row;
		return list;
	}

	/// <summary>
	/// Each vehicle starts inactive on the rotating surface, with a MeshRenderer, a Rigidbody and a
	/// GlobeVehicleLookAt that scales it between MinScale 0.3 and MoveScale 1.
	/// </summary>
	static GameObject Vehicle(GameObject surface, string name, GlobeScript globe)
	{
		var go = Scenes.Child(surface, name, false);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<Rigidbody>();
		var look = go.AddComponent<GlobeVehicleLookAt>();
		look.Globe = globe;
		look.MinScale = new Vector3(0.3f, 0.3f, 0.3f);
		look.MoveScale = Vector3.one;
		return go;
	}

	// The ground networks, each with one node per city and a junction: Rome - Junction - Paris - London, and Rome - Berlin.
	static TransportationNetwork Network(GameObject surface)
	{
		var network = Scenes.Child(surface, "Network").AddComponent<TransportationNetwork>();
		GameObject nodes(string name)
		{
			var group = Scenes.Child(network.gameObject, name, false);
			// Builds one point per city plus a final junction point at index Cities.Length. That
			// is index 4 with the four current cities.
			var points = new TransportationPoint[Cities.Length + 1];
			for (int i = 0; i <= Cities.Length; i++)
			{
				// Every point's direction is normalised and then multiplied by 5, so all nodes lie
				// 5 units from the centre. The junction has a fixed direction and cityId 0.
				Vector3 direction = i < Cities.Length ? Cities[i].direction : new Vector3(0.1f, 0.3f, -1);
				points[i] = Scenes.Child(group, i < Cities.Length ? Cities[i].scene : "Junction", direction.normalized * 5).AddComponent<TransportationPoint>();
				points[i].cityId = i < Cities.Length ? (int)Cities[i].id : 0;
			}
			// The links use fixed indices: 0 Rome, 1 Paris, 2 London, 3 Berlin, 4 Junction. Each
			// link is listed on both ends, for example Rome lists Junction and Berlin, and Berlin
			// lists only Rome. They match only while Cities holds these four entries in this
			// order.
			points[0].nodes = new[] { points[4].gameObject, points[3].gameObject };
			points[4].nodes = new[] { points[0].gameObject, points[1].gameObject };
			points[1].nodes = new[] { points[4].gameObject, points[2].gameObject };
			points[2].nodes = new[] { points[1].gameObject };
			points[3].nodes = new[] { points[0].gameObject };
			return group;
		}
		// Each call builds its own separate node group, so the train, bus and boat networks are
		// distinct objects with the same layout. There is no flight network.
		network.trainNodes = nodes("TrainNodes");
		network.busNodes = nodes("BusNodes");
		network.boatNodes = nodes("BoatNodes");
		return network;
	}
}
