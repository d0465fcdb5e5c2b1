// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security): a store that
// bills no one. Initialize answers with the builder's products at the prices the host set;
// a purchase stays unpaid and is answered OnPurchaseFailed on the next frame, unless a test's own
// call to Pay settles it first with a receipt that this store issued. The Tangle classes hold no key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PaymentDeclined }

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
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public class IDs : IEnumerable
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, string store) { ids[store] = id; }
		public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public decimal localizedPrice;
		public string isoCurrencyCode;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata;
		public bool availableToPurchase;
		public string receipt;
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		/// <summary>
		/// storeIDs is ignored, so each product is known by its id alone, while Unity maps
		/// per-store IDs.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new ProductDefinition { id = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			internal Product pending;
			public ProductCollection products { get; } = new ProductCollection();

			public void InitiatePurchase(Product product)
			{
				pending = product;
				Debug.Log("Store purchase started: " + product.definition.id);
				Engine.Later(() =>
				{
					if (pending == product)
					{
						pending = null;
						Debug.Log("Store purchase unpaid: " + product.definition.id);
						listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					}
				});
			}

			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

			public void RestoreTransactions(Action<bool> callback)
			{
				callback(true);
				foreach (Product p in products.all.Where(p => paid.Contains(p.receipt) && p.definition.type == ProductType.NonConsumable))
				{
					listener.ProcessPurchase(new PurchaseEventArgs(p));
				}
			}
		}

		static readonly Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();
		internal static readonly HashSet<string> issued = new HashSet<string>();
		static readonly HashSet<string> paid = new HashSet<string>();
		static Store store;

		/// <summary>The host sets what the store would report for a product.</summary>
		public static void SetPrice(string productId, string isoCurrencyCode, decimal price)
		{
			prices[productId] = new ProductMetadata { isoCurrencyCode = isoCurrencyCode, localizedPrice = price };
		}

		/// <summary>
		/// OnInitialized is called before Initialize returns, where Unity answers asynchronously.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			store = new Store { listener = listener };
			foreach (ProductDefinition d in builder.products)
			{
				// A product without a SetPrice entry gets empty metadata, with price zero and no
				// currency, and is not available to purchase; Unity takes both from the store.
				store.products.all.Add(new Product { definition = d, metadata = prices.GetValueOrDefault(d.id, new ProductMetadata()), availableToPurchase = prices.ContainsKey(d.id) });
			}
			listener.OnInitialized(store, store);
		}

		/// <summary>
		/// Only a test calls this: the pending purchase is paid and handed to ProcessPurchase with a
		/// receipt this store issued for it, or with the receipt given.
		/// </summary>
		public static PurchaseProcessingResult Pay(string receipt = null)
		{
			Product p = store.pending;
			store.pending = null;
			p.receipt = receipt ?? Application.bundleIdentifier + "/" + p.definition.id + "/" + Guid.NewGuid();
			if (receipt == null)
			{
				issued.Add(p.receipt);
				paid.Add(p.receipt);
			}
			return store.listener.ProcessPurchase(new PurchaseEventArgs(p));
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception { }

	public class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
	public class AppleTangle { public static byte[] Data() { return new byte[0]; } }

	public interface IPurchaseReceipt { string productID { get; } }

	public class CrossPlatformValidator
	{
		class Receipt : IPurchaseReceipt { public string productID { get; set; } }
		readonly string bundle;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { bundle = appBundleId; }

		/// <summary>Accepts only a receipt the stand-in store issued for this bundle.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			string[] parts = (unityIAPReceipt ?? "").Split('/');
			if (!UnityPurchasing.issued.Contains(unityIAPReceipt) || parts[0] != bundle)
			{
				throw new IAPSecurityException();
			}
			return new IPurchaseReceipt[] { new Receipt { productID = parts[1] } };
		}
	}
}
