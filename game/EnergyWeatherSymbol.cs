/*
 * Opens the buy-item popup for its item when clicked.
 */
using UnityEngine;

public class EnergyWeatherSymbol : MonoBehaviour {

    public long ItemId;

    void Clicked()
    {
        BuyItemPopup.ShowBuyItemPopup(ItemId, false);
	}
}
