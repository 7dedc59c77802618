using System.Linq;
using System.Threading;
using GameServer;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Travel: the travel centre, buying a ticket, the departure ticket in the city, priority, the globe, the trip and arrival,
// and unlocking a city.
public class TravelTests : CityTest
{
	public TravelTests()
	{
		TravelCenter.Instance = null;
		TravelCenterBillboardButtonScript.IsAnimating = false;
		DeparturePurchasePrioScript.OpenFromCityView = false;
		GlobeScript.MONITOR = false;
		GlobeLocationPopupScript.IsShowing = false;
		GlobeLocationPopupScript.Instance = null;
		Player.currentCityId = 6;
		Player.currentCitySceneName = "Rome";
		PlayerPrefs.SetInt("Parisfirstmove", 1);
	}

	protected override bool ready()
	{
		return CurrencyManager.Coins > 0;
	}

	ServerRequest request(string endpoint)
	{
		return Server.Requests.LastOrDefault(r => r.Endpoint == endpoint + ".php");
	}

	static T find<T>(string path) where T : Component
	{
		var go = GameObject.Find(path);
		return go == null ? null : go.GetComponent<T>();
	}

	static void click(string path)
	{
		GameObject.Find(path).SendMessage("Clicked");
		EngineLoop.Run(0.1f);
	}

	static bool loaded(string scene)
	{
		return SceneManager.GetSceneByName(scene).isLoaded;
	}

	// Rome, then the travel centre pin (tapped) until the last billboard has its tickets.
	TravelCenter openTravelCenter()
	{
		load();
		Input.Tap(screenPoint(pin(PinPointTypes.TRAVEL_CENTER).transform.position));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TravelCenter/Billboards/BoatBillboard/Ticket 1") != null, 10));
		EngineLoop.Run(1.5f);
		return TravelCenter.Instance;
	}

	static TravelCenterItemScript row(string billboard, int number)
	{
		return find<TravelCenterItemScript>("TravelCenter/Billboards/" + billboard + "Billboard/Ticket " + number);
	}

	[Fact]
	public void TravelCentreShowsEachTransportsTicketsWithPricesAndDiscounts()
	{
		var center = openTravelCenter();
		Assert.Equal("6", request("get_travel_info_for_city").Fields["c"]);
		Assert.Equal("500", center.Coins.text);
		var paris = row("Flight", 1);
		Assert.Equal("Paris", paris.DestinationName.text);
		Assert.Equal("CDG", paris.DestinationAirportName.text);
		Assert.Equal("100", paris.Cost.text);
		Assert.Equal("01:00:00", paris.DepartureTime.text);
		var london = row("Flight", 2);
		Assert.Equal("15", london.Cost.text);
		Assert.Equal("Boarding", london.DepartureTime.text);
		Assert.True(london.TicketSymbol.activeSelf && london.UnlockIcon.activeSelf && !london.CoinsSymbol.activeSelf);
		Assert.Equal("72", row("Train", 1).Cost.text);
		Assert.True(center.HasTrainCard && !center.HasFlightCard);
		Assert.Equal(10, center.TrainDiscount);
		Assert.Equal(-100f, center.busTab.transform.localPosition.z);
		Assert.False(center.busTab.BillboardButton.GetComponentInChildren<CircleCollider2D>().enabled);
		Assert.Equal(1.3f, center.flightTab.BillboardButton.transform.localScale.x, 3);

		click("TravelCenter/BoatButton/Button");
		EngineLoop.Run(1.5f);
		Assert.Equal(1.3f, center.boatTab.BillboardButton.transform.localScale.x, 3);
		Assert.Equal(1f, center.flightTab.BillboardButton.transform.localScale.x, 3);
		Assert.Equal(-24f, center.Billboards.transform.localPosition.x, 1);
	}

