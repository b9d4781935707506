/*
 * A button on a grid place that offers to raise the place to the next age. Clicking opens the
 * detail popup with the next-age cost, and Upgrade applies the change, saves, refreshes the
 * related UI and destroys the button.
 */
using System.Linq;
using UnityEngine;

public class BattleUpgradePlace : ButtonBase
{
	public BattleData.Element element { get; set; }
	public BattlePos battlePos { get; set; }

	public void UpdateImg()
	{
		// The sprite shows the target age: age 1 gives "upgrade_2".
		GetComponent<tk2dSprite>().SetSprite("upgrade_" + (element.age + 1).ToString());
	}

	public override void OnClick(tk2dButton source)
	{
		// Only places in columns up to 8 respond to clicks.
		if (element.column <= 8)
		{
			BattleData.ElementUpgradeCost cost = BattleManager.GetInstance.battleDataMain.element_upgrade_cost.SingleOrDefault(d => d.age == (battlePos.age + 1));
			BattleManager.GetInstance.ShowPopupDetail();
			PopupBattleDetail.GetInstance.Show("Upgrade place to deploy troops of next age", BuyType.UPGRADE_PLACE, new object[] { this, cost });
		}
	}

	public void Upgrade()
	{
		// Both element and battlePos are incremented so the saved data and the drop checks see the
		// same age.
		element.age += 1;
		battlePos.age += 1;

		BattleManager.GetInstance.GetRectangleByElement(element).UpdateNumber(element.age);
		BattleManager.GetInstance.Save();
		BattleManager.GetInstance.ReloadButtonUpgrade();
		BattleManager.GetInstance.ChangeElementCheck(battlePos);

		Destroy(gameObject);
	}
}
