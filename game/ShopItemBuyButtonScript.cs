/*
 * Relays a click to its ShopItem row, which starts that purchase.
 */
using UnityEngine;

public class ShopItemBuyButtonScript : MonoBehaviour
{
	public ShopItemScript ShopItem;

	private void Clicked()
	{
		ShopItem.Buy();
	}
}
