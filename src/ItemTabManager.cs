/*
 * Drives an upgrade screen where seven grids of UpgradeItem entries feed one shared detail panel,
 * and the buy button applies the selected item to the saved troop stats. A click on any grid plays
 * a sound and goes through UpdateDetailPanel, which records selectedItem. OnBuyClick then checks
 * coins, adds the item's bonus to every matching troop_power entry, and charges the cost. It saves
 * the JSON locally and also sends it to the server when online. The isAnimating flag, set while
 * the purchase effect plays, blocks both further buys and selection changes until
 * OnAnimationFinish clears it.
 */
using UnityEngine;

using PriraDor;
using System.Linq;
using System;

public class ItemTabManager : MonoBehaviour {

	class TroopUpdateInfo {
		
	}
	
	public GridManager attackManager;
	public GridManager amorManager;
	public GridManager hpManager;
	public GridManager speedManager;
	public GridManager attackTimeManager;
	public GridManager coolDownManager;
	public GridManager rangeManager;
	
	public UIButton buyButton;
	public UILabel buyButtonLable;
	
	public UISprite itemAvatar;
	public UILabel itemName;
	public UILabel itemDescription1;
	public UILabel itemDescription2;
	public UILabel cost;
	public UILabel coins;
	public UILabel gems;
	
	public GridManager itemTroopManager;
	public GameObject itemTropPrefab;	
	
	public TroopAI[] charactorPrefabs;
	
	public UIAnimation  itemEffect;
    public GameObject itemBoder;

    private bool isAnimating = false;
	
	/// <summary>
	/// Per-troop stat table. Start loads it from the saved JSON, and OnBuyClick changes it in place
	/// before serialising it back.
	/// </summary>
	private TroopPower troopPower;	
	
	public GameObject scrollView;
    public UIScrollView sc;
	
	/// <summary>
	/// Set only by UpdateDetailPanel; OnBuyClick and OnAnimationFinish act on whichever item was
	/// shown last.
	/// </summary>
	private UpgradeItem selectedItem;
	
	/// <summary>
	/// Listeners are added here and removed in OnDisable with the same delegates, so a disabled
	/// screen no longer receives grid or buy clicks.
	/// </summary>
	void OnEnable()
	{
		attackManager.RegisterItemClickListener(OnAttackItemClick);
		amorManager.RegisterItemClickListener(OnAmorItemClick);
		hpManager.RegisterItemClickListener(OnHPItemClick);
		speedManager.RegisterItemClickListener(OnSpeedItemClick);
		attackTimeManager.RegisterItemClickListener(OnAtkTimeItemClick);
		coolDownManager.RegisterItemClickListener(OnCoolDownItemClick);
		rangeManager.RegisterItemClickListener(OnRangeItemClick);
		
		UIUtils.RegisterButtonListener(buyButton, OnBuyClick);
		
	}
							
	void OnDisable()
	{
		attackManager.UnregisterItemClickListener(OnAttackItemClick);
		amorManager.UnregisterItemClickListener(OnAmorItemClick);
		hpManager.UnregisterItemClickListener(OnHPItemClick);
		speedManager.UnregisterItemClickListener(OnSpeedItemClick);
		attackTimeManager.UnregisterItemClickListener(OnAtkTimeItemClick);
		coolDownManager.UnregisterItemClickListener(OnCoolDownItemClick);
		rangeManager.UnregisterItemClickListener(OnRangeItemClick);
		
		UIUtils.UnRegisterButtonListener(buyButton, OnBuyClick);
	}
	
	/// <summary>
	/// Start assigns troopPower from the saved JSON unconditionally, so a value passed here before
	/// Start runs is replaced.
	/// </summary>
	public void OnUpgradeTroopPower(TroopPower troopPower){
		this.troopPower = troopPower;
	}
	
	// Use this for initialization
	void Start () {
		coins.text = GameSharePref.GetCurrentCoins() + "";
		gems.text = GameSharePref.GetCurrentGems() + "";
		
		// The first attack item is shown before troopPower is loaded; the detail panel never reads
		// troopPower, so this order has no effect on it.
		UpdateDetailPanel((UpgradeItem)attackManager.GetItem(0));
				
		troopPower = JsonFx.Json.JsonReader.Deserialize<TroopPower>(GameSharePref.GetTroopPowerJson());
		
		UpdateAllBuyItem ();
	}

	void UpdateAllBuyItem() {
		CheckBuyItem (attackManager);
		CheckBuyItem (amorManager);
		CheckBuyItem (hpManager);

		CheckBuyItem (speedManager);
		CheckBuyItem (attackTimeManager);
		CheckBuyItem (coolDownManager);

		CheckBuyItem (rangeManager);
	}

