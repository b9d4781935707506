/*
 * Plain field containers for battle settings (troops, elements, stamina, base HP and costs), plus
 * a button that opens the purchase popup for one element slot.
 */
using UnityEngine;

public class BattleData {
	
	public TroopData[] troop_data;
	public Element[] elements;
	public Stamina stamina;
	public BaseHP base_hp;
	public UpgradeAgeTime[] min_upgrade_age_time;
	public ElementUnlockCost[] element_unlock_cost;
	public ElementUpgradeCost[] element_upgrade_cost;
	public float find_cost;
	public int pass_tutorial;
	
	public class UpgradeAgeTime{
		public int age;
		public int max;
		public int min;
		public int current;
		public int offset;
		public int cost;
	}
	
	public class TroopData{
		public string name;
		public int count;
		public int[] recruit_cost;
	}
	
	public class Element{
		public int column;
		public int row;
		public int age;
		public string name;
		
	}
	
	public class ElementUnlockCost{
		public int age;
		public int[] values;
	}
	
	public class Stamina{
		public int attack_cost;
		public int buy_cost;
		public int max_stamina;
		public int stamina_refresh;
	}
	
	public class BaseHP{
		public int current;
		public int max;
		public int added;
		public int level;
		public int[] cost;
	}
	
	public class ElementUpgradeCost{
		public int age;
		public int start;
		public int added;
	}
}

public class BattleElementBuy : ButtonBase
{
	/// <summary>
	/// Both properties must be set before a click, because they are passed to the popup as they
	/// are.
	/// </summary>
	public BattleData.Element element {get;set;}
	public BattlePos battlePos {get;set;}

	/// <summary>
	/// When offline, a click only shows a hint. Otherwise the detail popup opens and receives
	/// element and battlePos, in that order, inside an object array, so the popup must read them by
	/// position.
	/// </summary>
	public override void OnClick(tk2dButton source)
	{ 
		if(!RenbeDor.ConnectionManager.Instance.isOnline)
		{
			HintSystem.Instance.ShowHint(Language.NO_CONNECTION, Vector3.zero, 1f, 50, 500);
			return;
		}

		BattleManager.GetInstance.ShowPopupDetail();
		PopupBattleDetail.GetInstance.Show("Open place to deploy more troops", BuyType.BUY_ELEMENT, new object[] { element, battlePos });
	}
}
