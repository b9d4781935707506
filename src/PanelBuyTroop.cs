/*
 * Drives a buy panel that sits above the selected troop icon and changes that troop's count. Show
 * binds it to a TroopIconHandler and fills in the number and cost. The add button spends the
 * troop's gold and food through GameManager, and the sub button removes one troop through the
 * handler. In normal mode a coroutine polls every 0.3s, setting IsBuy and the add sprite from
 * whether the mines cover the cost.
 */
using UnityEngine;
using System.Collections;

public class PanelBuyTroop : MonoBehaviour
{
	private static PanelBuyTroop instance;
	private Vector3 pos;
	private Transform trans;
	private TroopIconHandler iconHandler;
	public tk2dTextMesh txtNumber;
	public tk2dTextMesh txtCoin;
	public tk2dButton btnSub;
	public tk2dButton btnAdd;
	private tk2dSprite btnSubSprite;
	private tk2dSprite btnAddSprite;
	public tk2dSprite coinSprite;
	private bool IsBuy;

	public static PanelBuyTroop GetInstance {
		get {
			if (instance == null) {
				// The lookup is by object name, so the scene needs an object named
				// "_PanelBuyTroop" that carries this component.
				instance = GameObject.Find("_PanelBuyTroop").GetComponent<PanelBuyTroop>();
			}

			return instance;
		}
	}

	void Awake()
	{
		trans = this.transform;
		btnSubSprite = btnSub.GetComponent<tk2dSprite>();
		btnAddSprite = btnAdd.GetComponent<tk2dSprite>();

		UIUtils.RegisterButtonListener(btnAdd, OnClickAdd);
		UIUtils.RegisterButtonListener(btnSub, OnClickSub);
	}

	void  Start () 
	{
		if (GameManager.GetInstance.IsNormalMode()) {
			// Outside normal mode the poll never starts, so IsBuy stays false and OnClickAdd does
			// nothing.
			StartCoroutine("CheckEnoughtMoney");
		}		
		pos.y = -400;
		trans.localPosition = pos;
	}

	private void OnClickSub(tk2dButton source)
	{
		if (iconHandler.numberBuyTroop <= 0) {
			btnSubSprite.SetSprite("plus-bar 03_deactive");
			return;
		}
		iconHandler.SubTroop();
		txtNumber.text = iconHandler.numberBuyTroop.ToString();
	}

	private void OnClickAdd(tk2dButton source)
	{		
		// IsBuy can be up to 0.3s old, so the cost is checked again against the current mines
		// before anything is spent.
		if (IsBuy && IsEnoughtCost()) {			
			TutorialGameManager.ActionButtonOnClick();
			iconHandler.PlusTroop();
			txtNumber.text = iconHandler.numberBuyTroop.ToString();			
			btnSubSprite.SetSprite("plus-bar 02");
			GameManager.GetInstance.UpdateCost(-iconHandler.troopAI.cost.gold, -iconHandler.troopAI.cost.food);
		}
	}

	private bool IsEnoughtCost()
	{
		if (iconHandler == null) {
			return false;
		}
		bool isEnough = iconHandler.troopAI.cost.gold <= GameManager.GetInstance.goldMine && iconHandler.troopAI.cost.food <= GameManager.GetInstance.foodMine;

		if (isEnough) {
			return true;
		}
		return false;
	}
	
	IEnumerator CheckEnoughtMoney()
	{
		while (true) {
			yield return new WaitForSeconds(0.3f);
			if (iconHandler != null) {
				if (IsEnoughtCost()) {
					IsBuy = true;
					btnAddSprite.SetSprite("plus-bar 04");
				} else {
					IsBuy = false;
					btnAddSprite.SetSprite("plus-bar 06_deactive");
				}
			}			
		}
	}

	public void UpdateNumberText()
	{
		if (iconHandler.numberBuyTroop <= 0) {
			iconHandler.numberBuyTroop = 0;
		}
		txtNumber.text = iconHandler.numberBuyTroop.ToString();
	}

	public void UpdateSubButton()
	{
		if (iconHandler.numberBuyTroop > 0) {
			btnSubSprite.SetSprite("plus-bar 02");
		}
		else {
			btnSubSprite.SetSprite("plus-bar 03_deactive");
		}
	}

	public void Show(TroopIconHandler iconHandler)
	{
		this.iconHandler = iconHandler;
		pos.x = iconHandler.transform.parent.localPosition.x;
		pos.y = iconHandler.transform.localPosition.y + 90f;
		trans.localPosition = pos;
		txtNumber.text = iconHandler.numberBuyTroop.ToString();
		// Only a troop whose gold or food cost is zero updates the coin text and icon; if both
		// costs are nonzero, the previous values stay shown.
		if (iconHandler.troopAI.cost.gold == 0) {
			txtCoin.text = iconHandler.troopAI.cost.food.ToString();
			coinSprite.SetSprite("meat_items");
		}
		else if (iconHandler.troopAI.cost.food == 0) {
			txtCoin.text = iconHandler.troopAI.cost.gold.ToString();
			coinSprite.SetSprite("xu_item");
		}
		UpdateSubButton();
	}

	public void Hide()
	{
		pos.y = -300f;
		trans.localPosition = pos;
	}
}
