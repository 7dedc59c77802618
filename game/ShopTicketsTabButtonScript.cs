/*
 * Relays a click to ShopPopup so the tickets tab comes forward.
 */
using UnityEngine;

public class ShopTicketsTabButtonScript : MonoBehaviour
{
	public ShopPopupScript ShopPopup;

	private void Clicked()
	{
		ShopPopup.ShowTicketsTab();
	}
}
