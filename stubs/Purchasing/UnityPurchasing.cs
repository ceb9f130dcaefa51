// Stands in for Unity IAP (UnityEngine.Purchasing): a billing stand-in. Products load from the builder's ids without prices;
// every purchase fails as unpaid, unless a test has called UnityPurchasing.PayNextPurchase. Purchase answers come on a later frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Amazon.Runtime.Internal;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider
	{
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach(string store in stores)
				_ids[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The product type and per-store ids are dropped here; Unity IAP keeps both in the
			// definition.
			products.Add(new ProductDefinition { id = id });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public static class UnityPurchasing
	{
		static bool _payNext;

		/// Test hook: the next purchase is paid. Nothing in the game calls it.
		public static void PayNextPurchase()
		{
			_payNext = true;
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new Controller { listener = listener, products = new ProductCollection {
				all = builder.products.Select(d => new Product { definition = d, metadata = new ProductMetadata() }).ToArray() } };
			// Called before Initialize returns; Unity IAP calls OnInitialized later, once the
			// store has answered.
			listener.OnInitialized(controller, controller);
		}

		class Controller : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(string productId)
			{
				Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
				bool paid = _payNext;
				_payNext = false;
				Debug.Log("Store: purchase of " + productId + (paid ? " paid" : " not paid"));
				UnityMainThreadDispatcher.Post(() =>
				{
					// The returned PurchaseProcessingResult is ignored here; in Unity IAP, Pending
					// leaves the transaction open until ConfirmPendingPurchase.
					if(paid)
						listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
					else
						listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				});
			}
		}
	}
}
