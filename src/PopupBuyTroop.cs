/*
 * Fills the troop purchase popup with icons and drives their timers. Start takes the item slots
 * from GameManager and the troop list from ConfigGame, then LoadItemTroop spawns one pooled icon
 * per configured troop under a slot. Only ordinary troop icons go into troopIconHanlers, which
 * other code reads to price and complete purchases. UpdateTimerWithQuickFight starts each icon's
 * timers according to the current game mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;

public class PopupBuyTroop : MonoBehaviour {
	private static PopupBuyTroop instance;

	public GameObject[] troopItems { get; set;}
	
	[HideInInspector]
	public List<TroopIconHandler> troopIconHanlers = new List<TroopIconHandler>();

	private TroopAI troopSpawn;
	public List<TroopAI> troops { get; set; }

	private Vector3 pos;


	public static PopupBuyTroop GetInstance {
		get {
			if(instance == null)
				instance = GameObject.Find("_PopupBuyTroop").GetComponent<PopupBuyTroop>();
			return instance;
		}
	}

	void Start () {
		troopItems = GameManager.GetInstance.troopItems;
		troops = ConfigGame.GetInstance.troops;
		LoadItemTroop(GameManager.GetInstance.age);
	}

	public void LoadItemTroop(int age) {
		troopIconHanlers.Clear();
		
		List<TroopIconHandler> list = ConfigGame.GetInstance.GetAllTroopByAge().OrderBy(d => d.group).ToList();
		float maxIconInList = 8f;
		// The grid has at least 8 cells in rows of 4: 10 troops give 3 rows, and 5 troops still
		// give 2.
		float totalIcon = list.Count > maxIconInList ? list.Count : maxIconInList;
		float iconInRow = 4f;
		int rowCount = (int)Mathf.Ceil((totalIcon / iconInRow));
		
		int index = 0;
		int iconDefense = 0;
		int idIndex = 0;
		
		// The two slots with the highest names hold walls and towers, so at most two wall or tower
		// entries can be placed.
		GameObject[] mainTowerItem = troopItems.OrderByDescending(d => d.name).Take(2).ToArray();
		
		for (int i = 0; i < rowCount; i++) {
			for (int j = 0; j < iconInRow; j++) {
				// Grid cells past the end of the list are skipped.
				if(index >= list.Count) continue;
				
				TroopIconHandler icon = list.ElementAt(index);
				TroopIconHandler troopIcon = null;
				
				if(icon.IsWallOrTower())
				{
					GameObject item = mainTowerItem.ElementAt(iconDefense);
					LoadTroopIconHandler(item, icon);
					iconDefense ++;
				}
				else
				{
					GameObject item = troopItems.ElementAt(idIndex);
					troopIcon = LoadTroopIconHandler(item, icon);
				}
				
				// Only a spawned ordinary icon advances idIndex, so troop slots fill in order with
				// no gaps left by defence icons.
				if(troopIcon != null)
					idIndex ++;
				
				index ++;
			}
		}
	}

	public TroopIconHandler LoadTroopIconHandler(GameObject item, TroopIconHandler icon) {
		TroopIconHandler troopIconHander = null;
			// Wall and tower icons are spawned but not added to troopIconHanlers.
			if(icon.troopAI.IsWall() || icon.troopAI.IsTower())
			{
				SpawnSlientTroop(item, icon);
			}
			else
			{
				Transform troopIcon = PoolUtils.Spawn("Icons", icon.transform, item.transform.position, Quaternion.identity, item.transform);
					troopIconHander = troopIcon.GetComponent<TroopIconHandler>();
					troopIconHanlers.Add(troopIconHander);
			}
		
		return troopIconHander;
	}

	public void SpawnSlientTroop(GameObject item, TroopIconHandler icon) {
		Transform troopIcon = PoolUtils.Spawn("Icons", icon.transform, item.transform.position, Quaternion.identity, item.transform);
	}
	
	public void UpdateTimerWithQuickFight()
	{
		// Searches every active TroopIconHandler in the scene, including the wall and tower icons
		// that troopIconHanlers leaves out.
		TroopIconHandler[] iconHandlers = FindObjectsOfType<TroopIconHandler>();
		if (GameManager.GetInstance.IsNormalMode())
        {
			foreach (TroopIconHandler troopIcon in iconHandlers)
			{
				if(troopIcon.IsWallOrTower())
				{
					troopIcon.StartUpdateTimer();
					troopIcon.QuickFightUpdateTimerTroop();
				}
				
				troopIcon.UpdateNumberBuyTroop();
			}
		}
		else if(GameManager.GetInstance.IsQuickFight())
		{
			foreach(TroopIconHandler troopIcon in iconHandlers)
			{
				troopIcon.StartUpdateTimer();
				troopIcon.QuickFightUpdateTimerTroop();
			}
		}
		else if (GameManager.GetInstance.IsAutoMode())
		{
			foreach(TroopIconHandler troopIcon in iconHandlers)
			{
				troopIcon.StartUpdateTimerAutoMode();
			}
		}
			
		
	}
}
