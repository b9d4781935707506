/*
 * A single buy button shown for a selected troop item. Show moves it to its original position and
 * remembers the item, Hide moves it to y -10, and a click opens the purchase popup for that item.
 */
using UnityEngine;

public class ButtonBuyTroopManager : MonoBehaviour
{
	private static ButtonBuyTroopManager instance;

	private Vector3 hidePos;
	private Vector3 posCurrent;

	private tk2dButton btnBuy;
	private BattleItemTroop battleItemTroop;

	public static ButtonBuyTroopManager GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<ButtonBuyTroopManager>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		// The scene position is kept as the visible position before the button is parked at y -10.
		posCurrent = transform.position;
		hidePos.x = transform.position.x;
		hidePos.y = -10;
		transform.position = hidePos;

		btnBuy = GetComponent<tk2dButton>();
		btnBuy.ButtonDownEvent += OnClickBuyTroop;
	}

	private void OnClickBuyTroop(tk2dButton source)
	{
		BattleManager.GetInstance.ShowPopupDetail();
		// battleItemTroop is set only by Show, so a click must follow a Show call.
		PopupBattleDetail.GetInstance.Show("Buy troop to deploy on battle field", BuyType.BUY_TROOP, battleItemTroop.gameObject);
	}

	public void Show(BattleItemTroop battleItemTroop)
	{
		this.battleItemTroop = battleItemTroop;
		transform.position = posCurrent;
	}

	public void Hide()
	{
		BattleManager.GetInstance.HideFocus();
		transform.position = hidePos;
	}
}
