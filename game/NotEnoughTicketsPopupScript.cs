/*
 * Runs a popup that offers ticket packs when the player lacks tickets. Start reads the required
 * amount from ParameterPassing, and loadProduct then asks the server for an "enough" product and
 * an optional "valueable" one. It fills their name, ticket and price labels, and only after that
 * reveals Container. A missing amount, a failed request or an unsuccessful response destroys the
 * popup instead. The buy methods, called by NotEnoughTicketsBuyButtonScript, use the store
 * products cached by loadProduct and switch the loading, cancelled and completed overlays around
 * IAPManager.Buy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

//---------------------------------------------
// NotEnoughTicketsPopupScript.cs -
// Purpose: handles whole not enough tickets popup feature
//---------------------------------------------
public class NotEnoughTicketsPopupScript : MonoBehaviour 
{
	public GameObject Container;
	public GameObject LoadingContainer;
	public GameObject PurchaseCancelledContainer;
	public ShopPurchaseCompletedScript PurchaseCompletedContainer;

	public TextMeshPro CurrentAmountText;

	public Sprite[] ProductImages;

	[Header("Enough item")]
	public TextMeshPro EnoughItemNameText;
	public TextMeshPro EnoughItemTicketsText;
	public TextMeshPro EnoughItemPriceText;

	public SpriteRenderer EnoughItemSprite;

	[Header("Valueable item")]
	public TextMeshPro ValueableItemNameText;
	public TextMeshPro ValueableItemTicketsText;
	public TextMeshPro ValueableItemPriceText;

	public SpriteRenderer ValueableItemSprite;

	/// <summary>
	/// Ticket amount taken from the parameter bundle and sent to the server under key a.
	/// </summary>
	private int amount = 0;
	/// <summary>
	/// Store products matched from the server's SKUs. Each is null when IAPManager is absent or has
	/// no match, which makes the matching buy method destroy the popup.
	/// </summary>
	private IAPBpProduct enoughBpProduct;
	private IAPBpProduct valueableBpProduct;
	/// <summary>
	/// Original loading scale, captured in Start before HideLoading can shrink it to zero, so that
	/// ShowLoading can restore it.
	/// </summary>
	private Vector3 loadingScale = Vector3.one;

	private void Start () 
	{
		loadingScale = LoadingContainer.gameObject.transform.localScale;
		Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();
		// The bundle is cleared right after reading, so its parameters are consumed only once.
		ParameterPassing.ClearParameters();
		
		int tmpInt;
		if(parameterBundle != null && parameterBundle.ContainsKey("amount") && int.TryParse(parameterBundle["amount"], out tmpInt))
		{
			amount = tmpInt;
			loadProduct();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	//---------------------------------------------------------------------
	// loadProduct() -
	// Purpose: loads valueable and enough products for requested amount
	//---------------------------------------------------------------------
	private void loadProduct()
	{
		// paramters
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("a", amount + "");

		// handle post
		WwwManager.DoPost(WwwManager.API_URL + "get_ticket_product_by_amount.php", parameters, (results) =>
		{
			if(results != null)
			{
				// deserialize results
				IDictionary responseFields = (IDictionary)MiniJSON.Json.Deserialize(results);
				
				// if success
				if(responseFields.Contains("success") && (bool)responseFields["success"])
				{
					CurrentAmountText.text = CurrencyManager.Tickets + "";
					
					IDictionary dataObject = (IDictionary)responseFields["data"];
					IDictionary enoughData = (IDictionary)dataObject["enough"];

					int enoughIndex = 0;
					// A missing or non-numeric index leaves 0, and an index outside ProductImages
					// also falls back to 0, so image 0 is the default.
					int.TryParse(enoughData["product_index"] + "", out enoughIndex);

					EnoughItemNameText.text = enoughData["local_name"] + "";
					EnoughItemTicketsText.text = enoughData["local_tickets_text"] + "";

					if(enoughIndex < 0 || enoughIndex >= ProductImages.Length)
					{
						enoughIndex = 0;
					}

					EnoughItemSprite.sprite = ProductImages[enoughIndex];

					// The price prefers the store product's PriceText and falls back to the
					// server's price string when IAPManager or the product is missing.
					IAPTypes enoughSkuIAPType = IAPManager.GetIAPType(enoughData["android_sku"] + "");
					if(IAPManager.Instance != null)
					{
						enoughBpProduct = IAPManager.Instance.GetProduct(enoughSkuIAPType);
						if(enoughBpProduct != null)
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

					// if any valuable product available
					if(dataObject["valueable"] != null)
					{
						IDictionary valueableData = (IDictionary)dataObject["valueable"];

						int valueableIndex = 0;
						int.TryParse(valueableData["product_index"] + "", out valueableIndex);

						ValueableItemNameText.text = valueableData["local_name"] + "";
						ValueableItemTicketsText.text = valueableData["local_tickets_text"] + "";
						
						if(valueableIndex < 0 || valueableIndex >= ProductImages.Length)
						{
							valueableIndex = 0;
						}
						
						ValueableItemSprite.sprite = ProductImages[valueableIndex];
						
						IAPTypes valueableSkuIAPType = IAPManager.GetIAPType(valueableData["android_sku"] + "");
						if(IAPManager.Instance != null)
						{
							valueableBpProduct = IAPManager.Instance.GetProduct(valueableSkuIAPType);
							if(valueableBpProduct != null)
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

					// The popup becomes visible only after the offers have been filled.
					Container.SetActive(true);
				}
				else
				{
					Destroy(gameObject);
				}
			}
			else
			{
				Destroy(gameObject);
			}
		}, false);
	}

	#region Buy Methods

	public void BuyEnoughProduct()
	{

		if(enoughBpProduct != null)
		{
			ShowLoading();
			// On success the popup closes through its Popup component. On failure the cancelled
			// overlay is shown and the popup stays open.
			IAPManager.Buy(enoughBpProduct.ProductId, (success, message) =>
			              {
				HideLoading();
				if(success) 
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

	public void BuyValueableProduct()
	{
		if(valueableBpProduct != null)
		{
			ShowLoading();
			// Same flow as BuyEnoughProduct, using the valuable product's id.
			IAPManager.Buy(valueableBpProduct.ProductId, (success, message) =>
			              {
				HideLoading();
				if(success) 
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

	#endregion

	#region Loading Animations

	public void HideLoading()
	{
		// Slides the loading overlay to y -10 while shrinking it to zero over 0.58 s, then
		// deactivates it once that time has passed.
		Vector3 hideToPosition = new Vector3(0.0f, -10.0f, LoadingContainer.gameObject.transform.localPosition.z);
		StartCoroutine(HideLoadingAnimation(hideToPosition));
	}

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
		LoadingContainer.gameObject.transform.localScale = loadingScale;
		// Recentres the overlay and restores its scale, because HideLoading left it moved and
		// scaled to zero.
		LoadingContainer.gameObject.transform.position = new Vector3(0.0f, 0.0f, LoadingContainer.gameObject.transform.position.z);
	}

	#endregion

	#region Purchase Cancelled Methods

	public void HidePurchaseCancelled()
	{
		// The close bool drives the animator. ShowPurchaseCancelled sets it back to false after
		// activating the container.
		PurchaseCancelledContainer.GetComponent<Animator>().SetBool("close", true);
	}
	
	public void ShowPurchaseCancelled()
	{
		PurchaseCancelledContainer.SetActive(true);
		PurchaseCancelledContainer.GetComponent<Animator>().SetBool("close", false);
	}

	#endregion

	#region Purchase Completed Methods

	public void HidePurchaseCompleted()
	{
		PurchaseCompletedContainer.GetComponent<Animator>().SetBool("close", true);
	}

	public void ShowPurchaseCompleted()
	{
		// The completed overlay's Show coroutine runs on this popup's MonoBehaviour.
		StartCoroutine(PurchaseCompletedContainer.Show());
	}

	#endregion
}
