/*
 * Runs the troop info popup: stats, upgrade stars, upgrade cost and the six equipment slots.
 * updateView builds the display. Calls with isUpdateByUser false store the TroopPower model.
 * OnUpgradeClick plays an effect whose end, OnUpgradeAnimationFinish, charges coins, raises the
 * saved upgrade level and calls updateView with isUpdateByUser true. That call adds the new
 * upgrade to the stored stats, saves them as JSON and pushes them to other views. troopIndex and
 * troopAi, set in updateView, are read by every later step.
 */
using UnityEngine;
using RenbeDor;
using PriraDor;

public class UIPopupInfo : MonoBehaviour {
    private const int TWEEN_OUT = 0;
    private const int TWEEN_IN = 1;

    public UILabel HP;
    public UILabel Attack;
    public UILabel Range;
    public UILabel Armor;
    public UILabel Speed;
    public UILabel AtkTime;
    public UILabel Cooldown;
    
    public UILabel RequiredLevel;
	public UILabel NameLabel;
    public UILabel GemLabel;
    public UILabel CoinLabel;
    public TweenScaleManager tweenScale;

    public UIButton buttonBack;
    public UIButton UpgradeButton;
    public UILabel UpgradeCost;
    public ItemTabManager itemTabManager;

    public UIAnimation upgradeEffect;
    /// <summary>
    /// Set while the upgrade effect plays. It blocks further upgrade clicks and the back button
    /// until the upgrade is applied.
    /// </summary>
    private bool isAnimating;

    public Transform starGroup;
    public UIButton[] star;

    public UISprite Avatar;
    public UIScrollView scrollContent;
	
	public UISprite avatarImg;
	public GameObject CharactorModel;
	
	public Transform CharactorPos;
	public Transform WallPos;
	
	private TroopAI troopAi;
    public UISprite[] upgradeItemSlots;
    public UpgradeItem[] allUpgradeItems;
    /// <summary>
    /// Maps a slot index to an index into allUpgradeItems, with -1 for an empty slot. Awake sizes
    /// it 6 to match the six slots ShowEquipmentItem fills.
    /// </summary>
    public int[] allUpgradeItemIndexs;
    public GridManager upgradeGrid;
    private SoliderItem currentSoliderItem;
    public SoliderItem[] soliderItems;

    private bool isShow;
    private TroopPower troopPower;
	private int troopIndex;

    void Awake()
    {
        allUpgradeItemIndexs = new int[6];
    }

	
	void OnEnable () {
        GemLabel.text = GameSharePref.GetCurrentGems().ToString();
        CoinLabel.text = GameSharePref.GetCurrentCoins().ToString();
		UIUtils.RegisterButtonListener(buttonBack,  OnBackClick);
		UIUtils.RegisterButtonListener(UpgradeButton, OnUpgradeClick);
        upgradeGrid.RegisterItemClickListener(OnUpgradeItemClick);
	}
	
	void OnDisable () {
        upgradeGrid.UnregisterItemClickListener(OnUpgradeItemClick);
        UIUtils.UnRegisterButtonListener(buttonBack, OnBackClick);
        UIUtils.UnRegisterButtonListener(UpgradeButton, OnUpgradeClick);
	}

    public void OnUpgradeItemClick(int index)
    {
        // Ignores clicks past the array or on empty slots.
        if (allUpgradeItemIndexs.Length > index && allUpgradeItemIndexs[index] != -1)
        {
            SoundManager.Instance.playSfx("click1");
            // The prefab is instantiated only to read its two descriptions into the hint text. The
            // copy is destroyed at once.
            UpgradeItem upgradeItem = Instantiate(allUpgradeItems[allUpgradeItemIndexs[index]]) as UpgradeItem;
            HintSystem.Instance.ShowHint("Upgrade %s1 %s2".Replace("%s1", upgradeItem.desc).Replace("%s2", upgradeItem.desc2), Vector3.zero, 1.0f);
            DestroyImmediate(upgradeItem.gameObject,true);
        }
    }

