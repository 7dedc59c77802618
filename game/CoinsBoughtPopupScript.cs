/*
 * Fills the item-bought popup's name and coin texts from a CoinShopItem; CoinShopController
 * activates the popup before it calls SetItem.
 */
using TMPro;
using UnityEngine;

public class CoinsBoughtPopupScript : MonoBehaviour
{
    public CoinShopController CoinShopController;
    public TextMeshPro ItemNameText;
    public TextMeshPro ItemCoinsText;
    public SpriteRenderer ItemSprite;

    public CoinShopItem Item;

    public void SetItem(CoinShopItem item)
    {
        Item = item;

        ItemNameText.text = item.LocalName;
        ItemCoinsText.text = item.LocalCoinsText;
    }
}
