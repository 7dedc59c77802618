/*
 * Each frame shows the remaining departure time, or zeros once the ticket is ready, and triggers a
 * ticket refresh through the departure system.
 */
using UnityEngine;

public class DepartureTicketCountdownScript : MonoBehaviour {

	public DepartureTicketWaitingScript WaitingScript;
	public TMPro.TextMeshPro CountDownText;
	private TravelWay travelWay;
	public bool readyChecked = false;

	void Update() {
		if (travelWay.IsReady()) {
			this.CountDownText.text = "00 00 00";
			// Update runs every frame, so this flag makes the refresh request fire only once per
			// countdown.
			if (!readyChecked) {
				readyChecked = true;
				WaitingScript.DepartureSystem.TicketBecameReady();
			}
		}
		else {
			this.CountDownText.text = this.travelWay.getDepartureTimeTextLong(" ");
		}
	}

	public void SetTravelWay(TravelWay travelWay) {
		this.travelWay = travelWay;
	}

}
