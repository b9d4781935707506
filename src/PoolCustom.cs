/*
 * Preloads spawn pools in Awake. For the attached SpawnPool it adds a prefab pool for each enemy
 * name in the level's appearEnemies, for each unlocked troop, and for each unlocked wall and tower
 * troop.
 */
using UnityEngine;
using PathologicalGames;

public class PoolCustom : MonoBehaviour 
{
	/// <summary>
	/// Instances preloaded per prefab, shared by all three groups.
	/// </summary>
	private int loadAmount = 10;

	void Awake()
	{
		string[] appears = GameManager.GetInstance.levelData.appearEnemies;
		SpawnPool pool = this.GetComponent<SpawnPool>();

		for (int i = 0; i < appears.Length; i++)
		{
			string appear = appears[i];
			Transform objTrans = ConfigGame.GetInstance.GetEnemyByNamePool(appear).transform;
			PrefabPool enemyCreatePool = new PrefabPool(objTrans);
			enemyCreatePool.preloadAmount = loadAmount;
			pool.CreatePrefabPool (enemyCreatePool);
		}


		TroopIconHandler[] troopUnLocks = ConfigGame.GetInstance.GetAllTroopUnLock().ToArray();
		for (int i = 0; i < troopUnLocks.Length; i++)
		{
			TroopIconHandler handler = troopUnLocks[i];
			// Troops are pooled by their troopAI transform, not by the icon handler itself.
			PrefabPool troopcreatePool = new PrefabPool(handler.troopAI.transform);
			troopcreatePool.preloadAmount = loadAmount;
			pool.CreatePrefabPool (troopcreatePool);
		}


		TroopIconHandler[] troophUnLocksWallAndTower = ConfigGame.GetInstance.GetTroopUnLockWallAndTower().ToArray();

		for (int i = 0; i < troophUnLocksWallAndTower.Length; i++)
		{
			TroopIconHandler handler = troophUnLocksWallAndTower[i];
			PrefabPool troopcreatePool = new PrefabPool(handler.troopAI.transform);
			troopcreatePool.preloadAmount = loadAmount;
			pool.CreatePrefabPool (troopcreatePool);
		}
	}

}
