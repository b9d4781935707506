// Stand-in for the OpenIAB Unity plug-in (OnePF: OpenIAB, OpenIABEventManager, Purchase, Inventory, Options): billing answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public class Purchase
	{
		public string Sku { get; set; }
		public string OrderId { get; set; }
		public long PurchaseTime { get; set; }
		public int PurchaseState { get; set; }
		public string DeveloperPayload { get; set; }
		public string Signature { get; set; }
		public string OriginalJson { get; set; }
	}

	public class Inventory
	{
		readonly List<Purchase> purchases;

		internal Inventory(List<Purchase> purchases)
		{
			this.purchases = purchases;
		}

		public List<Purchase> GetAllPurchases() { return new List<Purchase>(purchases); }
		public bool HasPurchase(string sku) { return GetPurchase(sku) != null; }
		public Purchase GetPurchase(string sku) { return purchases.Find(p => p.Sku == sku); }
	}

	public class Options
	{
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	/// <summary>The plug-in's answers, each fired in the frame after the call.</summary>
	public class OpenIABEventManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void InventorySucceeded(Inventory i) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(i); }
		internal static void PurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void PurchaseFailed(int code, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, error); }
		internal static void ConsumeSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	/// <summary>
	/// Billing is not rebuilt: init reports billing supported, the inventory is empty, and every
	/// purchase fails (purchaseFailedEvent, code 3, "billing unavailable") unless a test called
	/// TestNextPurchase with that sku first.
	/// </summary>
	public static class OpenIAB
	{
		static string testSku;
		static int orders;
		static readonly List<Purchase> owned = new List<Purchase>();

		/// <summary>Test-only hook (stand-in only, nothing else calls it): the next purchaseProduct
		/// call succeeds if it asks for this sku. Any purchaseProduct call clears the hook.</summary>
		public static void TestNextPurchase(string sku)
		{
			testSku = sku;
		}

		public static void init(Options options)
		{
			PluginRunner.Later(OpenIABEventManager.BillingSupported);
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
		}

		public static void queryInventory()
		{
			PluginRunner.Later(() => OpenIABEventManager.InventorySucceeded(new Inventory(new List<Purchase>(owned))));
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			bool paid = sku != null && sku == testSku;
			testSku = null;
			if (!paid) {
				PluginRunner.Later(() => OpenIABEventManager.PurchaseFailed(3, "Billing unavailable: nothing was paid for " + sku));
				return;
			}
			orders++;
			Purchase p = new Purchase {
				Sku = sku,
				OrderId = "test-order-" + orders,
				PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				PurchaseState = 0,
				DeveloperPayload = developerPayload,
				Signature = "test-signature",
			};
			p.OriginalJson = "{\"orderId\":\"" + p.OrderId + "\",\"productId\":\"" + sku + "\",\"purchaseTime\":" + p.PurchaseTime + ",\"purchaseState\":0}";
			owned.Add(p);
			PluginRunner.Later(() => OpenIABEventManager.PurchaseSucceeded(p));
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (owned.Remove(purchase))
				PluginRunner.Later(() => OpenIABEventManager.ConsumeSucceeded(purchase));
			else
				PluginRunner.Later(() => OpenIABEventManager.ConsumeFailed("Item not owned"));
		}
	}
}
