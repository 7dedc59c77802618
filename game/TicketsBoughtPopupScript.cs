/*
 * Popup shown by the ticket shop controller after a successful purchase. SetItem stores the item
 * and shows its localized name and ticket text.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class TicketsBoughtPopupScript : MonoBehaviour
{
    public TicketShopController TicketShopController;
    public TextMeshPro ItemNameText;
    public TextMeshPro ItemTicketsText;
    public SpriteRenderer ItemSprite;
    public TicketShopItem Item;


    public void SetItem(TicketShopItem item)
    {
        Item = item;
        ItemNameText.text = item.LocalName;
        ItemTicketsText.text = item.LocalTicketsText;
    }
}
