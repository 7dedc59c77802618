/*
 * Relays a click to ShopPopup, which brings the free tab forward.
 */
using UnityEngine;

public class ShopFreeTabButtonScript : MonoBehaviour
{
	public ShopPopupScript ShopPopup;

	private void Clicked()
	{
		ShopPopup.ShowFreeTab();
	}
}
