/*
 * Shows one coin-shop item for confirmation and completes the purchase. SetItem fills the labels
 * and re-arms the final buy button. That button's click calls Buy, which hands the item to the
 * controller and then hides the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class BuyConfirmationPopupScript : MonoBehaviour
{
    public CoinShopController CoinShopController;

    public TextMeshPro ItemNameText;
    public TextMeshPro ItemCoinsText;
    public TextMeshPro ItemPriceText;
    public SpriteRenderer ItemSprite;
    public CoinShopItem Item;

    public CoinShopBuyButtonFinal buyButton;

    public void SetItem(CoinShopItem item)
    {
        this.Item = item;
        ItemNameText.text = item.LocalName;
        ItemCoinsText.text = item.LocalCoinsText;
        ItemPriceText.text = "TODO";
        buyButton.mayClick = true;
    }

    public void Buy()
    {
        this.CoinShopController.BuyItem(this.Item);
        this.StartCoroutine(closeDown());
    }

    private IEnumerator closeDown()
    {
        yield return Yielders.Get(0.02f);
        // After the short delay, the popup is recorded as the last clicked object just before it
        // is deactivated.
        Player.lastGameObjectClicked = this.gameObject;
        this.gameObject.SetActive(false);
    }
}
