// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing plug-in. There is no store here: the
// products the builder added initialise at once, available to purchase, with plain metadata (the id
// as title, no price) and no receipt; every purchase fails as declined (OnPurchaseFailed with
// PaymentDeclined), so nothing is ever paid. The Apple extension is the empty one Unity IAP gives on
// other platforms; subscription details are unsupported without a store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	/// <summary>
	/// Unity IAP's PurchaseFailureReason has more values, such as PurchasingUnavailable,
	/// ProductUnavailable and Unknown, but this stub keeps only the two shown.
	/// </summary>
	public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }
	public enum InitializationFailureReason { NoProductsAvailable }

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; } = "";
		public string localizedTitle { get; internal set; } = "";
		public string isoCurrencyCode { get; internal set; } = "";
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products) { all = products; }
		public Product[] all { get; }
		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id) ?? all.FirstOrDefault(p => p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	/// <summary>
	/// Unity IAP's IStoreListener also declares ProcessPurchase, which the store calls when a
	/// purchase succeeds; this stub's interface lacks it, and its store never reports a success.
	/// </summary>
	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IAppleExtensions : IStoreExtension { Dictionary<string, string> GetIntroductoryPriceDictionary(); }

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			ServiceLog.Call("UnityIAP", "Initialize", builder.products.Select(p => p.id));
			if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
			var store = new Store(listener, builder.products.Select(d => new Product
			{
				definition = d, metadata = new ProductMetadata { localizedTitle = d.id }, availableToPurchase = true
			}).ToArray());
			listener.OnInitialized(store, store);
		}
	}

	internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;
		internal Store(IStoreListener listener, Product[] products) { this.listener = listener; this.products = new ProductCollection(products); }
		public ProductCollection products { get; }
		public void InitiatePurchase(Product product)
		{
			ServiceLog.Call("UnityIAP", "InitiatePurchase", product.definition.id);
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}
		public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
		public Dictionary<string, string> GetIntroductoryPriceDictionary() { return new Dictionary<string, string>(); }
	}

	public enum Result { True, False, Unsupported }

	/// <summary>Reads a subscription's details from its store receipt; with no store here every detail is Unsupported.</summary>
	public class SubscriptionManager
	{
		readonly Product product;
		/// <summary>
		/// The intro_json argument is ignored here, while Unity IAP reads introductory price
		/// details from it; the product's receipt is not read either.
		/// </summary>
		public SubscriptionManager(Product product, string intro_json) { this.product = product; }
		public SubscriptionInfo getSubscriptionInfo() { return new SubscriptionInfo(product.definition.storeSpecificId); }
	}

	public class SubscriptionInfo
	{
		readonly string productId;
		public SubscriptionInfo(string productId) { this.productId = productId; }
		public string getProductId() { return productId; }
		/// <summary>
		/// Unity IAP reads the purchase and expiry dates from the receipt, but here both are
		/// default(DateTime), the minimum date.
		/// </summary>
		public DateTime getPurchaseDate() { return default(DateTime); }
		public DateTime getExpireDate() { return default(DateTime); }
		public Result isSubscribed() { return Result.Unsupported; }
		public Result isExpired() { return Result.Unsupported; }
		public Result isCancelled() { return Result.Unsupported; }
		public Result isFreeTrial() { return Result.Unsupported; }
		public Result isAutoRenewing() { return Result.Unsupported; }
		public TimeSpan getRemainingTime() { return TimeSpan.Zero; }
		public Result isIntroductoryPricePeriod() { return Result.Unsupported; }
		public string getIntroductoryPrice() { return "not available"; }
		public TimeSpan getIntroductoryPricePeriod() { return TimeSpan.Zero; }
		public long getIntroductoryPricePeriodCycles() { return 0; }
	}

	public class GooglePlay { public const string Name = "GooglePlay"; }
	public class AppleAppStore { public const string Name = "AppleAppStore"; }
	public class AmazonApps { public const string Name = "AmazonAppStore"; }
	public class MacAppStore { public const string Name = "MacAppStore"; }
}
