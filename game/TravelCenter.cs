/*
 * Runs the travel center scene. On start it sets progress flags, shows the coin balance and asks
 * the server for the current city's travel options. The reply fills four lists of TravelWay
 * entries, one per transport mode, which go to the four billboard tabs. The first load renders the
 * tickets and opens the flight tab. Refresh reloads the data into the existing entries and asks
 * each tab to update its tickets. Discount and card flags from the same reply are exposed as
 * public fields.
 */
using TMPro;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Facebook.Unity;
using MiniJSON;

public class TravelCenter : MonoBehaviour {

	/// <summary>
	/// Awake sets this to the latest instance, so other scripts can reach the scene controller.
	/// </summary>
	public static TravelCenter Instance;

	public GameObject Tutorial;
	public TravelCenterBillboardsScript Billboards;
	public TravelCenterInformationPopupScript InformationPopup;

	public TravelCenterBillboardScript flightTab;
	public TravelCenterBillboardScript trainTab;
	public TravelCenterBillboardScript boatTab;
	public TravelCenterBillboardScript busTab;

	public TextMeshPro Coins;

	public TravelCenterConfirmationPopupScript ConfirmationPopupScript;

	public bool HasPremiumCard = false;
	public bool HasFlightCard = false;
	public bool HasTrainCard = false;
	public bool HasBoatCard = false;
	public bool HasBusCard = false;

	public int FlightDiscount = 0;
	public int TrainDiscount = 0;
	public int BoatDiscount = 0;
	public int BusDiscount = 0;

	/// <summary>
	/// Last coin value written to the label; Update rebuilds the text only when the balance differs
	/// from it.
	/// </summary>
	public long SeenCoins = 0;

	private List<TravelWay> travelWaysBus;
	private List<TravelWay> travelWaysTrain;
	private List<TravelWay> travelWaysBoat;
	private List<TravelWay> travelWaysFlight;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// The completion event is logged only on the first start that finds the flag unset.
		if(PlayerPrefs.GetInt("TUTORIAL_COMPLETED", 0) == 0) {
			PlayerPrefs.SetInt("TUTORIAL_COMPLETED", 1);
			FB.LogAppEvent("fb_mobile_tutorial_completion", null, null); 
		}
		PlayerPrefs.SetInt("VISITED_TRAVEL_CENTER", 1);
		PlayerPrefs.SetInt("MENU_GLOBE", 1);

		Coins.text = string.Empty + CurrencyManager.Coins;
		SeenCoins = CurrencyManager.Coins;

		GoogleAnalyticsManager.Instance.LogView("TravelCenter - " + Player.currentCitySceneName);

