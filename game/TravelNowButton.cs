/*
 * Starts travel through the ready popup on the first click only; later clicks are ignored.
 */
using UnityEngine;

public class TravelNowButton : MonoBehaviour {

	public DepartureReadyPopupScript DepartureReadyPopup;

	bool hasClicked;

	public void Clicked() {
		if (!hasClicked) {
			hasClicked = true;
			DepartureReadyPopup.StartTravelling();
		}
	}

}
