// Stand-in for Unity's service APIs: Social (UnityEngine.SocialPlatforms), Unity IAP (UnityEngine.Purchasing), Ads (UnityEngine.Advertisements).
// No game service, store or ad network on this machine: sign-in is refused, the store is unavailable, no ad is ever ready.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { bool authenticated { get; } void Authenticate(Action<bool> callback); }
	public interface IAchievementDescription { string id { get; } string title { get; } string unachievedDescription { get; } }
	public interface IAchievement { string id { get; } double percentCompleted { get; } bool completed { get; } DateTime lastReportedDate { get; } }
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		}
		public static ILocalUser localUser { get; } = new LocalUser();
		public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback?.Invoke(new IAchievementDescription[0]);
		public static void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
		public static void ShowAchievementsUI() => Debug.Log("Social: ShowAchievementsUI (not signed in)");
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { }
	public enum InitializationFailureReason { PurchasingUnavailable }

	public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
	public interface IExtensionProvider { }
	public interface IPurchasingModule { }
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
	}
	public class ProductMetadata
	{
		public decimal localizedPrice { get; }
		public ProductMetadata(decimal localizedPrice) { this.localizedPrice = localizedPrice; }
	}
	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public bool availableToPurchase { get; }
		public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase) { this.definition = definition; this.metadata = metadata; this.availableToPurchase = availableToPurchase; }
	}
	public class ProductCollection
	{
		readonly List<Product> all = new List<Product>();
		/// <summary>
		/// No product is ever added to the list, so this gives null for every id, unlike Unity IAP,
		/// where the collection holds the store's products.
		/// </summary>
		public Product WithID(string id) => all.Find(p => p.definition.id == id);
	}
	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class IDs : IEnumerable
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
		public IEnumerator GetEnumerator() => ids.GetEnumerator();
	}
	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}
	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
		/// <summary>
		/// The store IDs are ignored and the product's own id becomes its store-specific id,
		/// whereas Unity IAP takes that id from the IDs entry for the current store.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { products.Add(new ProductDefinition(id, id, type)); return this; }
	}
	public static class UnityPurchasing
	{
		/// <summary>
		/// The listener hears of the failure at once, inside this call, whereas Unity IAP reports
		/// initialization to the listener asynchronously.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }
	public static class Advertisement
	{
		public static bool IsReady(string placementId) => false;
		public static void Show(string placementId, ShowOptions options) => options?.resultCallback?.Invoke(ShowResult.Failed);
	}
}
