/*
 * Loads the routes available from the player's current city and hands them to four transport tabs.
 * Start shows the coin and ticket balances and posts the city id. The response callback rebuilds
 * four lists and parses each JSON entry into a TravelWay. Only on code 0 does it start a coroutine
 * that fills the flight, train, boat and bus tabs, one per frame, before revealing the content.
 * Buy sends a purchase, destroys this object on codes 0 and 1, and shows the insufficient funds
 * popup on code 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TravelCenterScript : MonoBehaviour {
	public GameObject flightTab;
	public GameObject trainTab;
	public GameObject boatTab;
	public GameObject busTab;

	public GameObject currentCoins;
	public GameObject currentBpTickets;

	public GameObject Content;
	public GameObject ConfirmationPopup;
	public GameObject InsufficientFundsPopup;

	private IList<TravelWay> travelWaysBus;
	private IList<TravelWay> travelWaysTrain;
	private IList<TravelWay> travelWaysBoat;
	private IList<TravelWay> travelWaysFlight;

	// Use this for initialization
	void Start () {
		currentCoins.GetComponent<TextMeshPro>().text = string.Empty + CurrencyManager.Coins;
		currentBpTickets.GetComponent<TextMeshPro>().text = string.Empty + CurrencyManager.Tickets;
		loadTravelInfo();
	}

	private void loadTravelInfo()	{
		var formData = new Dictionary<string, string>();
		formData.Add("c", Player.currentCityId + string.Empty);
		WwwManager.DoPost(WwwManager.API_URL + "get_travel_info_for_city.php", formData, (results) => {
			// The lists are recreated before the result is checked, so a failed response still
			// leaves four empty lists, though no tabs are rendered.
			travelWaysBus = new List<TravelWay>();
			travelWaysTrain = new List<TravelWay>();
			travelWaysBoat = new List<TravelWay>();
			travelWaysFlight = new List<TravelWay>();
			if (results != null) {
				IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize(results);
				// Only the presence of the success key is checked, and the code field decides the
				// outcome. A missing or unparsable code falls back to 1, which skips rendering.
				if (dict.Contains("success"))	{
					int code = 1;
					if (!int.TryParse(dict["code"] + string.Empty, out code)) code = 1;
					if (code == 0)	{
						IDictionary node = (IDictionary)dict["data"];

						// The data object is expected to hold flight, train, bus and boat arrays
						// of route objects.
						IList flights = (IList)node["flight"];
						for (int i = 0; i < flights.Count; i++)	{
							IDictionary item = (IDictionary)flights[i];
							travelWaysFlight.Add(getTravelWayFromJson(TransportationTypes.FLIGHT, item));
						}

						IList trains = (IList)node["train"];
						for (int i = 0; i < trains.Count; i++) {
							IDictionary item = (IDictionary)trains[i];
							travelWaysTrain.Add(getTravelWayFromJson(TransportationTypes.TRAIN, item));
						}

						IList buss = (IList)node["bus"];
						for (int i = 0; i < buss.Count; i++) {
							IDictionary item = (IDictionary)buss[i];
							travelWaysBus.Add(getTravelWayFromJson(TransportationTypes.BUS, item));
						}

						IList boats = (IList)node["boat"];
						for (int i = 0; i < boats.Count; i++) {
							IDictionary item = (IDictionary)boats[i];
							travelWaysBoat.Add(getTravelWayFromJson(TransportationTypes.BOAT, item));
						}			

						// Render only after all four lists are filled.
						StartCoroutine(renderTickets());		
					}
				}
			}
		}, false);
	}

	/// <summary>
	/// Reads each field as text and parses it. TryParse writes 0 on failure, so a non-numeric id
	/// becomes 0 rather than the initial -1, and any non-numeric price, wait time or energy value
	/// also becomes 0.
	/// </summary>
	private TravelWay getTravelWayFromJson(TransportationTypes type, IDictionary travelObject) {
		long destinationId = -1;
		long.TryParse(travelObject["id"] + string.Empty, out destinationId);
		string travelWayDestination = travelObject["name"] + string.Empty;
		string country = travelObject["country_name"] + string.Empty;
		int price = 0;
		int discountedPrice = 0;
		int waitTimeInS = 0;
		int energyGain = 0;
		int.TryParse(travelObject["price"] + string.Empty, out price);
		int.TryParse(travelObject["discounted_price"] + string.Empty, out discountedPrice);
		int.TryParse(travelObject["wait_time_seconds"] + string.Empty, out waitTimeInS);
		int.TryParse(travelObject["energy_gain"] + string.Empty, out energyGain);
		return new TravelWay(type, destinationId, travelWayDestination, country, price, discountedPrice, energyGain, waitTimeInS);
	}

	/// <summary>
	/// Yields one frame after each tab, so the four tabs fill over successive frames and Content
	/// appears only after all of them are set.
	/// </summary>
	IEnumerator renderTickets() {
		flightTab.GetComponent<TravelCenterTabScript>().SetTravelWays(travelWaysFlight);
		yield return null;

		trainTab.GetComponent<TravelCenterTabScript>().SetTravelWays(travelWaysTrain);
		yield return null;

		boatTab.GetComponent<TravelCenterTabScript>().SetTravelWays(travelWaysBoat);
		yield return null;

		busTab.GetComponent<TravelCenterTabScript>().SetTravelWays(travelWaysBus);
		yield return null;

		Content.SetActive(true);
		yield return null;
	}

	public void Buy(TravelWay t) {
		// Every successful reply refreshes the ticket list before the code is examined.
		t.Buy(delegate(bool success, int code, long ticketId) {
			if (success) {
				TravelTicketsManager.Instance.Refresh(false, null);
				if (code == 0) {
					PlayerPrefs.SetInt("BOUGHT_TICKET", 1);

					Destroy(gameObject);
				} else if (code == 1) {
					PlayerPrefs.SetInt("BOUGHT_TICKET", 1);

					Destroy(gameObject);
				} else if (code == 2) {
					InsufficientFundsPopup.SetActive(true);
				}
			}
		});
	}
}
