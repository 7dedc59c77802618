using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

public class StoreController : MonoBehaviour
{

    public Store store;
    public GameObject Content;

    public GameObject storeItemLink;

    public GameObject itemsLink;
    public GameObject itemDragAreaGo;

    public GameObject[] RecommendedItems;
    public GameObject[] PopularItems;
    public GameObject[] PremiumItems;

    public GameObject popUpInsufficientSpace;
    public GameObject popUpInsufficientCoins;
    public GameObject popUpBuyConfirmation;

    public TextMeshPro SelectedItemName;
    public TextMeshPro SelectedItemDescription;
    public TextMeshPro SelectedItemPrice;
    public GameObject SelectedItemImage;
    public GameObject SelectedItemCoinsImage;
    public GameObject SelectedItemTypeImage;
    public GameObject BuyButtonActive;
    public GameObject BuyButtonInactive;

    private void Start()
    {
        store = new Store();
        store.Load(delegate(bool success)
        {
            if (success) StartCoroutine(render()); else Destroy(gameObject);
        });
    }

    private IEnumerator render()
    {
        if (store.items.Count == 0)
        {
            Destroy(gameObject);
            yield break;
        }

        Content.SetActive(true);

        //--------------------
        //Items section top
        //--------------------

        for (int i = 0; i < store.itemsRecommended.Count; i++)
        {

            Item item = store.itemsRecommended[i];
            GameObject go = RecommendedItems[i];
            go.SetActive(true);
            StoreItemScript storeItem = go.GetComponent<StoreItemScript>();
            storeItem.SetItem(item);
            yield return null;
        }

        //--------------------
        //Items section popular
        //--------------------

        for (int i = 0; i < store.itemsPopular.Count; i++)
        {
            Item item = store.itemsPopular[i];
            GameObject go = PopularItems[i];
            go.SetActive(true);
            StoreItemScript storeItem = go.GetComponent<StoreItemScript>();
            storeItem.SetItem(item);
            yield return null;
        }
        //--------------------
        //Items section premium
        //--------------------

        for (int i = 0; i < store.itemsPremium.Count; i++)
        {
            Item item = store.itemsPremium[i];
            GameObject go = PremiumItems[i];
            go.SetActive(true);
            StoreItemScript storeItem = go.GetComponent<StoreItemScript>();
            storeItem.SetItem(item);
            yield return null;
        }
        //--------------------
        //Items section
        //--------------------

        for (int i = 0; i < store.items.Count; i++)
        {

            Item item = store.items[i];
            GameObject go = Instantiate(storeItemLink);
            int xRowIndex = (i) % 4;
            int yRowIndex = (i) / 4;
            go.transform.position = new Vector3(-4.62f + (3.06f * xRowIndex), -9.43f - (2.77f * yRowIndex), go.transform.position.z);
            go.transform.SetParent(itemsLink.transform, false);
            go.SetActive(true);
            StoreItemScript storeItem = go.GetComponent<StoreItemScript>();
            storeItem.SetItem(item);
            yield return null;
        }
    }

    public void ShowInsufficientSpacePopUp()
    {
        popUpInsufficientSpace.SetActive(true);
    }

    ///<summary>
    ///   <para>shows a PopUp for each item received from the shopping site</para>
    ///</summary>
    public void ShowItemBoughtPopUp(Item item)
    {
        ReceivedItemScript.ReceivedItem(item.Id, ReceivedItemType.ITEM, true);
    }

    public void ShowBuyConfirmation(Item item)
    {
        popUpBuyConfirmation.SetActive(true);
        popUpBuyConfirmation.GetComponent<StoreBuyConfirmationPopupScript>().SetItem(item);

    }

    public void SelectedItem(StoreItemScript item)
    {
        SelectedItemImage.GetComponent<SpriteRenderer>().sprite = item.item.ImageSprite;
        SelectedItemName.text = item.item.LocalName;
        SelectedItemDescription.text = item.item.LocalDescription;
        SelectedItemPrice.text = (item.item.CoinsPrice == 0 ? ScriptLocalization.Get("Common texts/COMMON_FREE") : item.item.CoinsPrice + string.Empty);
        SelectedItemCoinsImage.SetActive(true);
        SelectedItemTypeImage.SetActive(true);
        SelectedItemPrice.gameObject.SetActive(true);
        SelectedItemTypeImage.GetComponent<SpriteRenderer>().sprite = item.item.GetItemTypeSprite();
        BuyButtonActive.SetActive(true);
        BuyButtonActive.GetComponent<StoreBuyButton>().item = item.item;
        BuyButtonInactive.SetActive(false);
    }

    public void BuyItem(Item item)
    {
#if UNITY_IPHONE || UNITY_ANDROID
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
#endif
        Handheld.StartActivityIndicator();

        Item.Buy(item.Id, delegate (bool success, int code) {

            Handheld.StopActivityIndicator();
            if (success)
            {
                if (code == 0)
                {
                    if (item.Id == 1)
                    {
                        PlayerPrefs.SetInt("MENU_BACKPACK", 1);
                    }
                    ParameterPassing.PutResult("refresh_achievements", "1");
                    ShowItemBoughtPopUp(item);
                }
                else if (code == 1)
                {
                    ShowInsufficientSpacePopUp();
                }
                else if (code == 2)
                {
                    CurrencyManager.ShowInsufficientCoinsPopUp(item.CoinsPrice - CurrencyManager.Coins);
                }
            }

        });
    }
}
