/*
 * Confirms a purchase at most once per arming: mayClick is cleared before buying and set again by
 * the popup's SetItem.
 */
using UnityEngine;

public class CoinShopBuyButtonFinal : MonoBehaviour
{
	public BuyConfirmationPopupScript BuyConfirmation;

	public CoinShopItem coinShopItem;
	public bool mayClick = true;

	public void Clicked()
	{	
		if(!this.mayClick)
		{
			return;
		}
        this.mayClick = false;
        this.BuyConfirmation.Buy();
	}
}
