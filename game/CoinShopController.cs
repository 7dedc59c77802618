/*
 * Loads a CoinShop catalogue and, only when the load reports success, builds one prefab copy per
 * item under ShopItemsContainer, one item per frame, and then reveals Container. If the load
 * fails, the whole object is destroyed. While it lays out the items, it checks whether the
 * player's tickets cover at least one item's TicketsCost and opens the low-tickets warning if none
 * is covered. ShowItemBoughtPopUp, ShowItemConfirmationPopUp and BuyItem are the entry points for
 * the buy flow. BuyItem calls the item's Buy; on success with code "0" it shows the bought popup
 * and records a "refresh_achievements" result through ParameterPassing.
 */
using I2.Loc;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinShopController : MonoBehaviour
{
    public Sprite activeBuyButtonSprite;
    public Sprite inactiveBuyButtonSprite;

    public GameObject Container;
    public GameObject ShopItemsContainer;
    public GameObject CoinShopItemPrefab;
    public GameObject popUpItemBought;
    public GameObject warningLowTicketsPopUp;
    public GameObject popUpBuyConfirmation;

    public CoinShop CoinShop;

    /// <summary>
    /// Grid spacing in ShopItemsContainer's local units: xDiff is the step between columns and
    /// yDiff is the y offset of the second row.
    /// </summary>
    private float xDiff = 5.55f;
    private float yDiff = -4.17f;
    
	void Start () {
        CoinShop = new CoinShop();
        // render starts only inside the callback, so coinShopItems is read only after Load has
        // reported success.
        CoinShop.Load(delegate (bool success)
        {
            if (success)
            {
                StartCoroutine(render());
            }
            else
            {
                Destroy(gameObject);
            }
        });
    }

    /// <summary>
    /// Coroutine that yields once per item, so the instantiation cost is spread over several frames
    /// instead of one.
    /// </summary>
    IEnumerator render()
    {
        // With an empty catalogue nothing is built, Container is not activated and the warning is
        // not shown.
        if (CoinShop.coinShopItems.Count > 0)
        {
            bool couldAffordOneOption = false;

            for (var i = 0; i < CoinShop.coinShopItems.Count; i++)
            {
                var coinShopItem = CoinShop.coinShopItems[i];

                GameObject shopItemObject = GameObject.Instantiate(CoinShopItemPrefab);
                shopItemObject.SetActive(true);
                // Setting transform.parent keeps the world transform, so the local position and
                // scale are assigned afterwards from the prefab's own values.
                shopItemObject.transform.parent = ShopItemsContainer.transform;

                // The layout has three columns: for index 4, x = (4 % 3) * 5.55 = 5.55, and since
                // 4 > 2, y = -4.17. Every index above 2 takes the second row's y.
                float x = (i % 3) * xDiff;
                float y = (i > 2) ? yDiff : 0;
                float z = CoinShopItemPrefab.transform.localPosition.z;
                shopItemObject.transform.localPosition = new Vector3(x, y, z);
                shopItemObject.transform.localScale = CoinShopItemPrefab.transform.localScale;

                CoinShopItemScript itemScript = shopItemObject.GetComponent<CoinShopItemScript>();
                itemScript.Item = coinShopItem;
                itemScript.ItemNameText.text = coinShopItem.LocalName;
                itemScript.ItemCostGainText.text = coinShopItem.LocalCoinsText + "";
                // Every buy button starts with the inactive sprite, whether or not the player can
                // afford the item.
                itemScript.ItemBuyButton.GetComponent<SpriteRenderer>().sprite = inactiveBuyButtonSprite;
                // One affordable item is enough to suppress the low-tickets warning later on.
                if (CurrencyManager.Tickets >= coinShopItem.TicketsCost)
                {
                    couldAffordOneOption = true;
                }

                if (string.IsNullOrEmpty(coinShopItem.LocalTagName))
                {
                    itemScript.ItemTagImage.SetActive(false);
                }
                else
                {
                    itemScript.ItemTagImage.gameObject.SetActive(true);
                    itemScript.ItemTagText.text = coinShopItem.LocalTagName;
                }

                yield return null;
            }

            // The low-tickets warning shows when the player's tickets pay for none of the items.
            if (!couldAffordOneOption)
            {
                warningLowTicketsPopUp.SetActive(true);
            }

            // Container is shown only after all items are placed, so the player never sees a
            // half-built grid.
            Container.SetActive(true);
        }

        yield return null;
    }

    public void ShowItemBoughtPopUp(CoinShopItem item)
    {
        popUpItemBought.SetActive(true);
        popUpItemBought.GetComponent<CoinsBoughtPopupScript>().SetItem(item);
    }

    public void ShowItemConfirmationPopUp(CoinShopItem item)
    {
        popUpBuyConfirmation.SetActive(true);
        popUpBuyConfirmation.GetComponent<BuyConfirmationPopupScript>().SetItem(item);
    }

    public void BuyItem(CoinShopItem item)
    {
        // Only a successful purchase with code "0" changes anything here; code "1" and failed
        // purchases leave the UI as it is.
        item.Buy(delegate (bool success, string code)
        {
            if (success)
            {
                if(code == "0")
                {
                    ShowItemBoughtPopUp(item);
                    ParameterPassing.PutResult("refresh_achievements", "1");
                }
                else if (code == "1")
                {

                }
            }
        });
    }
}
