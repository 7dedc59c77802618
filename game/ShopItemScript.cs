/*
 * Drives one row of the shop list: it shows an item's name, amount, price and optional ribbon, and
 * starts an in-app purchase when its buy button is pressed. ShopPopupScript fills each cloned row
 * with SetCoinShopItem or SetTicketShopItem, which also store the IAPType that Buy later looks up.
 */
using System;
using TMPro;
using UnityEngine;

public class ShopItemScript : MonoBehaviour
{
	public ShopPopupScript ShopPopup;
	public TextMeshPro ItemNameText;
	public TextMeshPro ItemAmountText;
	public TextMeshPro ItemPriceText;
	public SpriteRenderer ItemImage;
	public GameObject ItemGreenRibbon;
	public GameObject ItemPurpleRibbon;
	public TextMeshPro ItemRibbonText;

	public IAPTypes IAPType;

	public void Buy()
	{
		// Buy does nothing when the IAP manager or the product is missing. Otherwise the popup's
		// loading overlay stays up until the purchase callback hides it and shows the completed or
		// cancelled panel.
		if (IAPManager.Instance != null)
		{
			var product = IAPManager.Instance.GetProduct(IAPType);
			if (product != null)
			{
				ShopPopup.ShowLoading();

				IAPManager.Buy(product.ProductId, (success, msg) =>
				{
					ShopPopup.HideLoading();
					if (success)
					{
						ShopPopup.ShowPurchaseCompleted();
					}
					else
					{
						ShopPopup.ShowPurchaseCancelled();
					}
				});
			}
		}
	}

	public void SetCoinShopItem(CoinShopItem csi)
	{
		IAPType = csi.IAPType;
		ItemNameText.text = csi.LocalName;
		ItemAmountText.text = (csi.LocalCoinsText + string.Empty);
		// The price comes from the store product when one is known; otherwise "?" is shown.
		if (IAPManager.Instance != null && IAPManager.Instance.GetProduct(csi.IAPType) != null)
			ItemPriceText.text = IAPManager.Instance.GetProduct(csi.IAPType).PriceText;
		else
			ItemPriceText.text = "?";
		
		// ribbon
		if (!string.IsNullOrEmpty(csi.LocalTagName))
		{
			// Colour names match case-sensitively, and any other colour leaves both ribbons as the
			// template had them.
			if (csi.TagColor.Equals("GREEN"))
			{
				ItemGreenRibbon.SetActive(true);
				ItemPurpleRibbon.SetActive(false);
				ItemRibbonText.text = csi.LocalTagName;
			}
			else if (csi.TagColor.Equals("PURPLE"))
			{
				ItemGreenRibbon.SetActive(false);
				ItemPurpleRibbon.SetActive(true);
				ItemRibbonText.text = csi.LocalTagName;
			}
		}
	}

	public void SetTicketShopItem(TicketShopItem tsi)
	{
		IAPType = tsi.IAPType;
		ItemNameText.text = tsi.LocalName;
		ItemAmountText.text = (tsi.LocalTicketsText + string.Empty);
		if (IAPManager.Instance != null && IAPManager.Instance.GetProduct(tsi.IAPType) != null)
			ItemPriceText.text = IAPManager.Instance.GetProduct(tsi.IAPType).PriceText;
		else
			ItemPriceText.text = "?";

		// ribbon
		if (!string.IsNullOrEmpty(tsi.LocalTagName))
		{
			if (tsi.TagColor.Equals("GREEN"))
			{
				ItemGreenRibbon.SetActive(true);
				ItemPurpleRibbon.SetActive(false);
				ItemRibbonText.text = tsi.LocalTagName;
			}
			else if (tsi.TagColor.Equals("PURPLE"))
			{
				ItemGreenRibbon.SetActive(false);
				ItemPurpleRibbon.SetActive(true);
				ItemRibbonText.text = tsi.LocalTagName;
			}
		}
	}
}
