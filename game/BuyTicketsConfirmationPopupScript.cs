/*
 * Confirmation popup for a ticket-shop purchase. SetItem fills the labels and arms the final buy
 * button. Buy passes the stored item to the shop controller, then hides the popup.
 */
using System.Collections;
using I2.Loc;
using TMPro;
using UnityEngine;

public class BuyTicketsConfirmationPopupScript : MonoBehaviour
{
    public TicketShopController TicketShopController;
    public TextMeshPro ItemNameText;
    public TextMeshPro ItemTicketsText;
    public TextMeshPro ItemPriceText;
    public SpriteRenderer ItemSprite;
    public TicketShopItem Item;
    public TicketShopBuyButtonFinal buyButton;


    public void SetItem(TicketShopItem item)
    {
        Item = item;
        ItemNameText.text = item.LocalName;
        ItemTicketsText.text = item.LocalTicketsText;
        // With no product there is no price, so the label reads ERROR and the final button refuses
        // clicks.
        if (item.GetProduct() != null)
        {
            ItemPriceText.text = item.GetProduct().Price;
            buyButton.mayClick = true;
        }
        else
        {
            ItemPriceText.text = "ERROR";
            buyButton.mayClick = false;
        }
        
        
    }

    public void Buy()
    {
        TicketShopController.BuyItem(Item);
        StartCoroutine(closeDown());
    }

    /// <summary>
    /// The popup is hidden after a short wait rather than at once, and it is recorded as the last
    /// clicked object first.
    /// </summary>
    private IEnumerator closeDown()
    {
        yield return Yielders.Get(0.02f);
        Player.lastGameObjectClicked = gameObject;
        gameObject.SetActive(false);
    }
}