	[Fact]
	public void OlderTravelCentreFillsATabPerTransport()
	{
		load();
		PopupsManager.Instance.ShowPopup("TravelCenterPopUp");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TravelCenterPopUp/Content") != null, 5));
		var flight = GameObject.Find("TravelCenterPopUp/Content/flightTab/Tickets");
		Assert.Equal(2, flight.transform.childCount);
		var card = flight.transform.GetChild(0).GetComponent<TravelCenterPopUpTicket>();
		Assert.Equal("Paris, France", card.DestinationText.text);
		Assert.Equal("120", card.CoinsText.text);
		Assert.Equal("+20%", card.EnergyText.text);
		Assert.False(GameObject.Find("TravelCenterPopUp/Content/busTab").GetComponent<Collider2D>().enabled);
		Assert.Equal("20", find<TextMeshPro>("TravelCenterPopUp/Tickets").text);
	}

	[Fact]
	public void BuyingATicketPostsThePurchaseAndOffersPriority()
	{
		var center = openTravelCenter();
		click("TravelCenter/Billboards/FlightBillboard/Ticket 1/BuyButton");
		var confirmation = center.ConfirmationPopupScript;
		EngineLoop.Run(1.2f);
		Assert.Equal(0f, confirmation.transform.localPosition.y, 2);
		Assert.Equal("Paris, France", confirmation.TicketDestinationName.text);
		Assert.Equal("20", confirmation.PopupTicketDiscount.text);
		Assert.Equal(2, confirmation.ItemButton.ItemId);

		click("TravelCenter/ConfirmationPopup/YesButton");
		Assert.True(EngineLoop.RunUntil(() => opened("DeparturePurchasePrioPopup") && asked("get_travel_tickets.php") > 0, 10));
		var purchase = request("purchase_travel_ticket").Fields;
		Assert.Equal(new[] { "6", "7", "1", "100", "3600" }, new[] { purchase["c"], purchase["d"], purchase["t"], purchase["p"], purchase["dtl"] });
		Assert.Equal(1, PlayerPrefs.GetInt("BOUGHT_TICKET"));
		Assert.True(EngineLoop.RunUntil(() => row("Flight", 1).PurchasePrioButton.activeSelf, 5));
		Assert.Equal(900, row("Flight", 1).TravelWay.TicketId);
		Assert.Equal("Canceled", row("Train", 1).DepartureTime.text);
		Assert.False(row("Train", 1).PurchaseButton.activeSelf);
	}

	[Fact]
	public void DiscountCardBoughtFirstLowersTheTicketPrice()
	{
		var center = openTravelCenter();
		click("TravelCenter/Billboards/FlightBillboard/Ticket 1/BuyButton");
		EngineLoop.Run(1.2f);
		click("TravelCenter/ConfirmationPopup/BuyCard/BuyCardButton");
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup") && GameObject.Find("BuyItemPopup/BuyButton") != null, 5));
		Assert.Equal(2, find<BuyItemPopup>("BuyItemPopup").ItemId);

		Server.Answer("get_travel_info_for_city", changed("get_travel_info_for_city", "\"discounted_price\":\"100\"", "\"discounted_price\":\"90\""));
		click("BuyItemPopup/BuyButton");
		Assert.True(EngineLoop.RunUntil(() => center.ConfirmationPopupScript.TicketCost.text == "90", 5));
		Assert.Equal("2", request("buy_item").Fields["i"]);
		Assert.True(center.ConfirmationPopupScript.HasCardObject.activeSelf);
		EngineLoop.Run(1.1f);
		Assert.Equal(0f, center.ConfirmationPopupScript.transform.localPosition.y, 2);
	}

