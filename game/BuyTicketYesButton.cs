/*
 * Forwards a click to the linked confirmation popup's ticket purchase.
 */
using UnityEngine;

public class BuyTicketYesButton : MonoBehaviour {
	public TravelCenterConfirmationPopupScript Popup;

	public void Clicked() {
		Popup.BuyTicket();
	}
}
