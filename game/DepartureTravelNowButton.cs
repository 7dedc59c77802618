using UnityEngine;

/// <summary>
/// Forwards a click to the ready ticket's travel popup.
/// </summary>
public class DepartureTravelNowButton : MonoBehaviour {

	public DepartureTicketReadyScript DepartureTicketReady;

	void Clicked() {
		DepartureTicketReady.ShowTravelPopup();
	}

}