	// The city renders the ticket from get_city_data: counting down, then ready once its departure time has passed.
	[Fact]
	public void ActiveTicketCountsDownInTheCityThenTurnsReady()
	{
		Server.Answer("get_city_data", changed("get_city_data", "\"tickets\":null", "\"tickets\":" + ticket("1")));
		Server.Answer("get_travel_tickets", changed("get_travel_tickets", "\"3600\"", "\"0\""));
		load();
		var system = DepartureSystemScript.Instance;
		Assert.Equal("SceneContainer", system.transform.parent.name);
		Assert.True(system.TicketWaiting.activeSelf && !system.TicketReady.activeSelf);
		Assert.Equal("Paris, France", system.TicketWaiting.GetComponent<DepartureTicketWaitingScript>().DestinationName.text);
		Assert.Matches("00 00 0[01]", system.TicketWaiting.GetComponent<DepartureTicketWaitingScript>().Countdown.CountDownText.text);

		Thread.Sleep(1100);
		Assert.True(EngineLoop.RunUntil(() => system.TicketReady.activeSelf, 5));
		Assert.Equal("6", request("get_travel_tickets").Fields["c"]);
		Assert.False(system.TicketWaiting.activeSelf);
	}

	const string bundle = "{\"success\":true,\"code\":0,\"data\":{\"asset_bundle_name\":\"scenes\",\"asset_bundle_server\":\"https://cdn.example/\"}}";

	static string ticket(string timeLeft)
	{
		return "{\"id\":\"900\",\"to_location_id\":\"7\",\"travel_type_id\":\"1\",\"departure_time_left\":\"" + timeLeft + "\",\"purchased_prio\":\"0\",\"city_name\":\"Paris\",\"country_name\":\"France\"}";
	}

