/*
 * Opens the ticket shop's confirmation popup for the item of its linked tile.
 */
using UnityEngine;

public class TicketShopBuyButton : MonoBehaviour
{
    public TicketShopItemScript ticketShopItem;

    public void Clicked()
    {
        ticketShopItem.Controller.ShowItemConfirmationPopUp(ticketShopItem.Item);
    }
}
