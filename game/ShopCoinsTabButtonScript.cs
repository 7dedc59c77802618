/*
 * Relays a click to ShopPopup, which brings the coins tab forward.
 */
using UnityEngine;

public class ShopCoinsTabButtonScript : MonoBehaviour
{
	public ShopPopupScript ShopPopup;

	private void Clicked()
	{
		ShopPopup.ShowCoinsTab();
	}
}
