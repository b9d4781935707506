/*
 * Runs one purchase popup for the battle screen. Show stores the purchase kind and its payload,
 * fills in the title, name, cost and image for that kind, and slides the panel in. OnClickBuy
 * later reads the same stored kind and payload and recomputes the price. If the player can pay, it
 * applies the change, deducts the currency, notifies the server and saves. Show and OnClickBuy
 * each use the same price formula for a kind, so changing one means changing the other. Each
 * kind's branch ends in Hide, except when the troop cap stops it early.
 */
using UnityEngine;
using System.Linq;
using PriraDor;

/// <summary>
/// Popup nang cap cong trinh va tu dong ra quan, mua tam may, mua mau thanh
/// </summary>
public class PopupBattleDetail : MonoBehaviour
{
	/// <summary>
	/// Found by a scene search on first access and then cached.
	/// </summary>
	private static PopupBattleDetail instance;

	public static PopupBattleDetail GetInstance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType(typeof(PopupBattleDetail)) as PopupBattleDetail;
			return instance;
		}
	}

	public UIButton btnBuy;
	public UIButton btnExit;
	public UILabel txtTitle;
	public UILabel txtName;
	public UILabel txtCost;
	
	public GameObject panelHP;
	public UISprite hpBar;
	public UISprite spriteImg;

	public GameObject put;
	public UISprite iconCost;
	public UISprite staminaIcon;
	
	private BuyType buyType;
	/// <summary>
	/// The payload's runtime type depends on buyType: a GameObject for troops, BaseHP, an object[]
	/// of Element and BattlePos, Stamina, or an object[] of BattleUpgradePlace and
	/// ElementUpgradeCost. The age timer kind ignores it.
	/// </summary>
	private object data;
	/// <summary>
	/// The troop preview copy made by Show; each Show destroys the previous one.
	/// </summary>
	private GameObject troop;

	void Awake()
	{
		UIUtils.RegisterButtonListener(btnBuy, OnClickBuy);
		UIUtils.RegisterButtonListener(btnExit, OnClickExit);		
	}

	void OnClickExit()
	{
		Hide();
	}	

	/// <summary>
	/// Buy
	/// </summary>
	void OnClickBuy()
	{
		switch (buyType)
		{
		case BuyType.BUY_TROOP:
			BattleItemTroop battleTroop = (data as GameObject).GetComponent<BattleItemTroop>();
			// At 15 or more the click does nothing and the popup stays open.
			if (battleTroop.numberTroopMax >= 15)
			{
				return;
			}

			int[] costTroops = BattleManager.GetInstance.GetCostTroop(battleTroop.troopAI.prefix);
			// numberTroopMax indexes the price table, and past its end the highest price applies.
			// Example: prices {10, 20, 30} cost 20 with 1 owned and 30 with 5 owned.
			int cost = battleTroop.numberTroopMax >= costTroops.Length ? costTroops.Max() : costTroops[battleTroop.numberTroopMax];
			Debug.Log(cost + " || " + BattleUtils.userInfo.coins);

			// A balance exactly equal to the cost is enough.
			if (cost <= GameSharePref.GetCurrentCoins())
			{
				BattleManager.GetInstance.BuyTroopSccess(battleTroop.troopAI.prefix);
				ClientConnection.GetInstance.SendBuyTroop(battleTroop.troopAI.prefix, battleTroop.numberTroopMax, cost);
				BattlePanelUI.GetInstance.UpdateCoins(-cost);
				ClientConnection.GetInstance.SaveBattle();
			}
			else
			{
				HintSystem.Instance.ShowHint(Language.MAIN_NOT_ENOUGHT_COIN, Vector3.zero, 1f, 50, 500);
			}
			Hide();
			break;

		case BuyType.BUY_BASE_HP:
			BattleData.BaseHP baseHp = data as BattleData.BaseHP;
			Debug.Log(baseHp.level);
			int[] baseCost = baseHp.cost;
			// The price is indexed by the current level before the level is raised, so the next
			// purchase reads the next entry. Example: costs {100, 200} at level 0 charge 100, add
			// added to current and leave level 1, so the next offer costs 200.
			int totalCost = baseCost[baseHp.level];
			if (totalCost <= GameSharePref.GetCurrentCoins())
			{
				baseHp.current += baseHp.added;
				baseHp.level++;
				BattlePanelUI.GetInstance.UpdateCalBaseHP(baseHp);
				BattlePanelUI.GetInstance.UpdateCoins(-totalCost);
				// Saved locally before the request that carries the new current, added and level.
				BattleUtils.GetInstance.SaveChange(BattleManager.GetInstance.battleDataMain);
				RenbeDor.ConnectionManager.Instance.Send(new CSEBuyCastleHPReq(baseHp.current, baseHp.added, baseHp.level, totalCost));
				ClientConnection.GetInstance.SaveBattle();				
			}
			else
			{
				HintSystem.Instance.ShowHint(Language.MAIN_NOT_ENOUGHT_COIN, Vector3.zero, 1f, 50, 500);
			}
			Hide();
			break;

		case BuyType.BUY_ELEMENT:
			object[] elementAndPos = data as object[];
			BattleData.Element element = elementAndPos[0] as BattleData.Element;
			BattlePos pos = elementAndPos[1] as BattlePos;
			int count = BattleManager.GetInstance.GetCountElementLock(pos.age);
			// levelCount is 5 minus the number still locked and selects this unlock's price.
			// Example: with 3 locked, entry 2 is charged and 13 is sent to the server.
			int levelCount = 5 - count;
			int costElement = BattleManager.GetInstance.GetCostUnLockElementByAge(pos.age)[levelCount];

			if (costElement <= GameSharePref.GetCurrentCoins())
			{				
				BattleManager.GetInstance.BuyElement(element, pos);
				ClientConnection.GetInstance.SendBuyElement(pos, 11 + levelCount, costElement);
				BattlePanelUI.GetInstance.UpdateCoins(-costElement);
				ClientConnection.GetInstance.SaveBattle();
				BattleManager.GetInstance.AddButtonUpgradePlace();
			}
			else
			{
				HintSystem.Instance.ShowHint(Language.MAIN_NOT_ENOUGHT_COIN, Vector3.zero, 1f, 50, 500);
			}
			Hide();
			break;

		case BuyType.BUY_STAMINA:
			BattleData.Stamina staminaData = data as BattleData.Stamina;
			// Gems buy the missing stamina in chunks of max_stamina / buy_cost, rounded up.
			// Example: max 100, buy_cost 10 and current 37 give 63 / 10 = 6.3, so 7 gems.
			int gemCost = Mathf.CeilToInt((float)(staminaData.max_stamina - BattleUtils.currentStamina) / (float)(staminaData.max_stamina / staminaData.buy_cost));

			if (gemCost <= GameSharePref.GetCurrentGems())
			{				
				BattleUtils.currentStamina = staminaData.max_stamina;
				// StopAllCoroutines ends both regeneration and any pending Disconnect countdown on
				// that object.
				StaminaTimer.GetInstance.StopAllCoroutines();
				BattlePanelUI.GetInstance.UpdateStamina();
				BattlePanelUI.GetInstance.UpdateGems(-gemCost);
				RenbeDor.ConnectionManager.Instance.Send(new CSEUpdateStaminaReq(staminaData.max_stamina));
				RenbeDor.ConnectionManager.Instance.Send(new CSEUpdateGemCoinsReq(GameSharePref.GetCurrentGems(), GameSharePref.GetCurrentCoins()));
				HintSystem.Instance.ShowHint("Buy successful", Vector3.zero, 1f, 50, 500);
			}
			else
			{
				HintSystem.Instance.ShowHint(Language.MAIN_NOT_ENOUGHT_GEMS, Vector3.zero, 1f, 50, 500);
			}
			Hide();
			break;

		case BuyType.BUY_AGE_TIMER:
			// Looks up the entry for the next age. SingleOrDefault yields null when none matches
			// and throws when several do.
			BattleData.UpgradeAgeTime upgradeAgeTime = BattleManager.GetInstance.battleDataMain.min_upgrade_age_time
				.Where(d => d.age == BattleManager.GetInstance.age + 1)
				.SingleOrDefault();
			if (GameSharePref.GetCurrentCoins() >= upgradeAgeTime.cost)
			{
				// The request carries current before the offset is subtracted below.
				RenbeDor.ConnectionManager.Instance.Send(new CSEShortenAgeTimeReq(
					BattleManager.GetInstance.age,
					upgradeAgeTime.current,
					upgradeAgeTime.offset,
					upgradeAgeTime.cost
				));
				upgradeAgeTime.current -= upgradeAgeTime.offset;
				BattlePanelUI.GetInstance.UpdateCoins(-upgradeAgeTime.cost);
				BattleUtils.GetInstance.SaveChange(BattleManager.GetInstance.battleDataMain);
				// Called after the reduced value has been saved to the battle data.
				BattleNextAge.GetInstance.CalculateTimerAge(BattleManager.GetInstance.age);
				ClientConnection.GetInstance.SaveBattle();
			}
			else
			{
				HintSystem.Instance.ShowHint(Language.MAIN_NOT_ENOUGHT_COIN, Vector3.zero, 1f, 50, 500);
			}
			Hide();
			break;

		case BuyType.UPGRADE_PLACE:
			object[] upgradeAndCost = data as object[];
			BattleUpgradePlace upgrade = upgradeAndCost[0] as BattleUpgradePlace;
			BattleData.ElementUpgradeCost upgradeCost = upgradeAndCost[1] as BattleData.ElementUpgradeCost;
			float priceUpgrade = 0;
			// The place price is (2, 5 or 8 minus col) times added plus start, for ages 0, 1 and
			// 2. Example: age 1, col 3, added 50 and start 100 give (5-3)*50+100 = 200.
			if (upgrade.battlePos.age + 1 == 1)
			{
				priceUpgrade = (2 - upgrade.battlePos.col) * upgradeCost.added + upgradeCost.start;
			}
			else if (upgrade.battlePos.age + 1 == 2)
			{
				priceUpgrade = (5 - upgrade.battlePos.col) * upgradeCost.added + upgradeCost.start;
			}
			else if (upgrade.battlePos.age + 1 == 3)
			{
				priceUpgrade = (8 - upgrade.battlePos.col) * upgradeCost.added + upgradeCost.start;
			}
			if (GameSharePref.GetCurrentCoins() >= priceUpgrade)
			{
				// The request goes out before upgrade.Upgrade() changes the place, with the price
				// truncated to int, as is the coin deduction.
				RenbeDor.ConnectionManager.Instance.Send(new CSEUpgradeElementReq(upgrade.battlePos.row, upgrade.battlePos.col, upgrade.battlePos.age, (int)priceUpgrade));
				upgrade.Upgrade();
				ClientConnection.GetInstance.SaveBattle();
				BattlePanelUI.GetInstance.UpdateCoins((int)-priceUpgrade);
			}
			else
			{
				HintSystem.Instance.ShowHint(Language.MAIN_NOT_ENOUGHT_COIN, Vector3.zero, 1f, 50, 500);
			}
			Hide();
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Show active
	/// </summary>
	public void Show(string msg, BuyType buyType, object data)
	{
		// This ShowBlock is paired with the HideBlock in Hide.
		BattleManager.GetInstance.ShowBlock();
		this.buyType = buyType;
		this.data = data;
		// Slides the panel to local y 0; Hide sends it back to 1500.
		LeanTween.moveLocalY(gameObject, 0, 0.4f).setEase(LeanTweenType.easeSpring);
		// Reset on each call because the stamina case switches it to the gem icon.
		iconCost.spriteName = "GOLD";
		switch (buyType)
		{
		case BuyType.BUY_TROOP:
			BattleItemTroop battleTroop = (data as GameObject).GetComponent<BattleItemTroop>();
			int[] costTroops = BattleManager.GetInstance.GetCostTroop(battleTroop.troopAI.prefix);

			int cost = battleTroop.numberTroopMax >= costTroops.Length ? costTroops.Max() : costTroops[battleTroop.numberTroopMax];
			// The message template's [r] becomes the price; some kinds also fill [d].
			txtTitle.text = msg.Replace("[r]", cost.ToString());
			spriteImg.spriteName = "hung_1";
			panelHP.SetActive(false);
			// Removes the preview left by any previous Show before making a new one.
			Destroy(troop);
			// The preview copies the troop's object, is parented under the image sprite, moved to
			// the UI layer and halved in scale.
			troop = Instantiate(battleTroop.troopAI.gameObject, put.transform.position, Quaternion.identity) as GameObject;
			troop.transform.parent = spriteImg.transform;
			troop.layer = Layers.UILAYER;
			troop.transform.localScale = troop.transform.localScale / 2;
			txtCost.text = cost.ToString();
			txtName.text = battleTroop.troopAI.troopName.Trim();
			break;

		case BuyType.BUY_BASE_HP:
			Destroy(troop);
			BattleData.BaseHP baseHp = data as BattleData.BaseHP;
			int[] baseCost = baseHp.cost;
			int totalCost = baseCost[baseHp.level];
			txtTitle.text = msg.Replace("[r]", totalCost.ToString()).Replace("[d]", baseHp.added.ToString());
			spriteImg.spriteName = "item_mua mau thanh";
			panelHP.SetActive(true);
			// The bar shows current out of max, and the name shows current and current plus added.
			hpBar.fillAmount = (float)baseHp.current / (float)baseHp.max;
			txtName.text = baseHp.current + " to " + (baseHp.current + baseHp.added);
			txtCost.text = totalCost.ToString();
			break;

		case BuyType.BUY_ELEMENT:
			Destroy(troop);
			object[] elementAndPos = data as object[];
			BattleData.Element element = elementAndPos[0] as BattleData.Element;
			BattlePos pos = elementAndPos[1] as BattlePos;
			int count = BattleManager.GetInstance.GetCountElementLock(pos.age);
			int levelCount = 5 - count;
			int costElement = BattleManager.GetInstance.GetCostUnLockElementByAge(pos.age)[levelCount];
			txtTitle.text = msg.Replace("[r]", costElement.ToString());
			spriteImg.spriteName = "item_ mo o dat";
			panelHP.SetActive(false);
			string ageName = string.Empty;
			// Ages 0 to 3 get a name; any other age leaves it empty.
			if (pos.age == 0)
			{
				ageName = "Stone Age";
			}
			if (pos.age == 1)
			{
				ageName = "Tool Age";
			}
			if (pos.age == 2)
			{
				ageName = "Bronze Age";
			}
			if (pos.age == 3)
			{
				ageName = "Iron Age";
			}
			txtName.text = ageName;
			txtCost.text = costElement.ToString();
			break;

		case BuyType.BUY_STAMINA:
			Destroy(troop);
			BattleData.Stamina stamina = data as BattleData.Stamina;
			int gemCost = Mathf.CeilToInt((float)(stamina.max_stamina - BattleUtils.currentStamina) / (float)(stamina.max_stamina / stamina.buy_cost));
			txtTitle.text = msg.Replace("[r]", gemCost.ToString()).Replace("[d]", stamina.max_stamina.ToString());
			panelHP.SetActive(false);
			spriteImg.spriteName = "item_stamina";
			txtName.text = "Max : " + stamina.max_stamina.ToString() + " stamina";
			txtCost.text = gemCost.ToString();
			// Stamina is paid in gems, so the icon changes from the gold set above.
			iconCost.spriteName = "gem_items";
			break;

		case BuyType.BUY_AGE_TIMER:
			Destroy(troop);
			// Reads the next age's entry from GetBattleData(), while OnClickBuy reads it from
			// battleDataMain.
			BattleData.UpgradeAgeTime upgradeAgeTime = BattleUtils.GetInstance.GetBattleData().min_upgrade_age_time
				.Where(d => d.age == BattleManager.GetInstance.age + 1)
				.SingleOrDefault();
			txtTitle.text = msg.Replace("[r]", upgradeAgeTime.offset.ToString()).Replace("[d]", upgradeAgeTime.cost.ToString());
            spriteImg.spriteName = "item_giam thoi gian len doi";
			panelHP.SetActive(false);
			// Example: timerAge 120 and offset 30 read as 120s down to 90s.
			txtName.text = BattleNextAge.GetInstance.timerAge + "s down to " + (BattleNextAge.GetInstance.timerAge - upgradeAgeTime.offset) + "s";
			txtCost.text = upgradeAgeTime.cost.ToString();
			break;

		case BuyType.UPGRADE_PLACE:
			Destroy(troop);
			// This kind shows the message as given, with no placeholders filled.
			txtTitle.text = msg;
			spriteImg.spriteName = "item_ nang cap o dat";
			object[] objectUpgrade = data as object[];
			BattleUpgradePlace battleUpgradePlace = objectUpgrade[0] as BattleUpgradePlace;
			BattleData.ElementUpgradeCost upgradeCostPlaces = objectUpgrade[1] as BattleData.ElementUpgradeCost;
			panelHP.SetActive(false);
			float priceUpgrade = 0;
			if (battleUpgradePlace.battlePos.age + 1 == 1)
			{
				priceUpgrade = (2 - battleUpgradePlace.battlePos.col) * upgradeCostPlaces.added + upgradeCostPlaces.start;
			}
			else if (battleUpgradePlace.battlePos.age + 1 == 2)
			{
				priceUpgrade = (5 - battleUpgradePlace.battlePos.col) * upgradeCostPlaces.added + upgradeCostPlaces.start;
			}
			else if (battleUpgradePlace.battlePos.age + 1 == 3)
			{
				priceUpgrade = (8 - battleUpgradePlace.battlePos.col) * upgradeCostPlaces.added + upgradeCostPlaces.start;
			}
			// The float price is shown through its default ToString.
			txtCost.text = priceUpgrade.ToString();			
			string level = string.Empty;
			string toLevel = string.Empty;
            
				// level names the current age and toLevel the next one. Example: age 1 reads as
				// Tool Age to Bronze Age.
				if (battleUpgradePlace.battlePos.age == 0)
				{
					level = "Stone Age";
				}
				else if (battleUpgradePlace.battlePos.age == 1)
				{
					level = "Tool Age";
				}
				else if (battleUpgradePlace.battlePos.age == 2)
				{
					level = "Bronze Age";
				}
				else if (battleUpgradePlace.battlePos.age == 3)
				{
					level = "Iron Age";
				}

				if (battleUpgradePlace.battlePos.age + 1 == 0)
				{
					toLevel = "Stone Age";
				}
				else if (battleUpgradePlace.battlePos.age + 1 == 1)
				{
					toLevel = "Tool Age";
				}
				else if (battleUpgradePlace.battlePos.age + 1 == 2)
				{
					toLevel = "Bronze Age";
				}
				else if (battleUpgradePlace.battlePos.age + 1 == 3)
				{
					toLevel = "Iron Age";
				}
			txtName.text = level + " to " + toLevel;
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Hide
	/// </summary>
	public void Hide()
	{
		// The block is released at once, but the UI root and the popup are only deactivated after
		// the 0.2-second slide finishes.
		BattleManager.GetInstance.HideBlock();
		LeanTween.moveLocalY(gameObject, 1500, 0.2f).setOnComplete(() => {
			BattleManager.GetInstance.uiRoot.SetActive(false);			
			gameObject.SetActive(false);
			});
	}
}
