/*
 * Forwards a click to close the linked ticket confirmation popup.
 */
using UnityEngine;

public class BuyTicketCloseButton : MonoBehaviour {
	public TravelCenterConfirmationPopupScript Popup;

	public void Clicked() {
		Popup.ClosePopup();
	}
}