	[Fact]
	public void PriorityIsOfferedAtItsPriceAndNotEnoughTicketsIsShown()
	{
		EngineLoop.RegisterScene("NotEnoughTicketsPopup", () => CityScenes.PlainPopup("NotEnoughTicketsPopup"));
		Server.Answer("get_city_data", changed("get_city_data", "\"tickets\":null", "\"tickets\":" + ticket("3600")));
		load();
		click("DepartureSystem(Clone)/TicketWaiting/UpgradeButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("DeparturePurchasePrioPopup/Content") != null, 5));
		var prio = find<DeparturePurchasePrioScript>("DeparturePurchasePrioPopup");
		Assert.Equal("900", request("get_ticket_prio_price").Fields["t"]);
		Assert.Equal(0.7f, prio.transform.localScale.x, 3);
		Assert.Equal("Leave for Paris, France now for 5 tickets", prio.DescriptionText.text);

		Server.Answer("purchase_prio_ticket", "{\"success\":true,\"code\":1}");
		CurrencyManager.Tickets = 2;
		EngineLoop.Run(0.5f);
		click("DeparturePurchasePrioPopup/Content/BuyButton");
		Assert.True(EngineLoop.RunUntil(() => opened("NotEnoughTicketsPopup"), 5));
		Assert.Equal("3", ParameterPassing.GetParameterBundle()["amount"]);
		Assert.Equal("5", request("purchase_prio_ticket").Fields["p"]);

		Server.Answer("purchase_prio_ticket", "{\"success\":true,\"code\":0}");
		prio.PurchasePrio();
		Assert.True(EngineLoop.RunUntil(() => GlobeScript.Travelling, 5));
		Assert.Equal("7", ParameterPassing.GetParameterBundle()["to_location_id"]);
		Assert.True(EngineLoop.RunUntil(() => loaded("GlobeScene"), 15));
	}

	[Fact]
	public void ReadyTicketDepartsThroughTheReadyPopupToTheGlobe()
	{
		Server.Answer("get_city_data", changed("get_city_data", "\"tickets\":null", "\"tickets\":" + ticket("0")));
		Server.Answer("get_ticket", changed("get_ticket", "\"local_city_name\":\"\"", "\"local_city_name\":\"Parigi\""));
		load();
		click("DepartureSystem(Clone)/TicketReady/TravelNowButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("DepartureReadyPopup/Content") != null, 5));
		Assert.Equal("900", request("get_ticket").Fields["t"]);
		Assert.Equal("Travel to Parigi, France?", find<DepartureReadyPopupScript>("DepartureReadyPopup").DescriptionText.text);

		click("DepartureReadyPopup/Content/TravelNowButton");
		var trip = ParameterPassing.GetParameterBundle();
		Assert.Equal(new[] { "900", "6", "7", "1" }, new[] { trip["user_ticket_id"], trip["from_location_id"], trip["to_location_id"], trip["transportation_type"] });
		Assert.True(EngineLoop.RunUntil(() => loaded("GlobeScene"), 15));
	}

	void loadGlobe()
	{
		load();
		click("Rome/CityMenu/GlobeButton");
		Assert.True(EngineLoop.RunUntil(() => find<GlobeScript>("GlobeScene") != null && find<GlobeScript>("GlobeScene").Loaded, 15));
		EngineLoop.Run(1);
	}

	static GlobeLocationPinpointScript globePin(string city)
	{
		return find<GlobeLocationScript>(city).Pinpoint;
	}

	[Fact]
	public void GlobeShowsTheCitiesTheTripAndATappedCitysPopupThenGoesBack()
	{
		CurrencyManager.Stars = 3;
		loadGlobe();
		Assert.True(asked("get_globe.php") > 0 && asked("get_user_trip.php") > 0);
		Assert.True(globePin("Rome").ButtonActive.enabled && globePin("Paris").ButtonInactive.enabled);
		Assert.True(globePin("Rome").Star2Earned.enabled && globePin("Rome").Star3NotEarned.enabled);
		Assert.False(globePin("Paris").Lock.activeSelf);
		Assert.True(globePin("London").Lock.activeSelf);
		Assert.True(find<Transform>("TripPaths").childCount > 0);
		var rows = find<Transform>("CityList/Cities").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<GlobeCityListItem>().Name.text);
		Assert.Equal(new[] { "Rome", "Paris", "Berlin", "London" }, rows);

		EngineLoop.Run(2);
		var perspective = GameObject.Find("Cameras").GetComponent<CameraHandler>().PerspectiveCamera.GetComponent<Camera>();
		Input.Tap(perspective.WorldToScreenPoint(globePin("London").transform.position));
		var popup = find<GlobeScript>("GlobeScene").Popup;
		Assert.True(EngineLoop.RunUntil(() => popup.gameObject.activeSelf, 5));
		Assert.Equal("London", popup.NameText.text);
		Assert.Equal("3/10", popup.StarsText.text);
		Assert.True(popup.UnlockButton.activeSelf);
		Assert.Equal(8, Passport.ForceCityId);
		popup.SendMessage("Clicked");
		EngineLoop.Run(1);
		Assert.False(popup.gameObject.activeSelf);

		var spin = find<GlobeRotator>("RotatorY").transform;
		var center = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.SetMouse(center, true);
		EngineLoop.Step();
		Input.SetMouse(center + new Vector3(-200, 0, 0), true);
		EngineLoop.Step();
		Input.SetMouse(center + new Vector3(-200, 0, 0), false);
		EngineLoop.Step();
		Assert.NotEqual(0f, spin.localEulerAngles.y);

		click("GlobeUI/CityListButton");
		EngineLoop.Run(0.5f);
		Assert.True(find<GlobeCityListScript>("CityList").Shown);
		click("GlobeUI/ShowTripButton");
		EngineLoop.Run(0.6f);
		Assert.Equal(1f, find<AlphaScript>("TripPaths").alpha);

		click("GlobeUI/BackButton");
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Rome", 15));
	}

	[Fact]
	public void GlobeMonitorShowsTheLiveCounts()
	{
		GlobeScript.MONITOR = true;
		SceneManager.LoadScene("GlobeScene");
		Assert.True(EngineLoop.RunUntil(() => find<GlobeScript>("GlobeScene") != null && find<GlobeScript>("GlobeScene").Loaded, 5));
		var globe = find<GlobeScript>("GlobeScene");
		Assert.True(globe.GlobeMonitorUI.activeSelf && !globe.GlobeUI.activeSelf);
		Assert.Equal("Just nu: 12", globe.PlayersNowText.text);
		Assert.Equal(77, globe.lastPurchaseId);
		Assert.Equal(5, globePin("Rome").Location.Location.CurrentUsers);
		Assert.False(asked("get_user_trip.php") > 0);
	}

	// GlobeScript.Travel: the globe draws the route and moves the vehicle, posts travel.php, and the arrival scene
	// plays the vehicle and brings in the new city's tourist centre.
	[Theory]
	[InlineData(1, "Airplane")]
	[InlineData(2, "Train")]
	public void TripFliesOrRidesToTheNewCityAndArrives(int type, string vehicle)
	{
		Server.Answer("get_asset_bundle", bundle);
		GlobeScript.Travel(900, 6, 7, type);
		Assert.True(EngineLoop.RunUntil(() => find<GlobeTraveler>("GlobeScene/Traveler") != null && find<GlobeTraveler>("GlobeScene/Traveler").gameObject.activeSelf, 15));
		var traveler = find<GlobeTraveler>("GlobeScene/Traveler");
		EngineLoop.Run(1.1f);
		Assert.Equal(7, traveler.ToLocationId);
		Assert.False(traveler.BackButton.activeSelf);
		Assert.False(find<GlobeScript>("GlobeScene").GlobeLocations.Single(l => l.LocationId == 8).gameObject.activeSelf);
		Assert.True(traveler.PathsContainer.transform.childCount > 0);

		Assert.True(EngineLoop.RunUntil(() => asked("travel.php") > 0, 70));
		var travel = request("travel").Fields;
		Assert.Equal(new[] { "900", "7", type + "" }, new[] { travel["ut"], travel["c"], travel["t"] });
		Assert.True(EngineLoop.RunUntil(() => loaded("ArrivingToParis"), 15));
		Assert.Equal(7, Player.currentCityId);
		Assert.Equal("Paris", Player.currentCitySceneName);
		Assert.Equal("1", ParameterPassing.GetResultBundle()["refresh_achievements"]);
		var arriving = find<ArrivingToCity>("ArrivalCity");
		Assert.True(GameObject.Find("ArrivalCity/ArrivingVehicles/" + vehicle).activeSelf);
		Assert.False(GlobeScript.Travelling);

		Assert.True(EngineLoop.RunUntil(() => loaded("TouristCenter"), 15));
		Assert.Equal("TouristCenter", request("get_asset_bundle").Fields["s"]);
		Assert.True(EngineLoop.RunUntil(() => arriving.CameraHandlerObject == null && arriving.BackgroundObjects == null, 5));
	}

	// The older chain: Transportation posts the trip and loads the arrival additively; TransportationTowards turns the
	// globe and loads it when its TriggerNewLevel fires.
	[Fact]
	public void OlderTravelChainReachesTheArrivalScene()
	{
		ParameterPassing.PutParameter("user_ticket_id", "900");
		ParameterPassing.PutParameter("from_location_id", "6");
		ParameterPassing.PutParameter("to_location_id", "7");
		ParameterPassing.PutParameter("transportation_type", "3");
		var old = new GameObject("Transportation");
		old.SetActive(false);
		old.AddComponent<Transportation>().fadeInCover = Scenes.Child(old, "FadeInCover", false);
		old.GetComponent<Transportation>().fadeInCover.AddComponent<SpriteRenderer>();
		old.SetActive(true);
		Assert.True(EngineLoop.RunUntil(() => loaded("ArrivingToParis") && old == null, 10));
		Assert.Equal("900", request("travel").Fields["ut"]);
		Assert.Equal(7, Player.currentCityId);
		Assert.True(GameObject.Find("ArrivalCity/ArrivingVehicles/Boat").activeSelf);

		var towards = new GameObject("TransportationTowards");
		towards.SetActive(false);
		var chain = towards.AddComponent<TransportationTowards>();
		chain.Globe = Scenes.Child(towards, "Globe");
		chain.BullsEye = Scenes.Child(towards, "BullsEye");
		chain.fadeInCover = Scenes.Child(towards, "FadeInCover", false);
		chain.fadeInCover.AddComponent<SpriteRenderer>();
		chain.target = new Vector3(0, 90, 0);
		Scenes.Cameras().transform.SetParent(towards.transform);
		var trigger = Scenes.Child(towards, "Trigger").AddComponent<TriggerNewLevel>();
		towards.SetActive(true);
		EngineLoop.Run(11);
		Assert.True(chain.BullsEye.activeSelf);
		Assert.InRange(chain.Globe.transform.eulerAngles.y, 85f, 90.1f);
		trigger.triggerNewLevelLoad();
		Assert.True(EngineLoop.RunUntil(() => towards == null, 10));
		Assert.False(request("travel").Fields.ContainsKey("ut"));
	}

	[Fact]
	public void UnlockCityPopupShowsTheCityAndPriceFromTravelCentreGlobeAndPassport()
	{
		openTravelCenter();
		click("TravelCenter/Billboards/FlightBillboard/Ticket 2/BuyButton");
		Assert.True(EngineLoop.RunUntil(() => opened("UnlockCityPopup"), 5));
		var unlock = find<UnlockCityPopup>("UnlockCityPopup");
		Assert.Equal(new[] { "London", "15" }, new[] { unlock.NameText.text, unlock.PriceText.text });
		Assert.Equal(8, unlock.LocationId);

		PopupsManager.Instance = null;
		loadGlobe();
		globePin("London").Clicked();
		var popup = find<GlobeScript>("GlobeScene").Popup;
		Assert.True(EngineLoop.RunUntil(() => popup.gameObject.activeSelf, 5));
		popup.UnlockButton.SendMessage("Clicked");
		Assert.True(EngineLoop.RunUntil(() => opened("UnlockCityPopup"), 5));
		Assert.Equal("15", find<UnlockCityPopup>("UnlockCityPopup").PriceText.text);

		PopupsManager.Instance = null;
		load();
		Server.Answer("get_asset_bundle", bundle);
		PopupsManager.Instance.ShowAssetBundlePopup("Passport");
		Assert.True(EngineLoop.RunUntil(() => opened("Passport") && Object.FindObjectOfType<Passport>().Pages.Count > 2, 10));
		EngineLoop.Run(1);
		var page = Object.FindObjectOfType<Passport>().Pages.OfType<PassportLocationPage>().Single(p => p.LocationId == 9);
		var passport = Object.FindObjectOfType<Passport>();
		passport.FlipToPage = passport.Pages.IndexOf(page);
		Assert.True(EngineLoop.RunUntil(() => page.gameObject.activeInHierarchy && passport.currentPage == passport.FlipToPage, 10));
		page.GetComponentInChildren<PassportLocationPageUnlockButton>().SendMessage("Clicked");
		Assert.True(EngineLoop.RunUntil(() => opened("UnlockCityPopup"), 5));
		Assert.Equal("Berlin", find<UnlockCityPopup>("UnlockCityPopup").NameText.text);
	}

	[Fact]
	public void WholeTripFromBuyingTheTicketToArrivingInParis()
	{
		Server.Answer("get_travel_tickets", changed("get_travel_tickets", "\"3600\"", "\"1\""));
		openTravelCenter();
		click("TravelCenter/Billboards/FlightBillboard/Ticket 1/BuyButton");
		EngineLoop.Run(1.2f);
		click("TravelCenter/ConfirmationPopup/YesButton");
		Assert.True(EngineLoop.RunUntil(() => row("Flight", 1).PurchasePrioButton.activeSelf, 10));
		Thread.Sleep(1100);
		Assert.True(EngineLoop.RunUntil(() => row("Flight", 1).TravelNowButton.activeSelf, 5));
		Assert.Equal("Go to gate", row("Flight", 1).DepartureTime.text);

		row("Flight", 1).TravelNowButton.SendMessage("Clicked");
		Assert.True(EngineLoop.RunUntil(() => loaded("GlobeScene"), 15));
		Assert.True(EngineLoop.RunUntil(() => loaded("ArrivingToParis"), 70));
		Assert.Equal("900", request("travel").Fields["ut"]);
		Assert.Equal(7, Player.currentCityId);
		Assert.Null(TravelTicketsManager.Instance.ActiveTravelWay);
	}
}
