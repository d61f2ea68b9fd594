// Stand-in for Unity In-App Purchasing (billing, not rebuilt). The store answers unpaid: a purchase fails
// unless a test itself has set StoreController.pays, which makes the next purchase pay. Nothing is restored.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args);
		void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions (Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T> () where T : IStoreExtension; }

	public class ProductDefinition { public string id; }
	public class Product { public ProductDefinition definition; public bool availableToPurchase; }
	public class PurchaseEventArgs { public Product purchasedProduct; }

	public class ProductCollection
	{
		internal List<Product> all = new List<Product> ();
		public Product WithID (string id) { return all.Find (p => p.definition.id == id); }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance () { return new StandardPurchasingModule (); }
	}

	public class ConfigurationBuilder
	{
		internal ProductCollection products = new ProductCollection ();

		public static ConfigurationBuilder Instance (StandardPurchasingModule module) { return new ConfigurationBuilder (); }

		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			products.all.Add (new Product { definition = new ProductDefinition { id = id }, availableToPurchase = true });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StoreController { listener = listener, products = builder.products };
			// OnInitialized is called before Initialize returns, with one object serving as both
			// controller and extension provider; Unity IAP calls it later, asynchronously.
			listener.OnInitialized (store, store);
		}
	}

	public class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		public static bool pays;
		internal IStoreListener listener;
		public ProductCollection products { get; internal set; }

		public void InitiatePurchase (Product product)
		{
			if (!pays) {
				listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			pays = false;
			// The PurchaseProcessingResult is ignored here; in Unity IAP a Pending result keeps
			// the purchase and delivers it again until it is confirmed.
			listener.ProcessPurchase (new PurchaseEventArgs { purchasedProduct = product });
		}

		public T GetExtension<T> () where T : IStoreExtension { return (T)(object)this; }

		public void RestoreTransactions (Action<bool> callback) { callback (true); }
	}
}
