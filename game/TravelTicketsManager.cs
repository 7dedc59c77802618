/*
 * Keeps one persistent manager that fetches the player's current travel ticket for a city and
 * shows it in a departure widget. Init creates or reuses the static Instance and sets the city.
 * Refresh posts a request, and on a code 0 reply RenderTicket builds ActiveTravelWay and, if
 * asked, creates or updates the DepartureSystem prefab. DepartureSystemScript calls Refresh again
 * when a countdown finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class TravelTicketsManager : MonoBehaviour {

	private long cityId;

	public static TravelTicketsManager Instance;

	public TravelWay ActiveTravelWay;

	private GameObject departureSystemGameObject;

	/// <summary>
	/// Repeated calls reuse the existing instance and only update the city id and object name.
	/// </summary>
	public static TravelTicketsManager Init(long cityId) {
		if (Instance == null) {
			GameObject travelTicketsManagerObject = new GameObject();
			travelTicketsManagerObject.name = "TravelTicketsManager (cityId: " + cityId + ", uid: " + PlayerPrefs.GetString("uid") + ")";
			TravelTicketsManager script = travelTicketsManagerObject.AddComponent<TravelTicketsManager>();
			script.SetCityId(cityId);
			Instance = script;
		}
		else {
			Instance.SetCityId(cityId);
		}
		return Instance;
	}

	void Awake() {
		// Keeps the manager across scene loads, so the static Instance stays valid.
		DontDestroyOnLoad(this.gameObject);
	}

	public void Refresh(bool renderTicket = true, Action callback = null) {
		refreshTickets(renderTicket, callback);
	}

	public void SetCityId(long cityId) {
		this.cityId = cityId;
		this.gameObject.name = "TravelTicketsManager (cityId: " + cityId + ", uid: " + PlayerPrefs.GetString("uid") + ")";
	}
	
	private void refreshTickets(bool renderTicket = true, Action callback = null) {
		// Prepare API request...
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("c", string.Empty + cityId);
		// A null, failed or non-zero reply is ignored without any message, and the callback runs
		// only after a code 0 reply has been rendered.
		WwwManager.DoPost(WwwManager.API_URL + "get_travel_tickets.php", parameters, (results) => {
			if (results != null) {
				var jsonResults = (IDictionary) Json.Deserialize(results);
				if (jsonResults.Contains("success")) {
					int code = -1;
					if (int.TryParse(jsonResults["code"] + string.Empty, out code)) {
						if (code == 0) {
							var ticketObj = (IDictionary) jsonResults["data"];
							
							RenderTicket(ticketObj, renderTicket);

							if (callback != null) callback();
						}
					}
				}
			}
		}, false);
	}
	
	public void RenderTicket(IDictionary ticketObject, bool renderTicket = true) {
		long id = 0;
		// A ticket without a parseable id is skipped entirely and ActiveTravelWay keeps its
		// previous value.
		if (long.TryParse(ticketObject["id"] + string.Empty, out id)) {
			int travelTypeId = 1;
			int.TryParse(ticketObject["travel_type_id"] + string.Empty, out travelTypeId);
			long toCityId = -1;
			// A failed parse sets toCityId to 0, not the initial -1, since TryParse always writes
			// its out value.
			long.TryParse(ticketObject["to_location_id"] + string.Empty, out toCityId);
			double departureTimeLeft = 0;
			double.TryParse(ticketObject["departure_time_left"] + string.Empty, out departureTimeLeft);
			// Converts seconds remaining into an absolute local time in ticks, for example 90
			// gives now plus 90 seconds.
			long departureTime = DateTime.Now.AddSeconds(departureTimeLeft).Ticks;
			bool purchasedPrio = int.Parse(ticketObject["purchased_prio"] + string.Empty) == 1;
			
			ActiveTravelWay = new TravelWay(id, (TransportationTypes) travelTypeId, toCityId, departureTime, purchasedPrio);
			ActiveTravelWay.DestinationCityName = ticketObject["city_name"] + string.Empty;
			ActiveTravelWay.DestinationCountryName = ticketObject["country_name"] + string.Empty;
			
			// Zero or negative time left marks the ticket ready right away, without waiting for a
			// countdown.
			if (departureTimeLeft <= 0.0) {
				ActiveTravelWay.Ready = true;
			}

			if (renderTicket) {
				// The widget is created once and reused; if a scene change destroyed it, Unity's
				// null check returns true and a new one is loaded.
				if (departureSystemGameObject == null) {
					departureSystemGameObject = Instantiate(Resources.Load("GlobalResources/Travel/DepartureSystem") as GameObject);
				}
				var departureSystem = departureSystemGameObject.GetComponent<DepartureSystemScript>();
				departureSystem.SetTravelWay(ActiveTravelWay);
			}
		}
	}

}
