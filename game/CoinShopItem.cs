/*
 * Describes one coin pack offered in the shop and links it to an in-app purchase product. Setting
 * either store SKU also resolves IAPType through IAPManager, so whichever SKU is assigned last
 * decides the product that GetProduct and Buy look up.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using TMPro;

public class CoinShopItem {

	public long Id;
	public int Coins;
	public int TicketsCost;
	public string Name;
	public string LocalName;
	public string LocalTagName;
	public string LocalCoinsText;
	public string TagColor;

	public IAPTypes IAPType;


	private string androidSku;

	public string AndroidSku {
		get {
			return androidSku;
		}
		set {
			androidSku = value;
			IAPType = IAPManager.GetIAPType (androidSku);
		}
	}

	private string iosSku;

	public string IosSku {
		get {
			return iosSku;
		}
		set {
			iosSku = value;
			IAPType = IAPManager.GetIAPType (iosSku);
		}
	}
	public string FacebookUrl;

	public IAPBpProduct GetProduct() {
		// Returns null while no IAPManager instance exists.
		return (IAPManager.Instance != null) ? IAPManager.Instance.GetProduct (IAPType) : null;
	}

	/// <summary>
	/// When the manager has no product for IAPType, the callback gets false and a message, and no
	/// purchase starts.
	/// </summary>
	public void Buy(Action<bool, string> callback) {
		if (IAPManager.Instance.GetProduct(IAPType) != null) {
			IAPManager.Buy (IAPManager.Instance.GetProduct(IAPType).ProductId, callback);
		} else {
			callback(false, "No product found");
		}
	}
}
