/*
 * Replays a level's recruit timeline while the game is in auto mode. Start caches the game manager
 * and the level's recruit traces, so it must run before StartAutoMode. StartAutoMode keeps the
 * traces timed inside the auto-mode window, gathers the troop icon handlers and starts one delayed
 * coroutine per trace. Each coroutine buys a troop or upgrades the age. The shared index counter
 * restarts the windowed traces once a pass finishes, so the cycle repeats.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AutoModeManager : MonoBehaviour{	
	public const int BUY_TROOP = 0;
	public const int UPGRADE = 1;
	public const string UNIT_NAME_AGE = "age";
		
	private LevelData.RecruitTrace[] recruitList;
	
	/// <summary>
	/// Rebuilt by AddHouseList, which StartAutoMode calls and each age upgrade's callback calls
	/// again.
	/// </summary>
	List<TroopIconHandler> troopIconList = new List<TroopIconHandler>();
	List<LevelData.RecruitTrace> recruitReList = new List<LevelData.RecruitTrace>();
	
	private GameManager gameManager;

	private int timer;
	
	private int index;
	
	void Start ()
	{
		gameManager = GameManager.GetInstance;
		recruitList = GameManager.GetInstance.levelData.recruitTraces;
	}
	
	public void AddHouseList()
	{
		troopIconList.Clear();
		GameObject[] icons = GameObject.FindGameObjectsWithTag("PriraRio-IconTroop");
		for(int i = 0; i < icons.Length; i ++)
		{
			troopIconList.Add(icons[i].GetComponent<TroopIconHandler>());
		}
	}
	
	public void StartAutoMode(){
	
		if(!GameManager.GetInstance.IsAutoMode ())
			return;
		
		if(recruitList == null)
			return;
		
		// init of spawnTime, respawntime and spawn Enemy at First
		foreach(LevelData.RecruitTrace item in recruitList)
		{
			if(item.time >= gameManager.levelData.timeAutoModeMin && item.time <= gameManager.levelData.timeAutoModeMax){
				recruitReList.Add(item);
			}
		}
		// STart AutoMode
		
		// AddHouse
		AddHouseList();
		
		SpawnRecruit(recruitList);
	}
	
	public void SpawnRecruit(LevelData.RecruitTrace[] list)
	{
		foreach(LevelData.RecruitTrace item in list)
		{
			StartCoroutine(this.BeginSpawn(item,false));
		}
	}
	
	private System.Collections.IEnumerator BeginSpawn(LevelData.RecruitTrace item, bool respawn)
	{
		// Respawned traces wait their time minus the window start: a trace at 50 with a minimum of
		// 40 fires 10 seconds after the respawn pass begins.
		yield return new WaitForSeconds (respawn?item.time-gameManager.levelData.timeAutoModeMin:item.time);
		
		if(item.action == BUY_TROOP)
		{	
			// Matches the first icon whose troop name starts with the unit name, and only falls
			// back to Utils.GetTroop when none does.
			TroopIconHandler troop = troopIconList.FirstOrDefault(d => d.troopAI.name.StartsWith(item.unitName));
			if(troop != null)
			{
				troop.AutoModeAddTroop(); // +1 troop
			}
			else {
				troop = Utils.GetTroop(item.unitName, troopIconList);
				if(troop != null){
					troop.AutoModeAddTroop(); // +1 troop
				}
			}
		}
		else if(item.action == UPGRADE && String.Equals(item.unitName, UNIT_NAME_AGE, StringComparison.OrdinalIgnoreCase)){
			GameManager.GetInstance.ageIconHandle.UpgradeAge();
			AgeIconHandler.GetInstance.UpgradeAge(()=>
			{
				// nanging cua moi wa se thay doi
				// add rhem nha, lay nhieu nhat
				AddHouseList();
			});
		}
		
		// index counts finished coroutines; when it reaches the size of the running pass, every
		// windowed trace is scheduled again.
		index ++;
		if(index >= (respawn?recruitReList.Count:recruitList.Length))
		{
			index = 0;
			StartRespawn();
		}
	}
	private void StartRespawn()
	{
		foreach(LevelData.RecruitTrace item in recruitReList)
		{
			StartCoroutine(this.BeginSpawn(item,true));
		}
	}	
}
