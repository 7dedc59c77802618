using System.Collections;
using UnityEngine;

public class TicketShopController : MonoBehaviour
{
    public GameObject Container;

    public GameObject ShopItemsContainer;
    public GameObject TicketShopItemPrefab;

    public Sprite activeBuyButtonSprite;
    public Sprite inactiveBuyButtonSprite;

    public GameObject popUpBuyConfirmation;
    public GameObject popUpItemBought;

    private TicketShop ticketShop;

    private float xDiff = 6.9375f;
    private float yDiff = -5.3250f;


    void Start()
    {
        ticketShop = new TicketShop();
        ticketShop.Load(delegate (bool success)
        {
            if (success)
            {
                StartCoroutine(render());
            } else
            {
                Destroy(gameObject);
            }
        });
    }

    private IEnumerator render()
    {
        if (ticketShop.ticketShopItems.Count > 0)
        {
            for (int i = 0; i < ticketShop.ticketShopItems.Count; i++)
            {
                TicketShopItem ticketShopItem = ticketShop.ticketShopItems[i];

                GameObject shopItemObject = Instantiate(TicketShopItemPrefab);
                shopItemObject.SetActive(true);
                shopItemObject.transform.parent = ShopItemsContainer.transform;

                float x = (i % 3) * xDiff;
                float y = i > 2 ? yDiff : 0;
                float z = TicketShopItemPrefab.transform.localPosition.z;

                shopItemObject.transform.localPosition = new Vector3(x, y, z); 
                shopItemObject.transform.localScale = TicketShopItemPrefab.transform.localScale;

                TicketShopItemScript itemScript = shopItemObject.GetComponent<TicketShopItemScript>();
                
                itemScript.Item = ticketShopItem;
                itemScript.ItemNameText.text = ticketShopItem.LocalName;
                itemScript.ItemTicketGainText.text = ticketShopItem.LocalTicketsText;
                if (ticketShopItem.GetProduct() != null)
                {
                    itemScript.ItemCostText.text = ticketShopItem.GetProduct().Price;
                    itemScript.ItemBuyButton.GetComponent<SpriteRenderer>().sprite = activeBuyButtonSprite;
                }
                else
                {
                    itemScript.ItemCostText.text = "Error";
                    itemScript.ItemBuyButton.GetComponent<SpriteRenderer>().sprite = inactiveBuyButtonSprite;
                }

                if (string.IsNullOrEmpty(ticketShopItem.LocalTagName))
                {
                    itemScript.ItemTagImage.SetActive(false);
                }
                else
                {
                    itemScript.ItemTagImage.gameObject.SetActive(true);
                    itemScript.ItemTagText.text = ticketShopItem.LocalTagName;
                }

                yield return null;
            }

            Container.SetActive(true);
        }

        yield return null;
    }

    public void ShowItemConfirmationPopUp(TicketShopItem item)
    {
        popUpBuyConfirmation.SetActive(true);
        popUpBuyConfirmation.GetComponent<BuyTicketsConfirmationPopupScript>().SetItem(item);
    }

    public void ShowItemBoughtPopUp(TicketShopItem ticketShopItem)
    {
        popUpItemBought.SetActive(true);
        popUpItemBought.GetComponent<TicketsBoughtPopupScript>().SetItem(ticketShopItem);
    }

    public void BuyItem(TicketShopItem item)
    {
#if UNITY_IPHONE || UNITY_ANDROID
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
#endif
        Handheld.StartActivityIndicator();

        item.Buy(delegate (bool success, string message) {

            Handheld.StopActivityIndicator();
            if (success)
            {
                ShowItemBoughtPopUp(item);
            }
        });
    }
}