	/// <summary>
	/// Shows each UpgradeItem's bought icon exactly when its avatar is recorded as bought. Empty
	/// slots and entries without an UpgradeItem component are skipped.
	/// </summary>
	void CheckBuyItem(GridManager gridManager) {
		for (int i = 0; i < gridManager.Size; i ++) {
			GridItem gridItem = gridManager.GetItem (i);
			if (gridItem != null) {
				UpgradeItem item = gridItem.gameObject.GetComponent<UpgradeItem>();
				if (item != null) {
				
					if(GameSharePref.IsBought(item.avatar) ) {
						item.buyIcon.SetActive(true);
					} else {
						item.buyIcon.SetActive(false);							
					}
				}
			}
		}
	}
	
	void OnBuyClick() {
		SoundManager.Instance.playSfx("click2");

		// Already-bought items and clicks during the purchase effect do nothing, so one item
		// cannot be charged twice.
		if (GameSharePref.IsBought (selectedItem.avatar) || isAnimating) {
			return;
		}
        

        // cost is stored as text and must parse as an integer. With too few coins, a hint is shown
        // and the coin shop opens instead of buying.
        if (GameSharePref.GetCurrentCoins() < int.Parse(selectedItem.cost))
        {
            HintSystem.Instance.ShowHint(Language.NOT_ENOUGHT_COINS,Vector3.zero,1.0f);         
            ShopManager.Instance.Show();
            return;
        } else {        
		
		// Each of the item's troop names gets the bonus on every troop_power entry with that name.
		// The prefab with the same prefix supplies the base stats for the percentage cases, and
		// SingleOrDefault throws if two prefabs share that prefix.
		for (int i =0;i< selectedItem.troopSpriteNames.Length;i++) {
			for (int j = 0; j < troopPower.troop_power.Length; j++) {
				if (troopPower.troop_power[j].name == selectedItem.troopSpriteNames[i]){
					TroopAI charactorAI = charactorPrefabs.SingleOrDefault(d => d.prefix == troopPower.troop_power[j].name);
					switch (selectedItem.group) {
					case ItemGroup.ATTACK:
							troopPower.troop_power[j].attack += selectedItem.addition;
						break;
					case ItemGroup.AMOR:
							troopPower.troop_power[j].armor += selectedItem.addition;					
						break;
					case ItemGroup.HP:
							// addition is a percentage of the prefab's base hp, and the result is
							// rounded to a whole number: addition 10 on base 250 adds 25.
							troopPower.troop_power[j].hp +=  (selectedItem.addition * charactorAI.hp)/100f;
							troopPower.troop_power[j].hp = Mathf.Round (troopPower.troop_power[j].hp);
						break;
					case ItemGroup.SPEED:
							troopPower.troop_power[j].speed += ((charactorAI.speed * selectedItem.addition)/100f);	
							// The result is rounded to one decimal. Base speed 1.5 with addition
							// 20 adds 0.3, and a raw 1.84 becomes Round(18.4)/10 = 1.8.
							troopPower.troop_power[j].speed = (Mathf.Round (troopPower.troop_power[j].speed * 10))/10;
						break;
					case ItemGroup.ATTACK_TIME:
							troopPower.troop_power[j].attack_time += ((charactorAI.timeAttack * selectedItem.addition)/100f);
							troopPower.troop_power[j].attack_time = (Mathf.Round (troopPower.troop_power[j].attack_time * 10))/10;
						break;
					case ItemGroup.COOLDOWN:
							// The percentage of the base delay is made positive and truncated
							// before it is subtracted: timeDelay 12 with addition 10 gives 1.2, so
							// cooldown drops by 1.
							float delay = ((charactorAI.timeDelay * selectedItem.addition)/100f);
							delay = (int)Mathf.Abs(delay);
							troopPower.troop_power[j].cooldown -= delay;	
						break;
					case ItemGroup.RANGE:
							troopPower.troop_power[j].range += selectedItem.addition;
						break;
					}
				}
			}
		}
		
		// The border hides while the effect plays at the item's position; OnAnimationFinish
		// restores it and marks the item bought on screen.
		itemBoder.SetActive (false);
		itemEffect.Play(new Action(OnAnimationFinish),true);
		isAnimating = true;

		buyButton.collider.enabled = false;
		buyButton.SetState (UIButtonColor.State.Disabled,true);
		
		// The purchase, the coin deduction and the new stats are saved before the online check, so
		// the local record is written whether or not the game is online.
		GameSharePref.BuyItem (selectedItem.avatar);
		GameSharePref.SaveCurrentCoins (GameSharePref.GetCurrentCoins() - int.Parse(selectedItem.cost));
		coins.text = GameSharePref.GetCurrentCoins () + "";
		string troopPowerJson = JsonFx.Json.JsonWriter.Serialize (troopPower);
		GameSharePref.SaveTroopPowerJson (troopPowerJson);

		// A BookManager found in the scene is handed the updated stats; if there is none, only an
		// error is logged.
		BookManager bookManager = FindObjectOfType<BookManager>();
		if(bookManager != null) {
			bookManager.OnTroopUpgrade(troopPower);
		}else{
			Debug.LogError("Error: Can't update troopPower");
		}

		// Online, the spend and the stats JSON go out as two requests, with the spend tagged by
		// the item's GameObject name. Offline, the JSON goes through CSESaveTroopJsonReq.SaveJson.
		if(RenbeDor.ConnectionManager.Instance.isOnline){
			string currentUpgradeItemName = selectedItem.gameObject.name;
			RenbeDor.ConnectionManager.Instance.Send(new CSEUseGemCoinsReq(0, int.Parse(selectedItem.cost), currentUpgradeItemName));
			RenbeDor.ConnectionManager.Instance.Send(new CSESaveTroopJsonReq(troopPowerJson));
		}else{
			CSESaveTroopJsonReq.SaveJson(troopPowerJson);
		}
		}
	}
	/// <summary>
	/// Callback of the itemEffect animation started in OnBuyClick, and the only place that clears
	/// isAnimating.
	/// </summary>
	void OnAnimationFinish() {
		isAnimating = false;
		buyButtonLable.text = "Bought";
        selectedItem.buyIcon.SetActive(true);
        itemBoder.SetActive (true);
		SoundManager.Instance.playSfx("power_upgrade");
    }	
	/// <summary>
	/// Each grid handler casts the clicked entry to UpgradeItem, so every entry in these seven
	/// grids must be one, or the cast throws.
	/// </summary>
	public void OnAttackItemClick(int index)
	{
		SoundManager.Instance.playSfx("click1");

		UpgradeItem item = (UpgradeItem)attackManager.GetItem(index);
		UpdateDetailPanel(item);
	}
	
