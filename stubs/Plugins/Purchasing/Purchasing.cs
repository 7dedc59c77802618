// Stand-in for Unity IAP (UnityEngine.Purchasing) over a store that takes no payment: every purchase fails and every restore answers false, unless a test sets StandardPurchasingModule.AnswerPaidForTest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ProductUnavailable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public interface IPurchasingModule
	{
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public decimal localizedPrice { get; private set; }
		public string isoCurrencyCode { get; private set; }

		public ProductMetadata(string priceString, decimal price, string currencyCode)
		{
			localizedPriceString = priceString;
			localizedPrice = price;
			isoCurrencyCode = currencyCode;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> products;

		internal ProductCollection(List<Product> products)
		{
			this.products = products;
		}

		public Product WithID(string id)
		{
			return products.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		// The only way to get a paid answer: a test sets this itself. Cleared by EngineLoop.Reset().
		public static bool AnswerPaidForTest;

		static StandardPurchasingModule()
		{
			EngineLoop.Resetting += () => AnswerPaidForTest = false;
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// Ignores the modules passed in, whereas Unity IAP picks its store from them.
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = new List<Product>();
			foreach (ProductDefinition d in builder.products)
			{
				// Every product gets the same fixed $0.01 USD price, whereas Unity IAP takes each
				// price from the store.
				products.Add(new Product(d, new ProductMetadata("$0.01", 0.01m, "USD")));
			}
			var store = new NoPaymentStore(listener, new ProductCollection(products));
			// Calls OnInitialized before Initialize returns, whereas Unity IAP answers later, once
			// the store replies; OnInitializeFailed is never called here.
			listener.OnInitialized(store, store);
		}
	}

	class NoPaymentStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		public NoPaymentStore(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			if (product == null)
			{
				listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
			}
			else if (StandardPurchasingModule.AnswerPaidForTest)
			{
				// The returned PurchaseProcessingResult is ignored, so Pending has no effect here,
				// unlike Unity IAP, which delivers a pending purchase again until it is confirmed.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
			else
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
			}
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T extension ? extension : default(T);
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			if (callback != null)
			{
				callback(StandardPurchasingModule.AnswerPaidForTest);
			}
		}
	}
}
