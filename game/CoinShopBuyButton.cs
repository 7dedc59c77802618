/*
 * Opens the controller's confirmation popup for the item that the linked item script shows.
 */
using UnityEngine;

public class CoinShopBuyButton : MonoBehaviour
{
    public CoinShopItemScript coinShopItem;
    public bool mayClick = true;

    public void Clicked()
    {
        this.coinShopItem.Controller.ShowItemConfirmationPopUp(coinShopItem.Item);
    }
}
