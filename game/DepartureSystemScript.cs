/*
 * Switches the departure widget between its ready and waiting tickets and opens the travel popups
 * for the current TravelWay. TravelTicketsManager passes each fetched ticket to SetTravelWay,
 * which feeds both child scripts before showing the matching one.
 */
using UnityEngine;

public class DepartureSystemScript : MonoBehaviour {

	public GameObject TicketReady;
	public GameObject TicketWaiting;
	public TravelWay TravelWay;
	public static DepartureSystemScript Instance;

	void Start() {
		// Keeps the last started instance in the static field and moves the object under the
		// scene's "SceneContainer".
		Instance = this;
		this.transform.parent = GameObject.Find("SceneContainer").transform;
	}

	public void SetTravelWay(TravelWay travelWay) {
		this.TravelWay = travelWay;
		this.TicketReady.GetComponent<DepartureTicketReadyScript>().SetTravelWay(travelWay);
		this.TicketWaiting.GetComponent<DepartureTicketWaitingScript>().SetTravelWay(travelWay);
		// Both children get the travel way first, so the one being shown has current data; exactly
		// one of the two is active afterwards.
		if (this.TravelWay.IsReady()) {
			TicketWaiting.SetActive(false);
			TicketReady.SetActive(true);
		}
		else {
			TicketReady.SetActive(false);
			TicketWaiting.SetActive(true);
		}
	}

	public void TicketBecameReady() {
		TravelTicketsManager.Instance.Refresh();
	}

	public void ShowTravelPopup() {
		// Both popups read ticket_id from the parameter bundle in their Start, so it has to be
		// stored before ShowPopup is called.
		ParameterPassing.PutParameter("ticket_id", TravelWay.TicketId + string.Empty);
		PopupsManager.Instance.ShowPopup("DepartureReadyPopup", true, true);
	}

	public void ShowPurchasePrio(bool inCityView = false) {
		DeparturePurchasePrioScript.OpenFromCityView = inCityView;
		ParameterPassing.PutParameter("ticket_id", TravelWay.TicketId + string.Empty);
		PopupsManager.Instance.ShowPopup("DeparturePurchasePrioPopup", true, true);
	}

}
