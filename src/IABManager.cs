using UnityEngine;
using OnePF;

/// <summary>
/// How an in-app purchase ended, as ShopManager.OnBuyEvent receives it.
/// </summary>
public enum PurchaseEvent
{
	PURCHASE_SUCCEEDED,
	PURCHASE_FAILED
}

/// <summary>
/// In-app billing on OpenIAB: Init hands the store key to the plug-in, Purchase buys a sku, and
/// the store's answer goes to ShopManager.OnBuyEvent (a bought item is consumed so it can be
/// bought again).
/// </summary>
public class IABManager : MonoBehaviour
{
	private static IABManager mInstance;

	public static IABManager GetInstance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("[IABManager]");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<IABManager>();
			}
			return mInstance;
		}
	}

	void OnEnable()
	{
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
	}

	void OnDisable()
	{
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	public void Init()
	{
		Options options = new Options();
		options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, RenbeDorSettings.InappPublishKey);
		OpenIAB.init(options);
	}

	public void Purchase(string sku)
	{
		OpenIAB.purchaseProduct(sku);
	}

	void OnPurchaseSucceeded(Purchase purchase)
	{
		OpenIAB.consumeProduct(purchase);
		ShopManager.Instance.OnBuyEvent(PurchaseEvent.PURCHASE_SUCCEEDED, purchase);
	}

	void OnPurchaseFailed(int errorCode, string error)
	{
		Debug.Log("Purchase failed: " + errorCode + " " + error);
		ShopManager.Instance.OnBuyEvent(PurchaseEvent.PURCHASE_FAILED, null);
	}
}
