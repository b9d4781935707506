/*
 * Lets the player drag a placed troop over the battle grid and snaps it to nearby cells. On
 * release the troop is moved to a valid cell, sent back to where it was, or removed. The dragged
 * object is the parent transform, and cell positions and grid bounds come from
 * MapUtils.GetMapBattleMatrix. BattleManager is told of every move or removal so map data,
 * upgrade-place buttons and highlights stay in step. SetBattlePosition and SetBattleItem must run
 * before any mouse event, since the handlers read battlePos and the item fields.
 */
using System.Linq;
using UnityEngine;

public class BattleTroopDrag : MonoBehaviour
{
	private GameObject go;
	private Vector3 offset;
	private float min;
	private float max;
	private float minX;
	private float maxX;
	private Transform troopTransform;
	private Camera cameraMain;
	/// <summary>
	/// Set during a drag once the troop has snapped to a cell; cleared at the end of every release.
	/// </summary>
	private bool merge;
	/// <summary>
	/// Local position to return to when a drop is refused; updated after each release.
	/// </summary>
	private Vector3 posCurrent;

	private Vector3 posDistance;
	private Vector3 posItem;
	/// <summary>
	/// Cell the troop last snapped to during the drag.
	/// </summary>
	private BattlePos parentSpawn;
	/// <summary>
	/// True while the troop overlaps a collider with the tag checked in the trigger callbacks; a
	/// release in that state removes the troop.
	/// </summary>
	private bool IsRemove;

	public int row { get; set; }
	public int column { get; set; }

	public BattlePos battlePos { get; set; }
	public BattleItemTroop battleItem { get; set; }

	public string troopPrefix { get; set; }
	public int ageIconTroop { get; set; }

	private void Start()
	{
		cameraMain = Camera.main;
		troopTransform = transform.parent;
		posCurrent = troopTransform.localPosition;
		// Grid extents in local coordinates; DragTroop uses them to clear merge when the troop
		// leaves the grid.
		min = MapUtils.GetMapBattleMatrix().Min(d => d.pos.y);
		max = MapUtils.GetMapBattleMatrix().Max(d => d.pos.y);

		maxX = MapUtils.GetMapBattleMatrix().Max(d => d.pos.x);
		minX = MapUtils.GetMapBattleMatrix().Min(d => d.pos.x);
	}

	public void SetBattlePosition(BattlePos battlePos)
	{
		this.battlePos = battlePos;
	}

	public void SetBattleItem(BattleItemTroop battleItem)
	{
		this.battleItem = battleItem;
		troopPrefix = battleItem.troopAI.prefix;
		ageIconTroop = battleItem.ageIconTroop;
	}

	void OnMouseDown()
	{
		offset = troopTransform.position - cameraMain.ScreenToWorldPoint(Input.mousePosition);
		BattleManager.GetInstance.ShowElementCheck(battlePos.age);
		BattleManager.GetInstance.ShowTrash();
		BattleManager.GetInstance.HideFocus();
	}

	void OnMouseDrag()
	{
		DragTroop();
	}

	private void DragTroop()
	{
		// The offset taken in OnMouseDown keeps the grab point under the cursor; z is forced to 0.
		Vector3 pos = cameraMain.ScreenToWorldPoint(Input.mousePosition) + offset;
		pos.z = 0f;
		troopTransform.position = pos;

		foreach (var item in MapUtils.GetMapBattleMatrix())
		{
			int tranY = Mathf.RoundToInt(troopTransform.localPosition.y);
			int tranX = Mathf.RoundToInt(troopTransform.localPosition.x);
			if ((tranY < min || tranY > max) || tranX < minX)
			{
				merge = false;
			}
			else if (tranX > maxX)
			{
				merge = false;
			}

			// Only x and y are copied into these vectors and z stays 0, so depth is ignored; any
			// cell within 0.72 units snaps the troop onto it.
			posDistance.x = troopTransform.localPosition.x;
			posDistance.y = troopTransform.localPosition.y;
			posItem.x = item.pos.x;
			posItem.y = item.pos.y;

			float dist = Vector3.Distance(posDistance, posItem);
			if (dist <= 0.72f)
			{
				troopTransform.localPosition = item.pos;
				merge = true;
				parentSpawn = item;
			}
		}
	}