	public void OnAmorItemClick(int index)
	{
		SoundManager.Instance.playSfx("click1");

		UpgradeItem item = (UpgradeItem)amorManager.GetItem(index);
		UpdateDetailPanel(item);
	}
	
	public void OnHPItemClick(int index)
	{
		SoundManager.Instance.playSfx("click1");

		UpgradeItem item = (UpgradeItem)hpManager.GetItem(index);
		UpdateDetailPanel(item);
	}

	public void OnAtkTimeItemClick(int index)
	{
		SoundManager.Instance.playSfx("click1");

		UpgradeItem item = (UpgradeItem)attackTimeManager.GetItem(index);
		UpdateDetailPanel(item);
	}
	
	public void OnCoolDownItemClick(int index)
	{
		SoundManager.Instance.playSfx("click1");

		UpgradeItem item = (UpgradeItem)coolDownManager.GetItem(index);
		UpdateDetailPanel(item);
	}
	
	public void OnRangeItemClick(int index)
	{
		SoundManager.Instance.playSfx("click1");

		UpgradeItem item = (UpgradeItem)rangeManager.GetItem(index);
		UpdateDetailPanel(item);
	}	
	
	public void OnSpeedItemClick(int index)
	{
		SoundManager.Instance.playSfx("click1");

		UpgradeItem item = (UpgradeItem)speedManager.GetItem(index);
		UpdateDetailPanel(item);
	}

	/// <summary>
	/// Moves the effect and border onto the item and fills the labels. It then sets the buy button
	/// from the saved bought state and rebuilds the troop icon list from troopSpriteNames.
	/// </summary>
	public void UpdateDetailPanel(UpgradeItem item)
	{
		if (isAnimating) {// Block item upgrade when Buying item 
			return;
		}

		itemEffect.transform.position = item.gameObject.transform.position;
        itemBoder.transform.position = item.gameObject.transform.position;
        selectedItem = item;
		itemAvatar.spriteName = item.AvatarSprite;
		itemName.text = item.itemName;
		itemDescription1.text = item.desc;
		itemDescription2.text = item.desc2;
		
		cost.text = item.cost;
		
		// Deactivating and then reactivating the scroll view object runs its disable and enable
		// handlers before its contents are replaced.
		scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
		
		// The list is cleared first, so the entry that AddItem creates for sprite i sits at index
		// i; the GetItem(i) lookup below relies on that.
		itemTroopManager.RemoveAllItem();
		
		if (GameSharePref.IsBought(item.avatar)) {
			buyButtonLable.text = "Bought";
			buyButton.collider.enabled = false;
			buyButton.SetState (UIButtonColor.State.Disabled,true);
		} else {
			buyButton.SetState (UIButtonColor.State.Normal,true);
			buyButton.collider.enabled = true;
			buyButtonLable.text = "Buy";
		}
		
		for (int i =0;i< item.troopSpriteNames.Length;i++) {
			itemTroopManager.AddItem(itemTropPrefab);
			itemTroopManager.GetItem(i).GetComponent<UISprite>().spriteName = item.troopSpriteNames[i];
		}
		
		// Springs the scroll view back to the local origin once the new icons have been added.
		SpringPanel.Begin(scrollView,new Vector3(),1.0f);
	}
}
