// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that lists products and answers every purchase unpaid unless a test calls StandInStore.AnswerPaidOnce(); only those receipts validate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Only Consumable exists here; Unity IAP's ProductType also has NonConsumable and
	/// Subscription.
	/// </summary>
	public enum ProductType { Consumable }
	public enum FakeStoreUIMode { DeveloperUser = 2 }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { UserCancelled = 4 }
	public enum PurchaseProcessingResult { Complete }

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId, string payload);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
	}

	public class AppleAppStore { public const string Name = "AppleAppStore"; }
	public class GooglePlay { public const string Name = "GooglePlay"; }

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) m_Dic[store] = id;
		}

		internal string SpecificIDForStore(string store, string defaultValue)
		{
			string id;
			return m_Dic.TryGetValue(store, out id) ? id : defaultValue;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_Dic.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The modules are ignored; the builder only collects products.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// Only the ID for StoreName is resolved, falling back to id; Unity IAP keeps every
			// store's ID and uses the active store's.
			string specific = storeIDs == null ? id : storeIDs.SpecificIDForStore(StandInStore.StoreName, id);
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, specific));
			return this;
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, string storeSpecificId)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
	}

	public class ProductMetadata
	{
		internal ProductMetadata(string priceString, string currencyCode, decimal price)
		{
			localizedPriceString = priceString;
			isoCurrencyCode = currencyCode;
			localizedPrice = price;
		}

		public string localizedPriceString { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true, unlike Unity IAP, where the store's product data decides.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		private readonly Product[] m_Products;

		internal ProductCollection(Product[] products) { m_Products = products; }

		public Product[] all { get { return m_Products; } }

		public Product WithID(string id) { return Array.Find(m_Products, p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

		public Product purchasedProduct { get; private set; }
	}

	public abstract class UnityPurchasing
	{
		// Answers at once: products with a price when the host has internet, else PurchasingUnavailable.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (!StandIn.HostSettings.Internet)
			{
				listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				return;
			}
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StandInStore store = new StandInStore(listener, builder.products);
			listener.OnInitialized(store, store);
		}
	}

	// The local store behind UnityPurchasing. Prices follow product order: $0.99, $1.99, $2.99, ...
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		/// <summary>
		/// Fixed to Google Play whatever HostSettings.Platform holds; Unity IAP picks the store
		/// from the platform.
		/// </summary>
		internal const string StoreName = GooglePlay.Name;

		internal static int s_PaidAnswers;
		private static int s_Transactions;
		internal static readonly Dictionary<string, string> s_PaidReceipts = new Dictionary<string, string>();	// token -> product id

		// Test hook: the next purchase is answered paid (a Google Play receipt, then ProcessPurchase).
		public static void AnswerPaidOnce() { s_PaidAnswers++; }

		private readonly IStoreListener m_Listener;
		private readonly ProductCollection m_Products;

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			m_Listener = listener;
			Product[] products = new Product[definitions.Count];
			for (int i = 0; i < products.Length; i++)
			{
				decimal price = i + 0.99m;
				string priceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
				products[i] = new Product(definitions[i], new ProductMetadata(priceString, "USD", price));
			}
			m_Products = new ProductCollection(products);
		}

		public ProductCollection products { get { return m_Products; } }

		public void InitiatePurchase(string productId, string payload)
		{
			Product product = m_Products.WithID(productId);
			if (product == null)
			{
				Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
				return;
			}
			if (s_PaidAnswers == 0)
			{
				m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
				return;
			}
			s_PaidAnswers--;
			s_Transactions++;
			string token = "standin.token." + s_Transactions;
			string json = JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "orderId", "GPA.0000-0000-0000-" + s_Transactions.ToString("00000", CultureInfo.InvariantCulture) },
				{ "packageName", Application.identifier },
				{ "productId", product.definition.storeSpecificId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "developerPayload", payload },
				{ "purchaseToken", token },
			});
			// The signature is empty, unlike a Google Play receipt, whose signature covers the
			// json.
			string storePayload = JsonConvert.SerializeObject(new Dictionary<string, string> { { "json", json }, { "signature", string.Empty } });
			product.transactionID = token;
			s_PaidReceipts[token] = product.definition.storeSpecificId;
			product.receipt = JsonConvert.SerializeObject(new Dictionary<string, string>
			{
				{ "Store", StoreName }, { "TransactionID", token }, { "Payload", storePayload },
			});
			m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T ? (T)(object)this : default(T);
		}

		// A store with no purchases to restore answers success with nothing restored.
		public void RestoreTransactions(Action<bool> callback) { callback(true); }

		/// <summary>
		/// The callback is dropped, so deferred (Ask to Buy) purchases are never reported, unlike
		/// Unity IAP.
		/// </summary>
		public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
	}
}

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string transactionID { get; }
		string productID { get; }
		DateTime purchaseDate { get; }
	}

	public enum GooglePurchaseState { Purchased }

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		internal GooglePlayReceipt(string productId, string token)
		{
			productID = productId; transactionID = token; purchaseToken = token; purchaseState = GooglePurchaseState.Purchased;
		}

		public string transactionID { get; private set; }
		public string productID { get; private set; }
		/// <summary>
		/// Never set, so it stays DateTime.MinValue rather than the purchase time.
		/// </summary>
		public DateTime purchaseDate { get; private set; }
		public string purchaseToken { get; private set; }
		public GooglePurchaseState purchaseState { get; private set; }
	}

	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string transactionID { get; private set; }
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string originalTransactionIdentifier { get; private set; }
		public DateTime cancellationDate { get; private set; }
		public int quantity { get; private set; }
	}

	// No store key is present (the Tangle classes hold none): only the receipts the stand-in store
	// itself issued for a test's paid answer pass; every other receipt is refused.
	public class CrossPlatformValidator
	{
		/// <summary>
		/// All three arguments are ignored, so the app's bundle ID is never compared with the
		/// receipt's, unlike Unity IAP's validator.
		/// </summary>
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			string token = null;
			try { token = (string)Newtonsoft.Json.Linq.JObject.Parse(unityIAPReceipt)["TransactionID"]; } catch (Exception) { }
			string productId;
			if (token == null || !StandInStore.s_PaidReceipts.TryGetValue(token, out productId))
				throw new IAPSecurityException("No store key to check the receipt against");
			return new IPurchaseReceipt[] { new GooglePlayReceipt(productId, token) };
		}
	}

	public class GooglePlayTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}

	public class AppleTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}
}
