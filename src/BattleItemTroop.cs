/*
 * Lets the player drag one troop of a stocked type from a panel icon onto the battle grid. Init
 * reads the grid bounds and sets the stock from a maximum minus the matching troops already in the
 * scene. OnMouseDown spawns a copy, OnMouseDrag moves it and snaps it to nearby grid cells, and
 * OnMouseUp either places it and takes one from the stock or destroys it. UpdateBuyTroop raises
 * the stock and its saved maximum, up to 15.
 */
using UnityEngine;
using System.Linq;

public class BattleItemTroop : MonoBehaviour
{
	public TroopAI troopAI;
	public int levelUnlock;
	public int ageIconTroop;
	public int group;

	private Transform trans;
	private TroopAI troopSpawn;

	public int numberTroop { get; set; }

	public int numberTroopMax { get; set; }

	public bool IsLock { get; set; }

	public float timerDeploy { get; set; }

	private Vector3 offset;

	private float min;
	private float max;
	private float minX;
	private float maxX;

	private Transform troopTransform;
	private GameObject panelObj;
	private Camera cameraMain;

	private bool merge = false;

	private tk2dTextMesh txtNumberTroop;
	private int numberTroopTotal = 0;
	private GameObject goBuy;

	public void Init (int numberMax, bool IsLock)
	{
		this.IsLock = IsLock;
		cameraMain = Camera.main;
		trans = transform;
		// These bounds are in the grid's local space, which is the space DragTroop compares the
		// troop's localPosition against.
		min = MapUtils.GetMapBattleMatrix ().Min (d => d.pos.y);
		max = MapUtils.GetMapBattleMatrix ().Max (d => d.pos.y);
		maxX = MapUtils.GetMapBattleMatrix ().Max (d => d.pos.x);
		minX = MapUtils.GetMapBattleMatrix ().Min (d => d.pos.x);

		numberTroopMax = numberMax;
		numberTroopTotal = numberMax;
		// Each troop in the scene with the same prefix uses one unit of stock. For example, a
		// maximum of 5 with 2 such troops on the field leaves 3, and the total is clamped at 0.
		TroopAI[] troopOnland = GameObject.FindObjectsOfType<TroopAI> ();
		if (troopOnland != null && troopOnland.Length > 0) {
			foreach (TroopAI t in troopOnland) {
				if (t.prefix == troopAI.prefix) {
					numberTroopTotal--;
				}
			}
		}
		if (numberTroopTotal < 0)
			numberTroopTotal = 0;
		txtNumberTroop = trans.FindChild ("_panel").FindChild ("_TxtNumber").GetComponent<tk2dTextMesh> ();
		// numberTroop starts at 0 and UpdateNumberTroop adds to it, so passing the total sets the
		// counter to that total. If the text mesh was not found, the counter stays at 0.
		UpdateNumberTroop (numberTroopTotal);
		if (IsLock) {
			// hien thi khoa
			GameObject lockIcon = Instantiate (BattleManager.GetInstance.lockAvatar, trans.position, Quaternion.identity) as GameObject;
			lockIcon.transform.parent = trans;
		}

	}

	void OnMouseDown ()
	{
		// With no stock but the slot unlocked, only the focus marker and buy button appear, so the
		// player can buy more. A locked slot shows its unlock stage instead.
		if (numberTroop <= 0 || IsLock) {
			if (IsLock) {
				ButtonBuyTroopManager.GetInstance.Hide ();
				HintSystem.Instance.ShowHint ("Unlock by stage " + this.levelUnlock, Vector3.zero, 1f, 50, 500);
			} else {
				BattleManager.GetInstance.ShowIconFocus (trans);
				ButtonBuyTroopManager.GetInstance.Show (this);
			}
			return;
		}

		BattleManager.GetInstance.ShowIconFocus (trans);
		BattleManager.GetInstance.ShowElementCheck (ageIconTroop);
		ButtonBuyTroopManager.GetInstance.Show (this);

		// The copy goes under the battle matrix so its localPosition uses the same coordinates as
		// the BattlePos entries.
		var item = Instantiate (troopAI.gameObject, transform.position, transform.rotation) as GameObject;
		troopTransform = item.transform;
		troopSpawn = item.GetComponent<TroopAI> ();
		item.transform.parent = BattleManager.GetInstance.matrix;
		Utils.SortOrderToolkit2D (troopSpawn.GetComponent<tk2dSprite> (), 100);
		// tat active
		troopSpawn.navigate.SetActive (false);
		// The offset keeps the grab point under the cursor, so the troop does not jump to the
		// pointer when the drag starts.
		offset = troopTransform.position - cameraMain.ScreenToWorldPoint (Input.mousePosition);
	}

	void OnMouseDrag ()
	{
		DragTroop ();
	}

	private Vector3 posDistance;
	private Vector3 posItem;

	private void DragTroop ()
	{
		// troopSpawn is only set by OnMouseDown and cleared by OnMouseUp, so a drag with no
		// spawned copy does nothing.
		if (numberTroop <= 0 || troopSpawn == null || IsLock) {
			return;
		}
		Vector3 curPos = cameraMain.ScreenToWorldPoint (Input.mousePosition) + offset;
		curPos.z = 0;
		troopTransform.position = curPos;
		// Every cell is checked against the troop's current position, which may already be
		// snapped. A later cell within 0.75 of that point can take over the snap, so the last
		// match in iteration order decides parentSpawn.
		foreach (BattlePos item in MapUtils.GetMapBattleMatrix ()) {
		
			if (Mathf.RoundToInt (troopTransform.localPosition.y) < min
			    || Mathf.RoundToInt (troopTransform.localPosition.y) > max
			    || Mathf.RoundToInt (troopTransform.localPosition.x) < minX) {
				merge = false;
			} else if (Mathf.RoundToInt (troopTransform.localPosition.x) > maxX) {
				merge = false;
				
			}
			posDistance.x = troopTransform.localPosition.x;
			posDistance.y = troopTransform.localPosition.y;
			posItem.x = item.pos.x;
			posItem.y = item.pos.y;
			float distance = Vector3.Distance (posDistance, posItem);
			if (distance <= 0.75f) {
				troopTransform.localPosition = item.pos;
				merge = true;
				parentSpawn = item;
			}
		}
	}