    /// <summary>
    /// Uses one sprite for all four button states, so the slot looks the same whatever its state.
    /// The UIButton is expected on the slot's parent.
    /// </summary>
    private void setupButtonSprite(UISprite slot, string spriteName)
    {
        slot.spriteName = spriteName;
        UIButton button = slot.gameObject.transform.parent.GetComponent<UIButton>();
        button.disabledSprite = spriteName;
        button.normalSprite = spriteName;
        button.hoverSprite = spriteName;
        button.pressedSprite = spriteName;
    }

    private void ShowEquipmentItem()
    {
        // Clears all six slots first, so a troop with fewer items leaves the rest showing "None".
        for(int i = 0; i < 6; i++)
        {
            allUpgradeItemIndexs[i] = -1;
            setupButtonSprite(upgradeItemSlots[i], "None");
        }
        int itemIndex = 0;
        for (int i = 0; i < allUpgradeItems.Length; i++)
        {
            UpgradeItem upgradeItem = Instantiate(allUpgradeItems[i]) as UpgradeItem;
            upgradeItem.gameObject.SetActive(false);
            for (int j = 0; j < upgradeItem.troopSpriteNames.Length; j++)
            {
                // Needs troopIndex from updateView. Each item listing the current troop's name
                // takes the next free slot, in allUpgradeItems order, showing the bought or
                // disabled sprite.
                if (upgradeItem.troopSpriteNames[j] == troopPower.troop_power[troopIndex].name)
                {
                    if (GameSharePref.IsBought(upgradeItem.avatar))
                    {
                        setupButtonSprite(upgradeItemSlots[itemIndex], upgradeItem.AvatarSprite);
                    }
                    else
                    {
                        setupButtonSprite(upgradeItemSlots[itemIndex], upgradeItem.AvatarDisableSprite);
                    }
                    allUpgradeItemIndexs[itemIndex] = i;
                    itemIndex++;
                }
            }
            Destroy(upgradeItem.gameObject);
        }
    }

