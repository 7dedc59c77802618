/*
 * Closes the linked shop popup when this button's Clicked method runs.
 */
using UnityEngine;

public class CloseShopButtonScript : MonoBehaviour {
	public ShopPopupScript ShopPopup;

	void Clicked() {
		ShopPopup.Close ();
	}
}
