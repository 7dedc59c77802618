/*
 * Shows a coin top-up offer: Start reads an amount from the passed parameter bundle, posts it to
 * the server and fills an "enough" slot and an optional "valueable" slot with name, coin text,
 * image and price. A price comes from the IAP store product when one is found, else from the
 * server's text. The buy methods purchase the product found while loading, showing a loading
 * overlay until the callback, then close the popup or show the cancelled panel. A missing amount
 * or a failed response destroys the popup.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using TMPro;
using UnityEngine;


public class NotEnoughCoinsPopupScript : MonoBehaviour
{
    public GameObject Container;
    public GameObject LoadingContainer;
    public GameObject PurchaseCancelledContainer;
    public ShopPurchaseCompletedScript PurchaseCompletedContainer;
    public TextMeshPro CurrentAmountText;
    public Sprite[] ProductImages;
    
    [Header("Enough item")]
    public TextMeshPro EnoughItemNameText;
    public TextMeshPro EnoughItemCoinsText;
    public TextMeshPro EnoughItemPriceText;
    public SpriteRenderer EnoughItemSprite;
    
    [Header("Valueable item")]
    public TextMeshPro ValueableItemNameText;
    public TextMeshPro ValueableItemCoinsText;
    public TextMeshPro ValueableItemPriceText;
    public SpriteRenderer ValueableItemSprite;

    private int amount;
    
    private IAPBpProduct enoughBpProduct;
    private IAPBpProduct valueableBpProduct;
    /// <summary>
    /// Taken in Start before any hide animation shrinks the overlay to zero, so ShowLoading can put
    /// the real scale back.
    /// </summary>
    private Vector3 loadingScale = Vector3.one;

    private void Start()
    {
        loadingScale = LoadingContainer.gameObject.transform.localScale;
        var parameterBundle = ParameterPassing.GetParameterBundle();
        // The bundle is cleared as soon as it is read; from here on the value lives only in the
        // amount field.
        ParameterPassing.ClearParameters();

        // A null bundle, a missing key or a value that is not an integer, such as "12a", destroys
        // the popup without sending any request.
        if (parameterBundle != null
            && parameterBundle.ContainsKey("amount")
            && int.TryParse(parameterBundle["amount"], out amount))
        {
            loadProduct();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void loadProduct()
    {
        var parameters = new Dictionary<string, string>();
        // The amount goes to the server as a string under the key "a".
        parameters.Add("a", "" + this.amount);
        
        // Everything below runs in the response callback; Container is only shown after the enough
        // slot is filled.
        WwwManager.DoPost(WwwManager.API_URL + "get_coins_product_by_amount.php", parameters, results =>
        {
            if (results != null)
            {
                var data = (IDictionary) Json.Deserialize(results);

                if (data.Contains("success") && (bool)data["success"])
                {
                    CurrentAmountText.text = CurrencyManager.Coins + "";
                    
                    var productData = (IDictionary) data["data"];
                    var enoughData = (IDictionary) productData["enough"];

                    int index = 0;
                    // If product_index is missing or not a number, TryParse leaves index at 0.
                    int.TryParse(""+enoughData["product_index"], out index);
                        
                    EnoughItemNameText.text = enoughData["local_name"] + "";
                    EnoughItemCoinsText.text = enoughData["local_coins_text"] + "";

                    // Out-of-range indexes fall back to the first image: with 4 images, an index
                    // of 4 or -1 becomes 0.
                    if (index < 0 || index >= ProductImages.Length)
                    {
                        index = 0;
                    }

                    EnoughItemSprite.sprite = ProductImages[index];
                    
                    // The store product is looked up by its Android SKU; its PriceText is used
                    // only when both IAPManager.Instance and the product exist, otherwise the
                    // server's price text is shown.
                    var enoughIAPType = IAPManager.GetIAPType("" +enoughData["android_sku"]);
                    
                    if (IAPManager.Instance != null)
                    {
                        // This is the product BuyEnoughProduct buys later; if it stays null, that
                        // button destroys the popup instead.
                        enoughBpProduct = IAPManager.Instance.GetProduct(enoughIAPType);
                        
                        if (enoughBpProduct != null)
                        {
                            EnoughItemPriceText.text = enoughBpProduct.PriceText;
                        }
                        else
                        {
                            EnoughItemPriceText.text = enoughData["price"] + "";
                        }
                    }
                    else
                    {
                        EnoughItemPriceText.text = enoughData["price"] + "";
                    }

                    // The valueable offer is optional; when it is absent, its slot keeps its scene
                    // values and valueableBpProduct stays null.
                    if (productData["valueable"] != null)
                    {
                        var valueableData = (IDictionary) productData["valueable"];

                        int valueableIndex = 0;
                        int.TryParse(""+valueableData["product_index"], out valueableIndex);
                        
                        ValueableItemNameText.text = valueableData["local_name"] + "";
                        ValueableItemCoinsText.text = valueableData["local_coins_text"] + "";
                        
                        if (valueableIndex < 0 || valueableIndex >= ProductImages.Length)
                        {
                            valueableIndex = 0;
                        }
                        
                        ValueableItemSprite.sprite = ProductImages[valueableIndex];
                        
                        var iapType = IAPManager.GetIAPType("" + valueableData["android_sku"]);
                        
                        if (IAPManager.Instance != null)
                        {
                            valueableBpProduct = IAPManager.Instance.GetProduct(iapType);
                        
                            if (valueableBpProduct != null)
                            {
                                ValueableItemPriceText.text = valueableBpProduct.PriceText;
                            }
                            else
                            {
                                ValueableItemPriceText.text = valueableData["price"] + "";
                            }
                        }
                        else
                        {
                            ValueableItemPriceText.text = valueableData["price"] + "";
                        }
                    }

                    Container.SetActive(true);
                }
                else
                {
                    // A response whose success is missing or false removes the popup.
                    Destroy(gameObject);
                }
            }
            else
            {
                // A null result, as passed to the callback, also removes the popup.
                Destroy(gameObject);
            }
        }, false);
    }
    
    /// <summary>
    /// The overlay is hidden before the result is checked; success closes through the Popup
    /// component, and any failure, including a user cancel, shows the cancelled panel.
    /// </summary>
    public void BuyEnoughProduct()
    {
        if (enoughBpProduct != null)
        {
            ShowLoading();
        
            IAPManager.Buy(enoughBpProduct.ProductId, (success, message) =>
            {
                HideLoading();
            
                if (success)
                {
                    GetComponent<Popup>().Close();
                }
                else
                {
                    ShowPurchaseCancelled();
                }
            });
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Same flow as BuyEnoughProduct, using the product found for the valueable slot.
    /// </summary>
    public void BuyValueableProduct()
    {
        if (valueableBpProduct != null)
        {
            ShowLoading();
        
            IAPManager.Buy(valueableBpProduct.ProductId, (success, message) =>
            {
                HideLoading();

                if (success)
                {
                    GetComponent<Popup>().Close();
                }
                else
                {
                    ShowPurchaseCancelled();
                }
            });
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    public void HideLoading()
    {
        // The target is 10 units below the origin and keeps the overlay's current z.
        var newPos = new Vector3(0, -10, LoadingContainer.gameObject.transform.localPosition.z);

        StartCoroutine(HideLoadingAnimation(newPos));
    }
    
    /// <summary>
    /// Slides and shrinks the overlay at the same time over 0.58 s, then deactivates it after the
    /// yield, so ShowLoading has to reactivate it and reset scale and position.
    /// </summary>
    public IEnumerator HideLoadingAnimation(Vector3 ToPosition)
    {
        float animTime = 0.58f;
        
        LeanTween.move(LoadingContainer.gameObject, ToPosition, animTime).setEase(LeanTweenType.easeInOutCubic);
        LeanTween.scale(LoadingContainer.gameObject, Vector3.zero, animTime).setEase(LeanTweenType.easeOutCubic);
        yield return Yielders.Get(animTime);
        
        LoadingContainer.SetActive(false);
    }
    
    public void ShowLoading()
    {
        LoadingContainer.SetActive(true);
        // This undoes the slide and the shrink from HideLoading.
        LoadingContainer.gameObject.transform.localScale = loadingScale;
        LoadingContainer.gameObject.transform.position = new Vector3(0, 0,
            LoadingContainer.gameObject.transform.position.z);
    }
    
    public void HidePurchaseCancelled()
    {
        PurchaseCancelledContainer.GetComponent<Animator>().SetBool("close", true);
    }

    /// <summary>
    /// The object is activated before the Animator bool is cleared, so a panel closed earlier by
    /// HidePurchaseCancelled opens again.
    /// </summary>
    public void ShowPurchaseCancelled()
    {
        PurchaseCancelledContainer.SetActive(true);
        PurchaseCancelledContainer.GetComponent<Animator>().SetBool("close", false);
    }
    
    public void HidePurchaseCompleted()
    {
        PurchaseCompletedContainer.GetComponent<Animator>().SetBool("close", true);
    }

    public void ShowPurchaseCompleted()
    {
        // Show is a coroutine on the completed panel, so it runs under this popup's
        // StartCoroutine.
        StartCoroutine(PurchaseCompletedContainer.Show());
    }
}