    public void updateView(SoliderItem soliderItem, TroopPower troopPower, bool isUpdateByUser)
    {
        currentSoliderItem = soliderItem;
        // A user-triggered refresh keeps the stored TroopPower, since it is the model this call
        // modifies.
        if (!isUpdateByUser)
        {
            this.troopPower = troopPower;
        }
        if (soliderItem.charactorPrefab != null)
        {
            // Any previous preview model is destroyed before the next is created, so only one
            // stays in the scene.
            if (CharactorModel != null)
                DestroyImmediate(CharactorModel);
            CharactorModel = Instantiate(soliderItem.charactorPrefab, Vector3.zero, Quaternion.Euler(Vector3.zero)) as GameObject;
            CharactorModel.transform.parent = CharactorPos.gameObject.transform.parent;
			troopAi = CharactorModel.GetComponent<TroopAI>();
			// Three siege prefixes use a smaller scale, and wall and tower prefixes stand at
			// WallPos instead of CharactorPos.
			if(troopAi.prefix == "stone_thrower" || troopAi.prefix == "catapult" || troopAi.prefix == "ballista")
				CharactorModel.transform.localScale = new Vector3(120, 120, 0);
			else
				CharactorModel.transform.localScale = new Vector3(150, 150, 0);
				
			if(troopAi.prefix == "small_wall" || troopAi.prefix == "watch_tower" || troopAi.prefix == "medium_wall" 
				|| troopAi.prefix == "sentry_tower" || troopAi.prefix == "fortification" || troopAi.prefix == "guard_tower")
				CharactorModel.transform.position = WallPos.position;
			else
            	CharactorModel.transform.position = CharactorPos.position;
        }

		// Finds this troop's entry in the power table by prefix. With no match, troopIndex keeps
		// its last value.
		for( int i = 0; i < troopPower.troop_power.Length; i++)
		{
			if( troopPower.troop_power[i].name == troopAi.prefix)
			{
				troopIndex = i;
				break;
			}
		}

        int requiredLevel = 0;
        try
        {
            // If the text does not parse, requiredLevel stays 0, which never locks the troop.
            requiredLevel = int.Parse(soliderItem.requiredLevel);
        }
        catch
        {
        }

        int currentLevel = GameSharePref.GetTroopUpgradeLevel(troopAi.prefix);
        for (int i = 0; i < 3; i++)
        {

            if (i < troopAi.troopUpgrades.Count)
            {
                star[i].gameObject.SetActive(true);
                star[i].SetState(UIButtonColor.State.Normal, true);
                // Star i is lit when i < level - 1. At upgrade level 3 stars 0 and 1 are lit and
                // star 2 is dim. Only as many stars as there are upgrades are shown.
                if (i < currentLevel - 1)
                {
                    star[i].SetState(UIButtonColor.State.Normal, true);
                }
                else
                {
                    star[i].SetState(UIButtonColor.State.Disabled, true);
                }
            }
            else
            {
                star[i].gameObject.SetActive(false);
            }
        }

        if (GameSharePref.GetMaxCurrentLevel() < requiredLevel)
        {
            RequiredLevel.gameObject.SetActive(true);
            RequiredLevel.text = "Required Stage %d".Replace("%d", soliderItem.requiredLevel);
            UpgradeButton.gameObject.SetActive(false);
            UpgradeCost.gameObject.SetActive(false);
        }
        else
        {
            int upgradeCoin = 0;
            // The next upgrade's cost comes from entry level - 1. Level 0, or a level past the
            // last entry, leaves the cost at 0, which takes the disabled branch below.
            if (troopAi.troopUpgrades.Count >= currentLevel)
            {
                upgradeCoin = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].cost.gold : 0;
            }

            RequiredLevel.gameObject.SetActive(false);
            UpgradeButton.gameObject.SetActive(true);
            if (upgradeCoin > 0)
            {
				if(GameSharePref.GetTroopUpgradeLevel(troopAi.prefix) <= 3)
				{
					UpgradeButton.collider.enabled = true;
					UpgradeButton.SetState(UIButtonColor.State.Normal, true);
                	UpgradeCost.gameObject.SetActive(true);
                	UpgradeCost.text = upgradeCoin > 0 ? upgradeCoin.ToString() : string.Empty;
				}
            }
            else
            {
                UpgradeButton.SetState(UIButtonColor.State.Disabled, true);
                UpgradeButton.collider.enabled = false;
                UpgradeCost.gameObject.SetActive(false);
            }
        }


        // These show the gain of the next upgrade entry, the same one whose cost was read above.
        float HPPercent = 0;
        float attackPercent = 0;
        float rangePercent = 0;
        float armorPercent = 0;
        float speedPercent = 0;
        float cooldownPercent = 0;
        float timeAttackPercent = 0;

