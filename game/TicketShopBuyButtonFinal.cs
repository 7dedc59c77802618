/*
 * Passes one click to the ticket confirmation's Buy, then locks itself until SetItem re-arms it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TicketShopBuyButtonFinal : MonoBehaviour
{
    public BuyTicketsConfirmationPopupScript BuyConfirmation;
    public bool mayClick = true;

    public void Clicked()
    {
        if (!mayClick) return;
        mayClick = false;
        BuyConfirmation.Buy();
    }
}
