/*
 * Coin and gem shop window. Clicking a grid entry shows a loading indicator, remembers that
 * ItemShop and starts a store purchase of its SKU through IABManager; OnBuyEvent later hides the
 * indicator and reports the result. Show activates the window and starts its slide-in a tenth of a
 * second later. Back either hides the window or, during an online fight, asks BattleManager to
 * hide it.
 */
using UnityEngine;

using PriraDor;

public class ShopManager : MonoBehaviour {
	public GridManager gemManager;
	public GridManager goldManager;
	
	public UILabel currentCoins;
	public UILabel currentGems;
	
	private ItemShop itemShop;
	
	public UIButton backButton;
	
	public TweenPositionManager tweenPosition;
	
	private bool isShow = false;
    public UISprite buttonTopup;
    public UILabel txtTopup;
	
	static ShopManager mInstance = null;
	
	/// <summary>
	/// Searches the scene on every access and loads the WindowShop UI prefab only when no
	/// ShopManager exists, so mInstance only holds the last result.
	/// </summary>
	public static ShopManager Instance
	{
		get{
			mInstance = FindObjectOfType<ShopManager>();
			if( mInstance == null ) {
				UIUtils.LoadUIPrefab<ShopManager>( ref mInstance, "WindowShop" , false, true);
			}
			return mInstance;
		}
	}

    public void OnClickTopup()
    {
        Application.OpenURL(GameContext.topupUrl);
    }
    public void ButtonTopupState()
    {
        txtTopup.text = Language.HOME_TOPUP_BUTTON;
        // The top-up button is shown only when a top-up URL is configured.
        if (string.IsNullOrEmpty(GameContext.topupUrl))
        {
            buttonTopup.gameObject.SetActive(false);
        }
        else
        {
            buttonTopup.gameObject.SetActive(true);
        }
    }
    
	void OnEnable()
	{
		gemManager.RegisterItemClickListener(OnGemItemClick);
		goldManager.RegisterItemClickListener(OnCoinItemClick);
		UIUtils.RegisterButtonListener(backButton,OnBackClick);
		
		UpdateCoinAndGem();
        ButtonTopupState();
	}
	
	void OnDisable() 
	{
		gemManager.UnregisterItemClickListener(OnGemItemClick);
		goldManager.UnregisterItemClickListener(OnCoinItemClick);
		UIUtils.UnRegisterButtonListener(backButton,OnBackClick);
	}
	
	// Use this for initialization
	void Start () {
		IABManager.GetInstance.Init();
	}
	
	void OnGemItemClick(int index){
		SoundManager.Instance.playSfx("click1");
		LoadingSystem.Instance.ShowLoading();
		
		// Kept in a field because OnBuyEvent reports this item's SKU, gem and gold amounts; a
		// second click before the result arrives replaces it.
		itemShop = (ItemShop)gemManager.GetItem(index);
		IABManager.GetInstance.Purchase(itemShop.sku);	
	}
	
	void OnCoinItemClick(int index){
		LoadingSystem.Instance.ShowLoading();
		SoundManager.Instance.playSfx("click1");
		itemShop = (ItemShop)goldManager.GetItem(index);
		IABManager.GetInstance.Purchase(itemShop.sku);
	}
	
	/// <summary>
	/// Hides the loading screen; only a succeeded purchase is reported to the server, and only when
	/// online.
	/// </summary>
	public void OnBuyEvent(PurchaseEvent eventId, OnePF.Purchase purchase)
	{
		LoadingSystem.Instance.HideLoading();
		if(eventId == PurchaseEvent.PURCHASE_SUCCEEDED && RenbeDor.ConnectionManager.Instance.isOnline){
			RenbeDor.ConnectionManager.Instance.Send(new CSEPurchaseCompleteReq(itemShop.sku, itemShop.gem, itemShop.gold, 
				purchase.OrderId, purchase.PurchaseTime, purchase.PurchaseState, purchase.Signature, purchase.OriginalJson));
		}
	}
	public void UpdateCoinAndGem() {
		currentCoins.text = "" + GameSharePref.GetCurrentCoins();
		currentGems.text = "" + GameSharePref.GetCurrentGems();
	}
	
	public void Show () {
		SoundManager.Instance.playSfx("popup_show");
		gameObject.SetActive (true);
		// isShow becomes true only when StartShow runs, so IsShow returns false during this delay.
		Invoke ("StartShow", .1f);
	}
	
	private void StartShow() {
		UpdateCoinAndGem ();
		tweenPosition.StartShowAnimation ();
		isShow = true;
	}
	
	public void Hide () {
		// Cleared at once, before the hide animation finishes.
		isShow = false;
		tweenPosition.StartHideAnimation();
	}
	
	public bool IsShow(){
		return isShow;
	}
	
	public void OnBackClick(){
		SoundManager.Instance.playSfx("click1");
		if(BattleFight.IsFightOnline){
			BattleManager.GetInstance.HideShop();
		}else{
			Hide ();
		}
	}
}
