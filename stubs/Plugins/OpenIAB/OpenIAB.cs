// Stand-in for the OpenIAB Unity plug-in (OnePF: OpenIAB, OpenIABEventManager, Purchase, Options): billing answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public class Purchase
	{
		public string OrderId { get; set; }
		public long PurchaseTime { get; set; }
		public int PurchaseState { get; set; }
		public string Signature { get; set; }
		public string OriginalJson { get; set; }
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
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;

		internal static void PurchaseSucceeded(Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void PurchaseFailed(int code, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, error); }
	}

	/// <summary>
	/// Billing is not rebuilt: init and consuming do nothing, and every purchase fails
	/// (purchaseFailedEvent, code 3, "billing unavailable") unless a test called
	/// TestNextPurchase with that sku first.
	/// </summary>
	public static class OpenIAB
	{
		static string testSku;
		static int orders;

		/// <summary>Test-only hook (stand-in only, nothing else calls it): the next purchaseProduct
		/// call succeeds if it asks for this sku. Any purchaseProduct call clears the hook.</summary>
		public static void TestNextPurchase(string sku)
		{
			testSku = sku;
		}

		public static void init(Options options)
		{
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
				OrderId = "test-order-" + orders,
				PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				PurchaseState = 0,
				Signature = "test-signature",
			};
			p.OriginalJson = "{\"orderId\":\"" + p.OrderId + "\",\"productId\":\"" + sku + "\",\"purchaseTime\":" + p.PurchaseTime + ",\"purchaseState\":0}";
			PluginRunner.Later(() => OpenIABEventManager.PurchaseSucceeded(p));
		}

		public static void consumeProduct(Purchase purchase)
		{
		}
	}
}
