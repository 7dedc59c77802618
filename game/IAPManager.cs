/*
 * Sells the twelve consumable products of the skus table through Unity IAP and has the game server
 * credit each paid purchase. Init creates one persistent instance, registers every SKU and starts
 * the store's initialization. OnInitialized then stores the controller and extensions that
 * GetProduct, Buy and RestorePurchases need. Until it has run, those calls give null or report
 * failure. Buy keeps the caller's callback, and the store answers through ProcessPurchase or
 * OnPurchaseFailed, both of which reach the callback through answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;
using MiniJSON;

// In-app purchases through Unity IAP. Init() makes the persistent instance once the city has loaded.
public class IAPManager : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Set only by Init and kept across scene loads; a Buy before Init reports failure to its
	/// callback.
	/// </summary>
	public static IAPManager Instance;

	// Store SKUs (the server's android_sku) of each product kind.
	static readonly Dictionary<string, IAPTypes> skus = new Dictionary<string, IAPTypes>
	{
		{ "coins_small", IAPTypes.CoinsSmall },
		{ "coins_medium", IAPTypes.CoinsMedium },
		{ "coins_large", IAPTypes.CoinsLarge },
		{ "coins_ultra", IAPTypes.CoinsUltra },
		{ "tickets_small", IAPTypes.TicketsSmall },
		{ "tickets_medium", IAPTypes.TicketsMedium },
		{ "tickets_large", IAPTypes.TicketsLarge },
		{ "tickets_ultra", IAPTypes.TicketsUltra },
		{ "package_small", IAPTypes.PackageSmall },
		{ "package_medium", IAPTypes.PackageMedium },
		{ "package_large", IAPTypes.PackageLarge },
		{ "package_ultra", IAPTypes.PackageUltra }
	};

	/// <summary>
	/// Stays null if initialization fails, so the store then behaves as if it had not answered yet.
	/// </summary>
	private IStoreController controller;
	private IExtensionProvider extensions;
	/// <summary>
	/// Holds one pending purchase at a time; a second Buy replaces the first one's callback.
	/// </summary>
	private Action<bool, string> buyCallback;

	public static void Init()
	{
		if (Instance != null)
		{
			return;
		}
		GameObject go = new GameObject("IAPManager");
		DontDestroyOnLoad(go);
		Instance = go.AddComponent<IAPManager>();

		// Each SKU is registered as a consumable, so it can be bought again; the store answers
		// later through OnInitialized or OnInitializeFailed.
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (string sku in skus.Keys)
		{
			builder.AddProduct(sku, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(Instance, builder);
	}

	public static IAPTypes GetIAPType(string sku)
	{
		IAPTypes type;
		if (sku != null && skus.TryGetValue(sku, out type))
		{
			return type;
		}
		return IAPTypes.None;
	}

	// Null until the store has answered, or when the store does not sell that kind.
	public IAPBpProduct GetProduct(IAPTypes type)
	{
		if (controller == null)
		{
			return null;
		}
		// Each type has exactly one SKU in the table, so the first match is the only one.
		foreach (KeyValuePair<string, IAPTypes> pair in skus)
		{
			if (pair.Value == type)
			{
				Product product = controller.products.WithID(pair.Key);
				if (product == null || !product.availableToPurchase)
				{
					return null;
				}
				// The invariant culture keeps a decimal point whatever the device locale, e.g.
				// 0.99 rather than 0,99.
				return new IAPBpProduct
				{
					ProductId = pair.Key,
					Price = product.metadata.localizedPrice.ToString(CultureInfo.InvariantCulture),
					PriceText = product.metadata.localizedPriceString
				};
			}
		}
		return null;
	}

	// The callback gets whether the purchase was paid, and a message.
	public static void Buy(string productId, Action<bool, string> callback)
	{
		if (Instance == null || Instance.controller == null)
		{
			callback(false, "Store not initialized");
			return;
		}
		Instance.buyCallback = callback;
		Instance.controller.InitiatePurchase(productId);
	}

	public void RestorePurchases(Action<bool> callback)
	{
		if (extensions == null)
		{
			callback(false);
			return;
		}
		// Restoring goes through the Apple store extension; the callback gets its result.
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions(callback);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP initialization failed: " + error);
	}

	// Only a paid purchase gets here: the server credits the product, and the callers get its code ("0" = credited).
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("p", e.purchasedProduct.definition.id);
		WwwManager.DoPost(WwwManager.API_URL + "purchase_product.php", parameters, (string results) => {
			IDictionary response = results != null ? Json.Deserialize(results) as IDictionary : null;
			// A failed request, unreadable reply or missing code gives "-1".
			string code = response != null && response.Contains("code") ? response["code"] + string.Empty : "-1";
			// Coins and tickets are reloaded whatever the server answered.
			if (CurrencyManager.Instance != null)
			{
				CurrencyManager.Instance.Refresh(true);
			}
			else
			{
				CurrencyManager.RefreshCoinsAndTickets();
			}
			// The callback gets true only when success is true and the code is "0".
			answer(response != null && true.Equals(response["success"]) && code == "0", code);
		});
		// The store is told the purchase is done at once, before the server's reply arrives.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		answer(false, "Purchase failed: " + reason);
	}

	private void answer(bool success, string message)
	{
		Action<bool, string> callback = buyCallback;
		// Cleared before the call, so each result reaches a callback only once.
		buyCallback = null;
		if (callback != null)
		{
			callback(success, message);
		}
	}
}
