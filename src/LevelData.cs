/*
 * Holds one level's settings as public fields and nested record classes, which JSON
 * deserialization and LevelLoader fill. A shared instance is created empty on the first read of
 * Instance and can be replaced by SetData.
 */
using UnityEngine;
using JsonFx.Json;

public class LevelData{
	
	private static LevelData instance;
	public static LevelData Instance{
		get
		{
			if(instance == null)
			{
				instance = new LevelData();
			}
			return instance;
		}
	}

	/// <summary>
	/// Swaps the shared instance, so later reads of Instance return the given object; passing null
	/// makes the next read create a fresh empty one.
	/// </summary>
	public void SetData(LevelData data)
	{
		instance = data;
	}
	
	public int level;
	public string levelName;
	public string description;
	public int startAge;
	public int mapWidth;
	public string winMode;
	/// <summary>
	/// LevelLoader compares this with LevelConfig mode constants to decide which traces to
	/// generate.
	/// </summary>
	public int autoMode;
	public float totalTime;
	public float enemyCastleHP;
	public float troopCastleHP;
	public string[] appearEnemies;
	public int initGold;
	public int initFood;
	public int initWood;
	public InitTroop[] initTroops; // age1:1, age2:1, age3:1, age4:1
	public int maxGridDefenceRange; //1-10
	public bool enemyCanAutoProtectCastle;
	
	public string mapType; // small or big
	public bool hasBoss;
	public string bossName;
	
	/// <summary>
	/// LevelLoader derives both from the enemy timeline when they are passed as zero.
	/// </summary>
	public float timeReSpawnMin;
	public float timeReSpawnMax;
	/// <summary>
	/// AutoModeManager repeats only recruit traces timed inside this window.
	/// </summary>
	public float timeAutoModeMin;
	public float timeAutoModeMax;
	
	public AlertTrace[] alertTraces;
	public StarData[] tasks;
	
	public GridPos[] goldPos;
	public GridPos[] foodPos;
	public GridPos[] woodPos;
	
	public FixedObject[] fixedObjects;
	public HiddenObject[] hiddenObjects;
	
	public Troop[] troops;
	public Enemy[] defenceEnemies;
	public RecruitTrace[] recruitTraces;
	public Enemy[] enemies;

	public class StarData{
		public int id;
		public int data;
	}
	
	public class Enemy{
		public string name;
		public float spawnTime;
		public GridPos spawnPos;
		public EnemyMoveTrace[] traces;
	}
	
	public class Troop{
		public string name;
		public float spawnTime;
		public GridPos spawnPos;
		public TroopMoveTrace[] traces;
	}
	
	public class InitTroop{
		public string name;
		public int count;
	}
	
	public class EnemyMoveTrace{
		public float time;
		public int col;
	}
	
	public class TroopMoveTrace{
		public float time;
		public int col;
	}
	
	public class FixedObject{
		public string name;
		public float hpAffect;
		public int type; // 1- T troi, 2- Song, 3- Dap gach
		public int affectType; // 1- dong minh, 2- ke dich, 3- ca 2
		public GridPos gridPos;
	}
	
	/// <summary>
	/// LevelLoader stores rows negated.
	/// </summary>
	public class GridPos{
		public int row;
		public int col;
	}
	
	/// <summary>
	/// AutoModeManager treats action 0 as buying the named unit, and action 1 with unitName "age"
	/// as an age upgrade.
	/// </summary>
	public class RecruitTrace{
		public float time;
		public int action;
		public string unitName;
	}
	
	public class AlertTrace{
		public float time;
		public string alert;
	}
	
	public class HiddenObject{
		public float time;
		public string name;
		public GridPos pos;
		public int rowOffset;
		public int colOffset;
		public float hpAffect;
		public int affectType;
	}

}
