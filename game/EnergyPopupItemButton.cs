/*
 * One item entry in the energy popup. SetItem stores the item id, starts the asynchronous image
 * load and applies the owned state. SetItemOwned switches between the bought visuals and the buy
 * visuals. A click opens the buy-item popup, but only for items that are not owned.
 */
using UnityEngine;

public class EnergyPopupItemButton : MonoBehaviour
{
    public AsyncImageScript ImageScript;
    public long ItemId;
    public bool Owned;
    public SpriteRenderer OwnedButtonBackground;
    public SpriteRenderer ButtonBackground;
    public SpriteRenderer Button;
    public GameObject BuySymbol;
    public GameObject BoughtSymbol;

    public void SetItem(string imageUrl, long itemId, bool owned)
    {
        ItemId = itemId;
        Owned = owned;
        ImageScript.LoadImage(imageUrl);
        SetItemOwned(owned);        
    }

    /// <summary>
    /// Can be called on its own to change the owned state without reloading the image.
    /// </summary>
    public void SetItemOwned(bool owned)
    {
        Owned = owned;
        if (owned)
        {
            BoughtSymbol.SetActive(true);
            BuySymbol.SetActive(false);
            ButtonBackground.enabled = false;
            Button.enabled = false;
            OwnedButtonBackground.enabled = true;
        }
        else
        {
            BuySymbol.SetActive(true);
            BoughtSymbol.SetActive(false);
            ButtonBackground.enabled = true;
            Button.enabled = true;
            OwnedButtonBackground.enabled = false;
        }
    }

    void Clicked()
    {
        // Clicks on items that are already owned are ignored.
        if (!Owned)
        {            
            BuyItemPopup.ShowBuyItemPopup(ItemId, false);
        }
    }
}
