// Stand-in for the OnePF OpenIAB billing plugin: it answers "unpaid" - every purchase fails unless a test's own call allows purchases.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING,
		VERIFY_SKIP,
		VERIFY_ONLY_KNOWN,
	}

	public enum SearchStrategy
	{
		INSTALLER,
		BEST_FIT,
		INSTALLER_THEN_BEST_FIT,
	}

	public class Options
	{
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public int checkInventoryTimeoutMs;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames = new string[0];
		public string[] availableStoreNames = new string[0];
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public SearchStrategy storeSearchStrategy;
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku { get; private set; }
		public string DeveloperPayload { get; private set; }

		internal Purchase(string sku, string developerPayload)
		{
			Sku = sku;
			DeveloperPayload = developerPayload;
		}

		public override string ToString()
		{
			return "SKU:" + Sku + ";payload:" + DeveloperPayload;
		}
	}

	public class Inventory
	{
		readonly Dictionary<string, Purchase> _purchaseMap = new Dictionary<string, Purchase>();

		internal Inventory(IEnumerable<Purchase> purchases)
		{
			foreach (Purchase p in purchases)
				_purchaseMap[p.Sku] = p;
		}

		public bool HasPurchase(string sku) { return _purchaseMap.ContainsKey(sku); }

		public Purchase GetPurchase(string sku)
		{
			Purchase p;
			return _purchaseMap.TryGetValue(sku, out p) ? p : null;
		}

		public List<Purchase> GetAllPurchases() { return new List<Purchase>(_purchaseMap.Values); }

		public override string ToString()
		{
			return "{purchaseMap:" + string.Join(",", _purchaseMap.Keys) + "}";
		}
	}

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseQueryInventorySucceeded(Inventory inv) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inv); }
		internal static void RaiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
		internal static void RaisePurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void RaisePurchaseFailed(int code, string msg) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, msg); }
		internal static void RaiseConsumeSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void RaiseConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	/// <summary>
	/// Events are raised at once, on the caller's thread. No store is reachable, so a purchase is
	/// refused with purchaseFailedEvent; only a test may call AllowPurchasesForTest to make it succeed.
	/// Owned (unconsumed) purchases are kept until consumeProduct.
	/// </summary>
	public static class OpenIAB
	{
		public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;

		static readonly Dictionary<string, Purchase> _owned = new Dictionary<string, Purchase>();
		static bool _initialized;
		static bool _purchasesAllowedForTest;

		/// <summary>For tests only: lets later purchases succeed (true) or fail again (false).</summary>
		public static void AllowPurchasesForTest(bool allow)
		{
			_purchasesAllowedForTest = allow;
		}

		/// <summary>No store is reached, so store-specific SKU names are not needed.</summary>
		public static void mapSku(string sku, string storeName, string storeSku)
		{
		}

		/// <summary>
		/// The options are ignored and billingSupportedEvent fires at once; the real plugin uses
		/// them to find a store and can answer with billingNotSupportedEvent, which this stub never
		/// raises.
		/// </summary>
		public static void init(Options options)
		{
			_initialized = true;
			OpenIABEventManager.RaiseBillingSupported();
		}

		public static void queryInventory()
		{
			if (!_initialized)
			{
				OpenIABEventManager.RaiseQueryInventoryFailed("Billing not initialized");
				return;
			}
			OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(_owned.Values));
		}

		/// <summary>
		/// The SKU list is ignored: the inventory holds only what this stub has recorded as bought
		/// and not yet consumed.
		/// </summary>
		public static void queryInventory(string[] inAppSkus)
		{
			queryInventory();
		}

		/// <summary>
		/// This does nothing and raises no event, whereas the real plugin asks the store to restore
		/// earlier purchases.
		/// </summary>
		public static void restoreTransactions()
		{
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (!_initialized || !_purchasesAllowedForTest)
			{
				OpenIABEventManager.RaisePurchaseFailed(BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Billing unavailable: no purchase made for " + sku);
				return;
			}
			Purchase purchase = new Purchase(sku, developerPayload);
			_owned[sku] = purchase;
			OpenIABEventManager.RaisePurchaseSucceeded(purchase);
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (purchase == null || !_owned.Remove(purchase.Sku))
			{
				OpenIABEventManager.RaiseConsumeFailed("Item not owned");
				return;
			}
			OpenIABEventManager.RaiseConsumeSucceeded(purchase);
		}
	}
}