        if (troopAi.troopUpgrades.Count >= currentLevel)
        {
            HPPercent = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].hp : 0;
            attackPercent = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].attack : 0;
            rangePercent = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].range : 0;
            armorPercent = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].armor : 0;
            speedPercent = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].speed : 0;
            cooldownPercent = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].timeDelay : 0;
            timeAttackPercent = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].timeAttack : 0;
        }

        if (isUpdateByUser)
        {
            // The saved level has already been raised when this runs, so level - 2 is the entry
            // that was just bought. A troop going from level 1 to 2 applies entry 0, the one
            // priced and shown at level 1.
            int upgradeIndex = currentLevel - 2;
            // HP and speed grow by a percentage of the troop's base value. Attack, armor and range
            // add flat amounts.
            troopPower.troop_power[troopIndex].hp += troopAi.hp * troopAi.troopUpgrades[upgradeIndex].hp / 100;
            troopPower.troop_power[troopIndex].hp = Mathf.Round(troopPower.troop_power[troopIndex].hp);
			troopPower.troop_power[troopIndex].attack += troopAi.troopUpgrades[upgradeIndex].attack;
            troopPower.troop_power[troopIndex].armor  += troopAi.troopUpgrades[upgradeIndex].armor;
            troopPower.troop_power[troopIndex].range  += troopAi.troopUpgrades[upgradeIndex].range;
            float attack_time = troopAi.timeAttack * troopAi.troopUpgrades[upgradeIndex].timeAttack / 100;
            // Truncates to one decimal. A base of 1.5 with a 20% upgrade takes off 0.3. The
            // cooldown reduction below is truncated to a whole number.
            attack_time = (int)(attack_time * 10) / 10.0f;
            troopPower.troop_power[troopIndex].attack_time  -= attack_time;
            float cooldown = troopAi.timeDelay * troopAi.troopUpgrades[upgradeIndex].timeDelay / 100;
            cooldown = (int)(cooldown);
            troopPower.troop_power[troopIndex].cooldown  -= cooldown;
            troopPower.troop_power[troopIndex].speed      += troopAi.speed * troopAi.troopUpgrades[upgradeIndex].speed / 100;
            troopPower.troop_power[troopIndex].speed = Mathf.Round(troopPower.troop_power[troopIndex].speed * 10) / 10;
            // The whole table is saved as JSON and handed to the tab manager, so other views show
            // the new stats.
            GameSharePref.SaveTroopPowerJson(JsonFx.Json.JsonWriter.Serialize(troopPower));
            itemTabManager.OnUpgradeTroopPower(troopPower);
        }

        // The bracketed hex codes are NGUI color tags. HP and speed gains carry a % sign, while
        // attack, armor and range gains are flat.
        HP.text = troopPower.troop_power[troopIndex].hp.ToString() + (HPPercent > 0 ? " ([FF0000]+" + HPPercent + "%[FFFFFF])" : string.Empty);
        Attack.text = troopPower.troop_power[troopIndex].attack.ToString() + (attackPercent > 0 ? " ([FF0000]+" + attackPercent + "[FFFFFF])" : string.Empty);
        Armor.text = troopPower.troop_power[troopIndex].armor.ToString() + (armorPercent > 0 ? " ([FF0000]+" + armorPercent + "[FFFFFF])" : string.Empty);
        Speed.text = troopPower.troop_power[troopIndex].speed.ToString() + (speedPercent > 0 ? " ([FF0000]+" + speedPercent + "%[FFFFFF])" : string.Empty);
        if (!troopAi.IsTower() && troopAi.type != TroopType.Arrow && troopAi.type != TroopType.SiegeUnitSiegeWorkshop)
        {
            // Writes 0 into troopPower itself, so the zero is also part of the table saved on a
            // later upgrade. A zero range is displayed as "1".
            troopPower.troop_power[troopIndex].range = 0.0f;

        }
        Range.text = (troopPower.troop_power[troopIndex].range == 0.0f?"1":troopPower.troop_power[troopIndex].range.ToString()) + (rangePercent > 0 ? " ([FF0000]+" + rangePercent + "[FFFFFF])" : string.Empty);
        AtkTime.text = troopPower.troop_power[troopIndex].attack_time.ToString() + (timeAttackPercent > 0 ? " ([FF0000]-" + timeAttackPercent + "%[FFFFFF])" : string.Empty);
        Cooldown.text = troopPower.troop_power[troopIndex].cooldown.ToString() + (cooldownPercent > 0 ? " ([FF0000]-" + cooldownPercent + "%[FFFFFF])" : string.Empty);
		NameLabel.text = troopAi.troopName.Trim();
        // One past the last upgrade entry means fully upgraded, so the button is greyed.
        if (currentLevel == troopAi.troopUpgrades.Count + 1)
        {
            UpgradeButton.SetState(UIButtonColor.State.Disabled, true);
        }
        CoinLabel.text = GameSharePref.GetCurrentCoins().ToString();
        GemLabel.text = GameSharePref.GetCurrentGems().ToString();

        // Runs last because it reads troopIndex found above.
        ShowEquipmentItem();
    }

    public void OnUpgradeClick()
    {
        if (isAnimating) return;
        SoundManager.Instance.playSfx("click2");
        int currentLevel = GameSharePref.GetTroopUpgradeLevel(troopAi.prefix);
        // Recomputes the price from the saved level rather than the label, matching what
        // OnUpgradeAnimationFinish will charge.
        int upgradeCoin = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].cost.gold : 0;
        int currentCoins = GameSharePref.GetCurrentCoins();
        if (currentCoins >= upgradeCoin)
        {
            isAnimating = true;
            upgradeEffect.gameObject.SetActive(true);
            upgradeEffect.Play(OnUpgradeAnimationFinish, true);
        }
        else
        {
            // not enough coins
            tweenScale.StartHideAnimation();
            Invoke("ShowPopup", 1f);
        }
    }

    void OnUpgradeAnimationFinish()
    {
        SoundManager.Instance.playSfx("power_upgrade");
        int currentLevel = GameSharePref.GetTroopUpgradeLevel(troopAi.prefix);
        // Reads the level before it is raised, so the same entry as in OnUpgradeClick is charged.
        int upgradeCoin = currentLevel > 0 ? troopAi.troopUpgrades[currentLevel - 1].cost.gold : 0;
        int currentCoins = GameSharePref.GetCurrentCoins();
        GameSharePref.SaveCurrentCoins(currentCoins - upgradeCoin);
        GameSharePref.SetTroopUpgradeLevel(troopAi.prefix, ++currentLevel);
        // Passes the stored TroopPower with isUpdateByUser true, which applies and saves the
        // upgrade's stat gains.
        updateView(currentSoliderItem, troopPower, true);
        BookManager bookManager = FindObjectOfType<BookManager>();
        if (bookManager != null)
        {
            bookManager.OnUpdatePower();
        }
        foreach (var item in soliderItems)
        {
            item.OnUpgradeClickBroadcast(troopAi.prefix);
        }
        if (ConnectionManager.Instance.isOnline)
        {
            // The tag holds the level the troop had before this upgrade. The saved troop JSON is
            // sent right after.
            ConnectionManager.Instance.Send(new CSEUseGemCoinsReq(0, upgradeCoin, "up_0" + (currentLevel -1) + "_" + troopAi.prefix));
            ConnectionManager.Instance.Send(new CSESaveTroopJsonReq(GameSharePref.GetTroopPowerJson()));
        }
        else
        {
            CSEUseGemCoinsReq.SaveJson(0, upgradeCoin, "upgrade troop: " + troopAi.troopName);
        }
        // Cleared only after every step above, so back and upgrade stay blocked until then.
        isAnimating = false;
    }

    public void ShowPopup()
    {
        HintSystem.Instance.ShowHint(Language.NOT_ENOUGHT_COINS, Vector3.zero, 1.0f);
        ShopManager.Instance.Show();
    }

	private UISprite LoadAvatar(string path){
        return null;
	}

    public void OnBackClick()
    {
        if (isAnimating) return;
        // isShow tracks the requested state. It changes as soon as the hide tween starts, not when
        // it finishes.
        isShow = false;
        SoundManager.Instance.playSfx("click1");
        tweenScale.StartHideAnimation();
    }

    public void Show()
    {
        isShow = true;
        SoundManager.Instance.playSfx("popup_show"); 
        tweenScale.StartShowAnimation();
    }

    public bool IsShow()
    {
        return isShow;
    }

    public void Hide()
    {
        isShow = false;
        tweenScale.StartHideAnimation();
    }
}
