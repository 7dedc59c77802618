/*
 * Popup that sells one item for coins and, when the backpack lacks space, offers the next backpack
 * upgrade first. The item id and flags travel through ParameterPassing from ShowBuyItemPopup to
 * Awake, and Start loads the item info and checks capacity against CurrencyManager. If the item
 * would overflow the backpack, the popup switches to the backpack item and keeps the original in
 * oldItemId. After the backpack purchase it refreshes CurrencyManager, waits for it and reloads
 * the original item. A normal purchase posts results through ParameterPassing and closes, and
 * Closing runs the static Callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BuyItemPopup : MonoBehaviour
{
    public long ItemId;
    /// <summary>
    /// Nonzero only while the popup shows a backpack upgrade in place of the item first requested.
    /// </summary>
    private long oldItemId;

    public bool Consumable;
    public bool IsBackPack;
    public bool AutoConsume;

    public TextMeshPro ItemDescriptionText;

    public TextMeshPro ItemPriceText;
    public StreetItemButton ItemContainer;

    public GameObject LoadingContainer;

    public GameObject BuyButton;

    private int coinsPrice;

    /// <summary>
    /// Static, so it outlives popup instances; Closing runs it once and clears it.
    /// </summary>
    public static Action Callback;

    public static void ShowBuyItemPopup(long itemId, bool consumable, bool isBackpack = false, bool autoConsume = false)
    {
        ParameterPassing.PutParameter("item_id", itemId + string.Empty);
        // The flags travel as "1" or "0" strings, and Awake turns them back into booleans.
        ParameterPassing.PutParameter("consumable", consumable ? "1" : "0");
        ParameterPassing.PutParameter("is_backpack", isBackpack ? "1" : "0");
        ParameterPassing.PutParameter("auto_consume", autoConsume ? "1" : "0");

        PopupsManager.Instance.ShowPopup("BuyItemPopup", true, true);
    }

    void Awake()
    {
        Dictionary<string, string> paramBundle = ParameterPassing.GetParameterBundle();

        if (paramBundle != null)
        {
            if (paramBundle.ContainsKey("item_id"))
            {
                if (!long.TryParse(paramBundle["item_id"], out ItemId))
                {
                    Destroy(this.gameObject);
                }

                // Requires these three keys whenever item_id is present, because int.Parse throws
                // on a missing or non-numeric value.
                Consumable = int.Parse(paramBundle["consumable"]) == 1;
                IsBackPack = int.Parse(paramBundle["is_backpack"]) == 1;
                AutoConsume = int.Parse(paramBundle["auto_consume"]) == 1;
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        if (ItemId > 0)
        {
            loadItem();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// BackpackFullText replaces the description with a no-space message. It is used when this call
    /// loads a backpack shown in place of the requested item.
    /// </summary>
    void loadItem(bool BackpackFullText = false)
    {
        ShowLoading();

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("i", ItemId + string.Empty);

        string scriptUrl = "get_item_info.php";

        WwwManager.DoPost(WwwManager.API_URL + scriptUrl, postData, results =>
        {
            if (results != null)
            {
                IDictionary dict = (IDictionary) MiniJSON.Json.Deserialize(results);

                if (dict.Contains("success"))
                {
                    bool success = (bool) dict["success"];

                    if (success)
                    {
                        IDictionary data = (IDictionary) dict["data"];

                        string imageUrl = data["image_url"] + string.Empty;
                        string itemName = data["name"] + string.Empty;
                        string itemDescription = data["description"] + string.Empty;
                        int userAmount = 0;
                        int.TryParse(data["user_amount"] + string.Empty, out userAmount);
                        int.TryParse(data["coins_price"] + string.Empty, out coinsPrice);
                        int backpackSize = 0;
                        int.TryParse(data["backpack_size"] + string.Empty, out backpackSize);

                        // Example: 18 owned plus an item of size 3 against a capacity of 20 gives
                        // 21 > 20, so the popup switches to the next backpack. Loads of a backpack
                        // skip this test, which keeps the swapped-in backpack from recursing
                        // again.
                        if (!IsBackPack && CurrencyManager.OwnedItemsSize + backpackSize > CurrencyManager.BackpackCapacity)
                        {
                            // With NextBackpackId at 0 there is nothing to upgrade to, so the item
                            // keeps its image and price but the buy button is hidden.
                            if (CurrencyManager.NextBackpackId == 0)
                            {
                                ItemDescriptionText.text = I2.Loc.ScriptLocalization.Get("Buy item/BUY_ITEM_FULL_BACKPACK_CANT_UPGRADE");

                                BuyButton.SetActive(false);
                            }
                            else
                            {
                                oldItemId = ItemId;
                                ItemId = CurrencyManager.NextBackpackId;
                                IsBackPack = true;

                                // Loads the backpack recursively, and the return keeps the
                                // original item's data from filling the UI.
                                loadItem(true);

                                return;
                            }
                        }
                        else
                        {
                            if (BackpackFullText)
                            {
                                ItemDescriptionText.text = I2.Loc.ScriptLocalization.Get("Buy item/BUY_ITEM_NO_SPACE_TEXT");
                            }
                            else
                            {
                                ItemDescriptionText.text = itemDescription + string.Empty;
                            }

                            BuyButton.gameObject.SetActive(true);
                        }

                        ItemPriceText.text = coinsPrice + string.Empty;
                        ItemContainer.SetItem(imageUrl, ItemId, userAmount, false);

                        HideLoading();
                    }
                    else
                    {
                        Destroy(this.gameObject);
                    }
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }
            else
            {
                Destroy(this.gameObject);
            }
        });
    }

    public void HideLoading()
    {
        LoadingContainer.SetActive(false);
    }

    public void ShowLoading()
    {
        LoadingContainer.SetActive(true);
    }

    /// <summary>
    /// Stops repeated taps from starting a second purchase before the first reply arrives; it is
    /// cleared when Item.Buy calls back.
    /// </summary>
    private bool buying;
    public void Buy()
    {
        if (buying)
        {
            return;
        }

        buying = true;

        LoadingContainer.GetComponent<SpriteRenderer>().enabled = true;
        ShowLoading();

        StartCoroutine(buyItem());
    }

    IEnumerator buyItem()
    {
        yield return Yielders.Get(0.5f);
        Item.Buy(ItemId, (success, code) =>
        {
            buying = false;

            if (success)
            {
                if (code == 0)
                {
                    CurrencyManager.RefreshCoinsAndTickets(null);

                    if (ItemId == 1)
                    {
                        PlayerPrefs.SetInt("MENU_BACKPACK", 1);
                    }

                    // A backpack was bought in place of the item. The original id is restored and
                    // reloaded once CurrencyManager has refreshed, so the capacity check runs
                    // against the new capacity.
                    if (oldItemId > 0)
                    {
                        ItemId = oldItemId;
                        oldItemId = 0;

                        IsBackPack = false;
                        CurrencyManager.Instance.Refresh();
                        StartCoroutine(waitForCurrencyManager());
                    }
                    else
                    {
                        HideLoading();

                        ParameterPassing.PutResult("refresh_achievements", "1");
                        ParameterPassing.PutResult("item_bought", "1");
                        ParameterPassing.PutResult("item_id", ItemId + string.Empty);

                        GetComponent<Popup>().Close();
                    }
                }
                else if (code == 1)
                {
                    HideLoading();
                }
                else if (code == 2)
                {
                    HideLoading();

                    // Passes the shortfall: a 500-coin price with 320 coins asks for 180 more.
                    CurrencyManager.ShowInsufficientCoinsPopUp(coinsPrice - CurrencyManager.Coins);
                }
            }
        }, AutoConsume);
    }

    /// <summary>
    /// Reloads the current ItemId, which is the backpack while a switch is active.
    /// </summary>
    public void RefreshPopup()
    {
        if (ItemId > 0)
        {
            loadItem(false);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void Closing()
    {
        if (Callback != null)
        {
            Callback();
            Callback = null;
        }
    }


    /// <summary>
    /// Polls every quarter second until CurrencyManager.Loading clears, then reloads without the
    /// no-space text so the restored item shows its own description.
    /// </summary>
    IEnumerator waitForCurrencyManager()
    {
        while (CurrencyManager.Loading)
        {
            yield return Yielders.Get(0.25f);
        }
        print(CurrencyManager.NextBackpackId);
        loadItem();
    }
}