	void OnMouseUp()
	{
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset;
		BattleManager.GetInstance.HideElementCheck(battlePos.age);
		BattleManager.GetInstance.HideTrash();

		if (IsRemove)
		{
			bool isDestroy = true;
			if (isDestroy)
			{
				Destroy(gameObject);
				Destroy(troopTransform.gameObject);
				IsRemove = false;

				BattleManager.GetInstance.RemoveTroopToMap(battlePos.row, battlePos.col, troopPrefix);

				var battleItemTroop = BattleManager.GetInstance.GetBattleItemTroopOnMap(troopPrefix);
				if (battleItemTroop != null)
				{
					battleItemTroop.UpdateNumberTroop(1);
				}

				// Only troops of the current age affect the next-age timer, so only they trigger a
				// recalculation.
				if (ageIconTroop == BattleManager.GetInstance.age)
				{
					BattleNextAge.GetInstance.CalRemove(ageIconTroop);
				}

				TutorialGameManager.ActionComplete();
				BattleManager.GetInstance.ShowHideButtonUpgradePlace(battlePos, true);
			}
			else
			{
				troopTransform.localPosition = posCurrent;
			}
		}
		else
		{
			if (merge)
			{
				// The result of CheckCanDropTroop is read as "tile taken". The drop succeeds only
				// when the tile is free, the target cell has the same age as the current place and
				// the target is not locked.
				bool isTileTaken = BattleManager.GetInstance.CheckCanDropTroop(troopTransform.localPosition, troopTransform.gameObject);
				bool IsSameAge = false;
				if (battlePos.age == parentSpawn.age)
				{
					IsSameAge = true;
				}

				if (!isTileTaken && IsSameAge && !parentSpawn.IsLock)
				{
					troopTransform.localPosition = parentSpawn.pos;
					// Sort order follows the negated zIndex of the target cell.
					Utils.SortOrderToolkit2D(troopTransform.GetComponent<tk2dSprite>(), -parentSpawn.zIndex);

					// The old place gets its upgrade button back and the new place loses its
					// button before the map entry moves to the new row and column.
					BattleManager.GetInstance.ShowHideButtonUpgradePlace(battlePos, true);
					BattleManager.GetInstance.ShowHideButtonUpgradePlace(parentSpawn, false);

					BattleManager.GetInstance.ChangeTroopToMap(battlePos.row, battlePos.col, parentSpawn.row, parentSpawn.col, troopPrefix);
					battlePos = parentSpawn;
				}
				else
				{
					// Age name used in the hint; an age outside the four constants leaves it
					// empty.
					string age = string.Empty;
					if (ageIconTroop == Constants.STONE_AGE)
					{
						age = "Stone";
					}
					if (ageIconTroop == Constants.TOOL_AGE)
					{
						age = "Tool";
					}
					if (ageIconTroop == Constants.BRONZE_AGE)
					{
						age = "Bronze";
					}
					if (ageIconTroop == Constants.IRON_AGE)
					{
						age = "Iron";
					}

					HintSystem.Instance.ShowHint("Wrong place. You need to put this troop on empty place of [r] age.".Replace("[r]", age), Vector3.zero, 2f);
					troopTransform.localPosition = posCurrent;
				}
			}
			else
			{
				troopTransform.localPosition = posCurrent;
			}
		}
		posCurrent = troopTransform.localPosition;
		merge = false;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "PriraRio-PanelBattle")
		{
			IsRemove = true;
		}
	}

	void OnTriggerExit(Collider col)
	{
		if (col.tag == "PriraRio-PanelBattle")
		{
			IsRemove = false;
		}
	}
}