	BattlePos parentSpawn;

	/// <summary>
	/// Drop handling needs merge and parentSpawn, which DragTroop sets during the same drag.
	/// </summary>
	void OnMouseUp ()
	{
		// http://answers.unity3d.com/questions/883952/how-to-convert-screen-pixel-value-into-world-uni-1.html
		
		Vector3 mousePosWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition) + offset;
		if (numberTroop <= 0 || troopSpawn == null || troopSpawn.gameObject.activeSelf == false || IsLock) {
			return;
		}
		BattleManager.GetInstance.HideElementCheck (ageIconTroop);
		if (merge) {
			// isTileTaken being true means the tile is taken; the troop is placed only on a free,
			// unlocked tile of the matching age.
			bool isTileTaken = BattleManager.GetInstance.CheckCanDropTroop (troopTransform.localPosition, troopTransform.gameObject);
			bool checkTileAge = false;
			// The tile fits only when its element age is one above the battle's age. For example,
			// a battle age of 2 accepts tiles whose element age is 3.
			if (BattleManager.GetInstance.age == (parentSpawn.element.age - 1)) {
				checkTileAge = true;
			}
			if (!isTileTaken && checkTileAge && !parentSpawn.IsLock) {
				troopTransform.localPosition = parentSpawn.pos;
				// For example, a local scale of 1.2 becomes 1.
				troopTransform.localScale = troopTransform.localScale / 1.2f;
				// tao item drag
				GameObject troopDrag = new GameObject ("troop_drag");
				troopDrag.layer = Layers.NUMBER_UI;
				troopDrag.transform.parent = troopTransform;
				troopDrag.transform.position = Vector3.zero;
				troopDrag.transform.localPosition = Vector3.zero;
				Rigidbody rigidBody = troopDrag.AddComponent<Rigidbody> ();
				rigidBody.useGravity = false;
				BoxCollider boxCollider = troopDrag.AddComponent<BoxCollider> ();

				boxCollider.size = new Vector3 (0.8f, 0.8f, 1f);
				boxCollider.isTrigger = true;
				troopDrag.AddComponent<BattleTroopDrag> ();
				troopDrag.GetComponent<BattleTroopDrag> ().SetBattlePosition (parentSpawn);
				troopDrag.GetComponent<BattleTroopDrag> ().SetBattleItem (this);
				Utils.SortOrderToolkit2D (troopTransform.GetComponent<tk2dSprite> (), -parentSpawn.zIndex);
				// One unit of stock is used only on a successful placement. Rejected or unsnapped
				// drops destroy the copy without changing the count.
				UpdateNumberTroop (-1);

				BattleManager.GetInstance.PutTroopToMap (parentSpawn.row, parentSpawn.col, troopAI.prefix);


				
				ButtonBuyTroopManager.GetInstance.Hide ();
				BattleNextAge.GetInstance.CalculateTimerAge (BattleManager.GetInstance.age);
				TutorialGameManager.ActionComplete ();

				BattleManager.GetInstance.ShowHideButtonUpgradePlace (parentSpawn, false);
			} else {
				string whereAge = string.Empty;
				if (ageIconTroop == Constants.STONE_AGE) {
					whereAge = "Stone";
				}
				if (ageIconTroop == Constants.TOOL_AGE) {
					whereAge = "Tool";
				}
				if (ageIconTroop == Constants.BRONZE_AGE) {
					whereAge = "Bronze";
				}
				if (ageIconTroop == Constants.IRON_AGE) {
					whereAge = "Iron";
				}
				
				HintSystem.Instance.ShowHint ("Wrong place. You need to put this troop on empty place of [r] age.".Replace ("[r]", whereAge), Vector3.zero, 2f, 50, 500);
				Destroy (troopTransform.gameObject);
				
			}
		} else {
			Destroy (troopTransform.gameObject);
		}
		// Clearing troopSpawn makes later drag and drop events do nothing until the next
		// OnMouseDown spawns a new copy.
		merge = false;
		troopSpawn = null;
	}


	public void UpdateNumberTroop (int number)
	{
		if (txtNumberTroop == null)
			return;
		numberTroop += number;
		txtNumberTroop.text = numberTroop.ToString ();
	}

	public void UpdateBuyTroop ()
	{
		// The saved maximum is capped at 15.
		if (numberTroopMax >= 15) {
			if (goBuy != null)
				goBuy.SetActive (false);
			return;
		}
		numberTroopMax++;
		UpdateNumberTroop (1);

		// Only the first entry whose name matches the prefix gets the new maximum and is saved. If
		// no entry matches, the raise is not saved.
		foreach (var item in BattleManager.GetInstance.troopNumberDataList) {
			if (item.name == troopAI.prefix) {
				item.count = numberTroopMax;
				BattleUtils.GetInstance.SaveChange (BattleManager.GetInstance.battleDataMain);
				break;
			}
		}
	}

}