		loadTravelInfo();
	}

	// Update is called once per frame
	void Update () {
		if(SeenCoins != CurrencyManager.Coins) {
			Coins.text = string.Empty + CurrencyManager.Coins;
			SeenCoins = CurrencyManager.Coins;
		}
	}
	
	/// <summary>
	/// Posts the city id and parses the reply in the callback. With isRefreshing false, the four
	/// lists are replaced and tickets are rendered. With it true, the lists are kept and entries
	/// matched by destination id are updated in place, so tickets bound to them see the new data.
	/// The callback runs only when the reply succeeds with code 0.
	/// </summary>
	private void loadTravelInfo(bool isRefreshing = false, Action callback = null) {
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add("c", Player.currentCityId + string.Empty);
		
		WwwManager.DoPost(WwwManager.API_URL + "get_travel_info_for_city.php", args, results => {
			if(!isRefreshing) {
				travelWaysBus = new List<TravelWay>();
				travelWaysTrain = new List<TravelWay>();
				travelWaysBoat = new List<TravelWay>();
				travelWaysFlight = new List<TravelWay>();
			}

			// A null result, a reply without "success" or a non-zero code leaves all fields
			// unchanged and skips the callback.
			if (results != null) {
				var data = (IDictionary)Json.Deserialize(results);
				
				if (data.Contains("success")) {
					
					int code = 1;
					// A missing or non-numeric code becomes 1, which counts as failure.
					if (!int.TryParse(data["code"] + string.Empty, out code)) code = 1;
					
					if (code == 0) {
						var travelInfo = (IDictionary)data["data"];

						var discounts = (IDictionary)travelInfo["discounts"];
						HasPremiumCard = (discounts["has_premium"] != null && int.Parse(discounts["has_premium"] + string.Empty) == 1);
						// A null discount key keeps the field's previous value rather than
						// resetting it.
						if(discounts["travel_discount_flight"] != null) {
							FlightDiscount = int.Parse(discounts["travel_discount_flight"] + string.Empty);
						}
						if(discounts["travel_discount_train"] != null) {
							TrainDiscount = int.Parse(discounts["travel_discount_train"] + string.Empty);
						}
						if(discounts["travel_discount_boat"] != null) {
							BoatDiscount = int.Parse(discounts["travel_discount_boat"] + string.Empty);
						}
						if(discounts["travel_discount_bus"] != null) {
							BusDiscount = int.Parse(discounts["travel_discount_bus"] + string.Empty);
						}

						// Per-mode cards count only without a premium card, e.g. premium plus a
						// flight discount of 10 gives HasFlightCard false.
						HasFlightCard = !HasPremiumCard && FlightDiscount > 0;
						HasTrainCard = !HasPremiumCard && TrainDiscount > 0;
						HasBoatCard = !HasPremiumCard && BoatDiscount > 0;
						HasBusCard = !HasPremiumCard && BusDiscount > 0;

						var flight_list = (IList)travelInfo["flight"];							
						for (var d = 0; d < flight_list.Count; d++) {								
							var travelObject = (IDictionary)flight_list[d];
							
							// On the first load the list is empty, so every destination is added
							// as a new entry.
							TravelWay item = travelWaysFlight.FirstOrDefault(x => x.TransportationType == TransportationTypes.FLIGHT && x.DestinationId == long.Parse(travelObject["id"] + string.Empty));
							// The result is added only when no existing item was found, so on a
							// refresh the list grows only by new destinations.
							if(item == null) travelWaysFlight.Add (getTravelWayFromJson(TransportationTypes.FLIGHT, travelObject, item));
							else getTravelWayFromJson(TransportationTypes.FLIGHT, travelObject, item);
							
						}
						
						var train_list = (IList)travelInfo["train"];							
						for (var d = 0; d < train_list.Count; d++) {								
							var travelObject = (IDictionary)train_list[d];
							
							TravelWay item = travelWaysTrain.FirstOrDefault(x => x.TransportationType == TransportationTypes.TRAIN && x.DestinationId == long.Parse(travelObject["id"] + string.Empty));
							if(item == null) travelWaysTrain.Add (getTravelWayFromJson(TransportationTypes.TRAIN, travelObject, item));
							else getTravelWayFromJson(TransportationTypes.TRAIN, travelObject, item);
							
						}
						
						var bus_list = (IList)travelInfo["bus"];							
						for (var d = 0; d < bus_list.Count; d++) {								
							var travelObject = (IDictionary)bus_list[d];
							
							TravelWay item = travelWaysBus.FirstOrDefault(x => x.TransportationType == TransportationTypes.BUS && x.DestinationId == long.Parse(travelObject["id"] + string.Empty));
							if(item == null) travelWaysBus.Add (getTravelWayFromJson(TransportationTypes.BUS, travelObject, item));
							else getTravelWayFromJson(TransportationTypes.BUS, travelObject, item);
							
						}
						
						var boat_list = (IList)travelInfo["boat"];							
						for (var d = 0; d < boat_list.Count; d++) {								
							var travelObject = (IDictionary)boat_list[d];
							
							TravelWay item = travelWaysBoat.FirstOrDefault(x => x.TransportationType == TransportationTypes.BOAT && x.DestinationId == long.Parse(travelObject["id"] + string.Empty));
							if(item == null) travelWaysBoat.Add (getTravelWayFromJson(TransportationTypes.BOAT, travelObject, item));
							else getTravelWayFromJson(TransportationTypes.BOAT, travelObject, item);
							
						}
						
						// Only the first load renders; a refresh leaves redrawing to its callback.
						if(!isRefreshing) {
							StartCoroutine(renderTickets());
						}
						
						if(callback != null) {
							callback();
						}
					}
				}
			}
		}, false);
	}

	/// <summary>
	/// Builds a new entry, or overwrites the given one and returns that same object. A missing or
	/// unparsable numeric field becomes 0, including the id, because TryParse writes 0 on failure.
	/// A missing text field becomes an empty string.
	/// </summary>
	TravelWay getTravelWayFromJson(TransportationTypes type, IDictionary travelObject, TravelWay travelWay = null) {
		long id = -1;
		
		long.TryParse(travelObject["id"] + string.Empty, out id);
		
		string name = travelObject["name"] + string.Empty;
		string countryName = travelObject["country_name"] + string.Empty;
		string code = travelObject["airport_code"] + string.Empty;
		string flagImage = travelObject["flag_image"] + string.Empty;
		
		int price = 0;
		int discountedPrice = 0;
		int travel_duration = 0;
		int energy = 0;
		int unlockPrice = 0;
		
		int.TryParse(travelObject["price"] + string.Empty, out price);
		int.TryParse(travelObject["discounted_price"] + string.Empty, out discountedPrice);
		int.TryParse(travelObject["wait_time_seconds"] + string.Empty, out travel_duration);
		int.TryParse(travelObject["energy_gain"] + string.Empty, out energy);
		int.TryParse(travelObject["unlock_price"] + string.Empty, out unlockPrice);
		
		if(travelWay == null) {
			travelWay = new TravelWay(type, id, name, countryName, price, discountedPrice, energy, travel_duration, flagImage, code, unlockPrice);
		}
		else {
			travelWay.SetData(type, id, name, countryName, price, discountedPrice, energy, travel_duration, flagImage, code, unlockPrice);
		}
		
		return travelWay;
	}

	/// <summary>
	/// Waits briefly, then chains the tabs so each starts rendering after the previous one calls
	/// back: flight, train, boat, bus. Showing the flight billboard, clicking its button and
	/// enabling the tutorial happen at once, without waiting for the chain.
	/// </summary>
	private IEnumerator renderTickets() {
		yield return Yielders.Get(0.2f);
		flightTab.SetTravelWays(travelWaysFlight, () => {
			trainTab.SetTravelWays(travelWaysTrain, () => {
				boatTab.SetTravelWays(travelWaysBoat, () => {
					busTab.SetTravelWays(travelWaysBus, () => {}, true);
				}, true);
			}, true);
		}, true);

		Billboards.ShowBillboard(flightTab.gameObject);
		flightTab.BillboardButton.GetComponentInChildren<TravelCenterBillboardButtonScript>().SendMessage("Clicked");

		Tutorial.SetActive(true);
	}

	public void ShowInfoPopup() {
		InformationPopup.ShowPopup();
	}

	public void Buy(TravelWay t) {
		ConfirmationPopupScript.SetTravelWay(t);
	}

	/// <summary>
	/// Rebinds each tab's list without rendering and refreshes its existing tickets. Tickets are
	/// created only by rendering, so no new ticket objects appear here.
	/// </summary>
	public void Refresh(Action callback) {
		loadTravelInfo(true, () => { 
			flightTab.SetTravelWays(travelWaysFlight, null, false);
			trainTab.SetTravelWays(travelWaysTrain, null, false);
			boatTab.SetTravelWays(travelWaysBoat, null, false);
			busTab.SetTravelWays(travelWaysBus, null, false);
			RefreshAllTickets();
			if(callback != null) {
				callback();
			}
		});
	}

	/// <summary>
	/// Each tab refreshes the tickets from its last render, so this needs rendering to have started
	/// first.
	/// </summary>
	public void RefreshAllTickets() {
		flightTab.RefreshTravelWays();
		trainTab.RefreshTravelWays();
		boatTab.RefreshTravelWays();
		busTab.RefreshTravelWays();
	}
}
