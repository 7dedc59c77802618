/*
 * Drives the travel flow by taps against a scripted server, starting in Rome. Each test first
 * swaps in any server answers it needs with Server.Answer, then loads the city or taps, because
 * the scene reads those answers when it asks for them. Helpers find objects by hierarchy path, tap
 * them, close popups and open the travel centre. Checks then read the fields of the requests the
 * scene posted, through request(), alongside the texts and objects shown.
 */
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Travel: the travel centre, buying a ticket, the departure ticket in the city, priority, the globe, the trip and arrival
// through the tourist centre, and unlocking a city from the globe.
public class TravelTests : CityTest
{
	/// <summary>
	/// Static flags and instances outlive scene loads, so each one is reset here; the player starts
	/// in city 6, Rome.
	/// </summary>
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
		// Marks Paris's first visit as done, so arriving there in the whole-trip test counts as a
		// repeat visit (TripTests shows a first visit panning under this key).
		PlayerPrefs.SetInt("Parisfirstmove", 1);
	}

	/// <summary>
	/// Replaces the base readiness test: here the city counts as ready once coins are above zero.
	/// </summary>
	protected override bool ready()
	{
		return CurrencyManager.Coins > 0;
	}

	/// <summary>
	/// Returns the latest request to the endpoint, so a repeated call reports its newest fields; it
	/// is null before any call, so callers wait for the request or know it was sent.
	/// </summary>
	ServerRequest request(string endpoint)
	{
		return Server.Requests.LastOrDefault(r => r.Endpoint == endpoint + ".php");
	}

	static T find<T>(string path) where T : Component
	{
		// Returns null rather than throwing when nothing is at the path, so RunUntil conditions
		// can poll with it before an object appears.
		var go = GameObject.Find(path);
		return go == null ? null : go.GetComponent<T>();
	}

	static void tap(string path)
	{
		tap(GameObject.Find(path));
	}

	// A tap on the popups' dark background, beside the popup, closes the top popup.
	static void closePopup()
	{
		EngineLoop.Run(0.5f);
		// A fixed world point taken to lie on the dark background beside the popup; the waits
		// around it cover the popup's open and close animations.
		tap(new Vector3(-2.7f, -3.5f, 0));
		EngineLoop.Run(1);
	}

	static bool loaded(string scene)
	{
		// True for a scene loaded beside others, unlike the active scene's name.
		return SceneManager.GetSceneByName(scene).isLoaded;
	}

	// Rome, then the travel centre pin (tapped) until the last billboard has its tickets.
	TravelCenter openTravelCenter()
	{
		load();
		tap(pin(PinPointTypes.TRAVEL_CENTER).gameObject);
		// The boat billboard is the last one filled, so its first ticket showing means every
		// billboard has its tickets; the extra 2.5 s lets them settle.
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TravelCenter/Billboards/BoatBillboard/Ticket 1") != null, 10));
		EngineLoop.Run(2.5f);
		return TravelCenter.Instance;
	}

	static TravelCenterItemScript row(string billboard, int number)
	{
		// Rows are named "Ticket 1", "Ticket 2" and so on under "<transport>Billboard".
		return find<TravelCenterItemScript>("TravelCenter/Billboards/" + billboard + "Billboard/Ticket " + number);
	}

	[Fact]
	public void TravelCentreShowsEachTransportsTicketsWithPricesAndDiscounts()
	{
		var center = openTravelCenter();
		// The travel info is asked for city 6, the current city.
		Assert.Equal("6", request("get_travel_info_for_city").Fields["c"]);
		Assert.Equal("500", center.Coins.text);
		var paris = row("Flight", 1);
		Assert.Equal(("Paris", "CDG", "100", "01:00:00"), (paris.DestinationName.text, paris.DestinationAirportName.text, paris.Cost.text, paris.DepartureTime.text));
		var london = row("Flight", 2);
		Assert.Equal(("15", "Boarding"), (london.Cost.text, london.DepartureTime.text));
		// London's 15 is shown with the ticket symbol and the unlock icon, not the coin symbol.
		Assert.True(london.TicketSymbol.activeSelf && london.UnlockIcon.activeSelf && !london.CoinsSymbol.activeSelf);
		Assert.Equal("72", row("Train", 1).Cost.text);
		Assert.True(center.HasTrainCard && !center.HasFlightCard);
		// The bus billboard's button cannot be tapped, since its collider is disabled.
		Assert.False(center.busTab.BillboardButton.GetComponentInChildren<CircleCollider2D>().enabled);

		tap("TravelCenter/Buttons/BoatButton/Button");
		EngineLoop.Run(1.5f);
		// After the boat tab is chosen it grows to 1.3 while the flight tab returns to 1, and the
		// billboards slide to x = -24 (checked to 3 and 1 decimals).
		Assert.Equal(1.3f, center.boatTab.BillboardButton.transform.localScale.x, 3);
		Assert.Equal(1f, center.flightTab.BillboardButton.transform.localScale.x, 3);
		Assert.Equal(-24f, center.Billboards.transform.localPosition.x, 1);
	}

	[Fact]
	public void DiscountCardBoughtFirstLowersTheTicketPrice()
	{
		var center = openTravelCenter();
		tap("TravelCenter/Billboards/FlightBillboard/Ticket 1/BuyButton");
		EngineLoop.Run(1.2f);
		// The confirmation offers the card's discount of 20 before the card is owned.
		Assert.Equal("20", center.ConfirmationPopupScript.PopupTicketDiscount.text);
		tap("TravelCenter/ConfirmationPopup/BuyCard/BuyCardButton");
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup") && GameObject.Find("BuyItemPopup/BuyButton") != null, 5));
		// The card on sale is item 2, which buy_item later reports as i = 2.
		Assert.Equal(2, find<BuyItemPopup>("BuyItemPopup").ItemId);

		// Swapped in before the purchase, so the travel info fetched again after it carries the
		// discounted 90, which the confirmation then shows in place of 100.
		Server.Answer("get_travel_info_for_city", changed("get_travel_info_for_city", "\"discounted_price\":\"100\"", "\"discounted_price\":\"90\""));
		EngineLoop.Run(0.5f);
		tap("BuyItemPopup/BuyButton");
		Assert.True(EngineLoop.RunUntil(() => center.ConfirmationPopupScript.TicketCost.text == "90", 5));
		Assert.Equal("2", request("buy_item").Fields["i"]);
		Assert.True(center.ConfirmationPopupScript.HasCardObject.activeSelf);

		// A ticket dearer than the coins: the not-enough-coins popup over the confirmation takes its buy button's tap and
		// closes by its background.
		EngineLoop.Run(2);
		// 50 coins is below the 90 ticket, so Yes leads to the not-enough-coins popup.
		CurrencyManager.Coins = 50;
		tap("TravelCenter/ConfirmationPopup/YesButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("NotEnoughCoinsPopup/Container") != null, 5));
		EngineLoop.Run(1);
		tap("NotEnoughCoinsPopup/Container/Enough/BuyButton");
		Assert.True(GameObject.Find("NotEnoughCoinsPopup/PurchaseCancelled").activeSelf);
		closePopup();
		Assert.False(opened("NotEnoughCoinsPopup"));
	}

	// The city renders the ticket from get_city_data: counting down, then ready once its departure time has passed.
	[Fact]
	public void ActiveTicketCountsDownInTheCityThenTurnsReady()
	{
		// A ticket with 1 second left, so it starts out waiting.
		Server.Answer("get_city_data", changed("get_city_data", "\"tickets\":null", "\"tickets\":" + ticket("1")));
		// Once the countdown ends the tickets are fetched again; this answer reports 0 seconds
		// left, so the ticket turns ready.
		Server.Answer("get_travel_tickets", changed("get_travel_tickets", "\"3600\"", "\"0\""));
		load();
		var system = DepartureSystemScript.Instance;
		Assert.True(system.TicketWaiting.activeSelf && !system.TicketReady.activeSelf);
		Assert.Equal("Paris, France", system.TicketWaiting.GetComponent<DepartureTicketWaitingScript>().DestinationName.text);
		// The countdown may show 1 or, a frame later, 0 seconds.
		Assert.Matches("00 00 0[01]", system.TicketWaiting.GetComponent<DepartureTicketWaitingScript>().Countdown.CountDownText.text);

		// Real time is slept so that the ticket's 1 second has passed on the clock, not only in
		// engine steps.
		Thread.Sleep(1100);
		Assert.True(EngineLoop.RunUntil(() => system.TicketReady.activeSelf, 5));
		Assert.Equal("6", request("get_travel_tickets").Fields["c"]);
		Assert.False(system.TicketWaiting.activeSelf);
	}

	static string ticket(string timeLeft)
	{
		// A flight (type 1) ticket 900 from the current city to location 7, Paris; timeLeft is
		// seconds as a string.
		return "{\"id\":\"900\",\"to_location_id\":\"7\",\"travel_type_id\":\"1\",\"departure_time_left\":\"" + timeLeft + "\",\"purchased_prio\":\"0\",\"city_name\":\"Paris\",\"country_name\":\"France\"}";
	}

	[Fact]
	public void PriorityIsOfferedAtItsPriceAndNotEnoughTicketsIsShown()
	{
		// 3600 seconds left, so the ticket waits and offers priority.
		Server.Answer("get_city_data", changed("get_city_data", "\"tickets\":null", "\"tickets\":" + ticket("3600")));
		Server.Answer("purchase_prio_ticket", "{\"success\":true,\"code\":1}");
		load();
		tap("DepartureSystem(Clone)/TicketWaiting/UpgradeButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("DeparturePurchasePrioPopup/Content") != null, 5));
		var prio = find<DeparturePurchasePrioScript>("DeparturePurchasePrioPopup");
		// The priority price is asked for ticket 900.
		Assert.Equal("900", request("get_ticket_prio_price").Fields["t"]);
		Assert.Equal("Leave for Paris, France now for 5 tickets", prio.DescriptionText.text);

		// Two tickets against a price of 5.
		CurrencyManager.Tickets = 2;
		EngineLoop.Run(0.5f);
		tap("DeparturePurchasePrioPopup/Content/BuyButton");
		Assert.True(EngineLoop.RunUntil(() => opened("NotEnoughTicketsPopup") && request("get_ticket_product_by_amount") != null, 5));
		// The shortfall is asked for: 5 - 2 = 3 tickets.
		Assert.Equal("3", request("get_ticket_product_by_amount").Fields["a"]);
		Assert.Equal("5", request("purchase_prio_ticket").Fields["p"]);
	}

	// The ticket departs; the trip's travel post then fails, and the globe's back button shows.
	[Fact]
	public void ReadyTicketDepartsThroughTheReadyPopupToTheGlobe()
	{
		// The trip's travel post is answered with a failure.
		Server.Answer("travel", "{\"success\":false,\"error\":\"No connection\"}");
		Server.Answer("get_city_data", changed("get_city_data", "\"tickets\":null", "\"tickets\":" + ticket("0")));
		// The popup names the city by its local name, so "Parigi" replaces "Paris" in its text.
		Server.Answer("get_ticket", changed("get_ticket", "\"local_city_name\":\"\"", "\"local_city_name\":\"Parigi\""));
		load();
		tap("DepartureSystem(Clone)/TicketReady/TravelNowButton");
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("DepartureReadyPopup/Content") != null, 5));
		Assert.Equal("900", request("get_ticket").Fields["t"]);
		Assert.Equal("Travel to Parigi, France?", find<DepartureReadyPopupScript>("DepartureReadyPopup").DescriptionText.text);

		EngineLoop.Run(0.5f);
		tap("DepartureReadyPopup/Content/TravelNowButton");
		var trip = ParameterPassing.GetParameterBundle();
		// The trip hands on ticket 900, from city 6 to city 7, by transport type 1.
		Assert.Equal(new[] { "900", "6", "7", "1" }, new[] { trip["user_ticket_id"], trip["from_location_id"], trip["to_location_id"], trip["transportation_type"] });
		Assert.True(EngineLoop.RunUntil(() => loaded("GlobeScene"), 15));
		// The failed travel post is sent once, within 70 s of flying, before the back button
		// shows.
		Assert.True(EngineLoop.RunUntil(() => asked("travel.php") == 1 && find<GlobeTraveler>("GlobeScene/Traveler").BackButton.activeSelf, 70));
	}

	void loadGlobe()
	{
		load();
		tap("Rome/CityMenu/GlobeButton");
		// The globe counts as loaded only once its script reports Loaded; 2 more seconds let it
		// settle.
		Assert.True(EngineLoop.RunUntil(() => find<GlobeScript>("GlobeScene") != null && find<GlobeScript>("GlobeScene").Loaded, 15));
		EngineLoop.Run(2);
	}

	static GlobeLocationPinpointScript globePin(string city)
	{
		return find<GlobeLocationScript>(city).Pinpoint;
	}

	// A tap on a city's pin on the globe, through the perspective camera.
	static void tapPin(string city)
	{
		// The globe's pins are 3D, so the tap is projected through the perspective camera, not
		// Camera.main.
		var perspective = GameObject.Find("Cameras").GetComponent<CameraHandler>().PerspectiveCamera.GetComponent<Camera>();
		Input.Tap(perspective.WorldToScreenPoint(globePin(city).transform.position));
		Assert.True(EngineLoop.RunUntil(() => find<GlobeScript>("GlobeScene").Popup.gameObject.activeSelf, 5));
		EngineLoop.Run(1);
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
		// Only active rows are listed, in their order in the hierarchy.
		var rows = find<Transform>("CityList/Cities").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<GlobeCityListItem>().Name.text);
		Assert.Equal(new[] { "Rome", "Paris", "Berlin", "London" }, rows);

		tapPin("London");
		var popup = find<GlobeScript>("GlobeScene").Popup;
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(("London", "3/10"), (popup.NameText.text, popup.StarsText.text));
		Assert.True(popup.UnlockButton.activeSelf);
		// Tapping London sets the forced city to 8, the id unlock_location later reports.
		Assert.Equal(8, Passport.ForceCityId);
		// A tap beside the popup's centre closes it.
		tap(popup.gameObject.transform.position + new Vector3(-2, 1, 0));
		EngineLoop.Run(1);
		Assert.False(popup.gameObject.activeSelf);

		var spin = find<GlobeRotator>("RotatorY").transform;
		var center = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.SetMouse(center, true);
		EngineLoop.Step();
		// A 200-pixel drag to the left turns the RotatorY transform away from 0 degrees.
		Input.SetMouse(center + new Vector3(-200, 0, 0), true);
		EngineLoop.Step();
		Input.SetMouse(center + new Vector3(-200, 0, 0), false);
		EngineLoop.Step();
		Assert.NotEqual(0f, spin.localEulerAngles.y);

		tap("GlobeUI/CityListButton");
		EngineLoop.Run(0.5f);
		Assert.True(find<GlobeCityListScript>("CityList").Shown);
		// The second tap hides the city list again before the trip is shown.
		tap("GlobeUI/CityListButton");
		EngineLoop.Run(0.5f);
		tap("GlobeUI/ShowTripButton");
		EngineLoop.Run(0.6f);
		Assert.Equal(1f, find<AlphaScript>("TripPaths").alpha);

		tap("GlobeUI/BackButton");
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Rome", 15));
	}

	// London, locked, is unlocked from its globe popup for its 15 tickets; back in the city it shows as unlocked.
	[Fact]
	public void GlobeUnlocksALockedCityForItsTickets()
	{
		loadGlobe();
		tapPin("London");
		tap(find<GlobeScript>("GlobeScene").Popup.UnlockButton);
		Assert.True(EngineLoop.RunUntil(() => opened("UnlockCityPopup"), 5));
		var unlock = find<UnlockCityPopup>("UnlockCityPopup");
		Assert.Equal(("London", "15"), (unlock.NameText.text, unlock.PriceText.text));
		EngineLoop.Run(1);
		tap("UnlockCityPopup/UnlockButton");
		Assert.True(EngineLoop.RunUntil(() => !opened("UnlockCityPopup"), 5));
		// The unlock is posted for London's id, 8.
		Assert.Equal("8", request("unlock_location").Fields["c"]);

		tap("GlobeUI/BackButton");
		// Back in the city, the received-item popup for city 8 says London is unlocked.
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ReceivedItemScript (8)")?.GetComponent<ReceivedItemScript>().LocationNameText.text == "London is unlocked!", 20));
	}

	// The whole trip by taps: the ticket bought and, once it departs, the flight on the globe, the arrival, the new city's
	// tourist centre and on to Paris.
	[Fact]
	public void WholeTripFromBuyingTheTicketToParisThroughTheTouristCentre()
	{
		// Once the ticket is bought, the tickets fetched again report 1 second left, so it departs
		// almost at once.
		Server.Answer("get_travel_tickets", changed("get_travel_tickets", "\"3600\"", "\"1\""));
		openTravelCenter();
		tap("TravelCenter/Billboards/FlightBillboard/Ticket 1/BuyButton");
		EngineLoop.Run(1.2f);
		tap("TravelCenter/ConfirmationPopup/YesButton");
		Assert.True(EngineLoop.RunUntil(() => opened("DeparturePurchasePrioPopup") && row("Flight", 1).PurchasePrioButton.activeSelf, 10));
		var purchase = request("purchase_travel_ticket").Fields;
		// City 6 to 7 by flight for 100 coins; the request sends the listed 3600 seconds, while
		// the canned tickets answer says 1.
		Assert.Equal(new[] { "6", "7", "1", "100", "3600" }, new[] { purchase["c"], purchase["d"], purchase["t"], purchase["p"], purchase["dtl"] });
		// Buying the flight marks the train's ticket as canceled.
		Assert.Equal("Canceled", row("Train", 1).DepartureTime.text);
		closePopup();
		// As in the countdown test, real time must pass the ticket's 1 second.
		Thread.Sleep(1100);
		Assert.True(EngineLoop.RunUntil(() => row("Flight", 1).TravelNowButton.activeSelf, 5));
		Assert.Equal("Go to gate", row("Flight", 1).DepartureTime.text);

		tap(row("Flight", 1).TravelNowButton);
		Assert.True(EngineLoop.RunUntil(() => find<GlobeTraveler>("GlobeScene/Traveler") != null && find<GlobeTraveler>("GlobeScene/Traveler").gameObject.activeSelf, 15));
		Assert.True(EngineLoop.RunUntil(() => loaded("ArrivingToParis"), 70));
		// The travel post reports ticket 900 arriving in city 7 by flight.
		Assert.Equal(new[] { "900", "7", "1" }, new[] { request("travel").Fields["ut"], request("travel").Fields["c"], request("travel").Fields["t"] });
		Assert.True(GameObject.Find("ArrivalCity/ArrivingVehicles/Airplane").activeSelf);
		Assert.True(EngineLoop.RunUntil(() => loaded("TouristCenter"), 15));
		Assert.Equal("TouristCenter", request("get_asset_bundle").Fields["s"]);
		// The arrival has made Paris, city 7, the current city.
		Assert.Equal(7, Player.currentCityId);

		EngineLoop.Run(2);
		tap("TouristCenter/CityButton");
		// The city opened from the tourist centre loads its data for city 7.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Paris" && request("get_city_data").Fields["c"] == "7", 15));
	}

	// The tourist centre from its pin: its store and weather store list their items, one is bought, the newspaper opens
	// inside it, then on to the city.
	[Fact]
	public void TouristCentreSellsItemsAndLeadsOnToTheCity()
	{
		load();
		tap(pin(PinPointTypes.TOURIST_CENTER).gameObject);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TouristCenter") != null, 15));
		EngineLoop.Run(1);
		tap("TouristCenter/StoreButton");
		// The store counts as open once its first recommended item shows.
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<StoreController>()?.RecommendedItems[0].activeSelf == true, 5));
		closePopup();

		tap("TouristCenter/WeatherStoreButton");
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TouristCenterStorePopup>()?.ItemObjects?.Count == 1, 5));
		// The weather store is asked for with wt = 1 and lists a single item.
		Assert.Equal("1", request("get_store").Fields["wt"]);
		EngineLoop.Run(1);
		tap(Object.FindObjectOfType<TouristCenterStoreItem>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("BuyItemPopup/BuyButton") != null, 5));
		EngineLoop.Run(1);
		tap("BuyItemPopup/BuyButton");
		Assert.True(EngineLoop.RunUntil(() => request("buy_item") != null, 5));
		// The store item bought is item 24.
		Assert.Equal("24", request("buy_item").Fields["i"]);
		closePopup();
		// Two closes: one for the buy popup, one for the weather store beneath it.
		closePopup();

		tap("TouristCenter/NewspaperButton");
		// The newspaper opened here knows it is inside the tourist centre.
		Assert.True(EngineLoop.RunUntil(() => find<JobNewsController>("JobNewsPopup")?.InsideTouristCenter == true, 5));
		closePopup();

		tap("TouristCenter/CityButton");
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Rome", 15));
	}
}
