using UnityEngine;

/// <summary>
/// One tab of the rank screen: the table's description, the player's own row, and one DRankItem
/// row per listed player.
/// </summary>
public class TabItem : MonoBehaviour {
	public UILabel description;
	public UILabel myPosition;
	public UILabel myName;
	public UILabel myLevel;
	public UILabel myBalance;
	public UILabel myGem;

	public DGridManager grid;
	public GameObject rankItemPrefab;

	public void SetData(ERankItem rankItem)
	{
		description.text = rankItem.description;
		myPosition.text = rankItem.myPosition;
		myName.text = rankItem.myName;
		myLevel.text = rankItem.myLevel.ToString();
		myBalance.text = rankItem.myBalance.ToString();
		myGem.text = rankItem.myGem.ToString();

		// Rows are numbered from 1 in list order.
		for (int i = 0; i < rankItem.playerItems.Count; i++) {
			DRankItem row = (DRankItem)grid.AddItem(rankItemPrefab, true);
			row.SetData((PlayerRankItem)rankItem.playerItems[i], i + 1);
		}
	}
}
