/*
 * Confirmation popup for a coin store purchase. SetItem shows the item's name, price and sprite
 * and arms the final button. Buy passes the item to the store controller and then hides the popup.
 */
using System.Collections;
using I2.Loc;
using TMPro;
using UnityEngine;

public class StoreBuyConfirmationPopupScript : MonoBehaviour
{
    public StoreController Controller;
    public TextMeshPro ItemNameText;
    public TextMeshPro ItemPriceText;
    public SpriteRenderer ItemSprite;
    public Item Item;
    public StoreBuyButtonFinal buyButton;


    public void SetItem(Item item)
    {
        Item = item;
        ItemNameText.text = item.LocalName;
        // A price of 0 shows the localized free text instead of the number.
        ItemPriceText.text = item.CoinsPrice == 0 ? ScriptLocalization.Get("Common texts/COMMON_FREE") : item.CoinsPrice + string.Empty;
        ItemSprite.sprite = item.ImageSprite;
        buyButton.mayClick = true;
    }

    public void Buy()
    {
        Controller.BuyItem(Item);
        StartCoroutine(closeDown());
    }

    private IEnumerator closeDown()
    {
        yield return Yielders.Get(0.02f);
        Player.lastGameObjectClicked = gameObject;
        gameObject.SetActive(false);
    }
}
