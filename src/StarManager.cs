/*
 * Tracks each level's star objectives. Awake copies the level's task limits from GameManager onto
 * the inspector's StarData entries and builds task items under parentTask. During play, the Update
 * methods and KillBoss raise counters, but only for tasks the level uses. At level end,
 * OnCheckStar adds one star per objective met, CheckTaskFinish marks each shown item as a success
 * or a failure, and GetCoinRewardStar turns the star count and level number into coins.
 * GetDataTasks reports current progress for each level task.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StarManager : MonoBehaviour
{
	/// <summary>
	/// Task ids; these must match both the ids in the level's task list and the taskId of each
	/// StarData in taskList.
	/// </summary>
	public const int FINISH_WITH_TIMER = 1;
	public const int KILL_ENEMY = 2;
	public const int TROOP_DEAD = 3;
	public const int CASTLE_HP = 4; 
	public const int MINE_NOT_LOSE = 5;
	public const int AGE_UPGRADE = 6;
	public const int YIELD_MINE_GOLD_PRODUCT = 7;
	public const int YIELD_MINE_FOOD_PRODUCT = 8;
	public const int KILL_BOSS = 9;
	private static StarManager instance;

    /// <summary>
    /// Filled in the inspector, one entry per task id, because starDict.Add in Awake throws on a
    /// repeated taskId.
    /// </summary>
    public List<StarData> taskList;

	public IDictionary<int, StarData> starDict;
	/// <summary>
	/// Holds the ids of the tasks the current level uses; the counters, checks and task items act
	/// only on these.
	/// </summary>
	public HashSet<int> taskHash = new HashSet<int>();

	public Transform parentTask;

	/// <summary>
	/// Finds the scene's StarManager on first use and caches it; it stays null if the scene has
	/// none.
	/// </summary>
	public static StarManager GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<StarManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// finish task star number
	/// </summary>
	[HideInInspector] public int starFinish { get; set; }

	/// <summary>
	/// Progress counters, raised by the Update methods and read by the Task checks, CheckTaskFinish
	/// and GetDataTasks.
	/// </summary>
	public int numberEnemyKill { get; set; }

	public int numberTroopDead { get; set; }

	public bool bossDie { get; set; }

	public float numberGold { get; set; }

	public float numberFood { get; set; }



	/// <summary>
	/// Each StarData whose id appears in the level takes that level task's limit into data, while
	/// the others keep their inspector value. LoadTask comes last because it reads taskHash.
	/// </summary>
	void Awake ()
    {
		starDict = new Dictionary<int, StarData>();
		foreach (var t in taskList)
		{
			foreach (var levelTask in GameManager.GetInstance.levelData.tasks)
			{
				if (levelTask.id == t.taskId)
				{
					t.data = levelTask.data;
				}
			}
			starDict.Add(t.taskId, t);

		}
		foreach (var t in GameManager.GetInstance.levelData.tasks)
		{
			taskHash.Add(t.id);
		}
		LoadTask();
	}

	/// <summary>
	/// Yields one value per level task, in the level's task order, and CASTLE_HP and KILL_BOSS give
	/// 1 or 0. For example, tasks [KILL_ENEMY, CASTLE_HP] with 12 kills and a damaged castle give
	/// [12, 0]. An id outside the nine constants adds no value.
	/// </summary>
	public int[] GetDataTasks()
	{
		List<int> taskValues = new List<int>();
		foreach (var t in GameManager.GetInstance.levelData.tasks)
		{
			if (t.id == FINISH_WITH_TIMER)
			{
				taskValues.Add(GameManager.GetInstance.gameTimer);
			}
			else if (t.id == KILL_ENEMY)
			{
				taskValues.Add(numberEnemyKill);
			}
			else if (t.id == TROOP_DEAD)
			{
				taskValues.Add(numberTroopDead);
			}
			else if (t.id == MINE_NOT_LOSE)
			{
				taskValues.Add(numberMineDestroy);
			}
			else if (t.id == AGE_UPGRADE)
			{
				taskValues.Add(GameManager.GetInstance.age);
			}
			else if (t.id == YIELD_MINE_GOLD_PRODUCT)
			{
				// Gold and food are summed as floats and truncated here, so 9.8 is reported as 9.
				taskValues.Add((int)numberGold);
			}
			else if (t.id == YIELD_MINE_FOOD_PRODUCT)
			{
				taskValues.Add((int)numberFood);
			}
			else if (t.id == CASTLE_HP)
			{
				if (GameManager.GetInstance.castleTroop.hpCastle == GameManager.GetInstance.castleTroop.hp)
				{
					taskValues.Add(1);
				}
				else
				{
					taskValues.Add(0);
				}
			}
			else if (t.id == KILL_BOSS)
			{
				if (bossDie)
				{
					taskValues.Add(1);
				}
				else
				{
					taskValues.Add(0);
				}
			}
		}
		return taskValues.ToArray();
	}

	/// <summary>
	/// Spawns one task item per used task id, in taskHash order, and starts it with that id's
	/// StarData. Only the first two items get fixed local positions, at y -110 and -150.
	/// </summary>
	public void LoadTask()
	{
		for (int i = 0; i < taskHash.Count; i++)
		{
			var starData = starDict.SingleOrDefault(d => d.Key == taskHash.ElementAt(i)).Value;
			ItemTaskHandler item = Instantiate(starData.taskPref, Vector3.zero, Quaternion.identity) as ItemTaskHandler;
			item.transform.parent = parentTask;
		    if (i == 0)
		    {
		        item.transform.localPosition = new Vector3(8, -110f, 0);
		    }
		    if (i == 1)
		    {
		        item.transform.localPosition = new Vector3(8, -150f, 0);
		    }
		    item.StartTask(starData);
		}
	}

	/*
		check condition level
	 */

	public void OnCheckStar()
	{
		// Each used task id runs its check once, and each passing check adds one star, so calling
		// this again counts the stars a second time.
		foreach (var t in taskHash)
		{
			if (t == FINISH_WITH_TIMER)
			{
				Task1();
			}
			if (t == KILL_ENEMY)
			{
				Task2();
			}

			if (t == TROOP_DEAD)
			{
				Task3();
			}

			if (t == CASTLE_HP)
			{
				Task4();
			}

			if (t == MINE_NOT_LOSE)
			{
				Task5();
			}

			if (t == AGE_UPGRADE)
			{
				Task6();
			}

			if (t == YIELD_MINE_GOLD_PRODUCT)
			{
				Task7();
			}

			if (t == YIELD_MINE_FOOD_PRODUCT)
			{
				Task8();
			}

			if (t == KILL_BOSS)
			{
				Task9();
			}
		}
	}
	public void Task1()
	{
		// Passes when the timer is at most the limit: with a limit of 300, a timer of 300 passes
		// and 301 does not.
		var starData = starDict.SingleOrDefault(d => d.Key == FINISH_WITH_TIMER).Value;
	    int timer = GameManager.GetInstance.gameTimer;
		if (timer <= starData.data)
		{
			starFinish++;
		}
	}

	public void Task2()
	{
		var starData = starDict.SingleOrDefault(d => d.Key == KILL_ENEMY).Value;
		if (numberEnemyKill >= starData.data)
		{
			starFinish++;
		}
	}

	/// <summary>
	/// Counts only on a level with a KILL_ENEMY task; the other Update methods use the same gate
	/// for their own task.
	/// </summary>
	public void UpdateKillEnemy()
	{
		if (!CheckIfContainCondt(KILL_ENEMY))
		{
			return;
		}
		numberEnemyKill++;
	}

	/// <summary>
	/// Passes while deaths stay below the limit: with a limit of 5, 4 deaths pass and 5 do not.
	/// </summary>
	public void Task3()
	{
		var starData = starDict.SingleOrDefault(d => d.Key == TROOP_DEAD).Value;
		if (starData.data > numberTroopDead)
		{
			starFinish++;
		}
	}

	public void UpdateNumberTroopDead()
	{
		if (!CheckIfContainCondt(TROOP_DEAD))
		{
			return;
		}
		numberTroopDead++;
	}

	/// <summary>
	/// Passes only when castleTroop's hpCastle equals its hp; this check does not use the StarData
	/// limit.
	/// </summary>
	public void Task4()
	{
		var starData = starDict.SingleOrDefault(d => d.Key == CASTLE_HP).Value;
		if (GameManager.GetInstance.castleTroop.hpCastle == GameManager.GetInstance.castleTroop.hp)
		{
			starFinish++;
		}
	}


	/// <summary>
	/// Passes when fewer mines were destroyed than the limit.
	/// </summary>
	public void Task5()
	{
		var starData = starDict.SingleOrDefault(d => d.Key == MINE_NOT_LOSE).Value;
		if (numberMineDestroy < starData.data)
		{
			starFinish++;
		}
	}

	public int numberMineDestroy { get; set; }
	public void UpdateMineDestroy()
	{
		if (!CheckIfContainCondt(MINE_NOT_LOSE))
		{
			return;
		}
		numberMineDestroy++;
	}

	public void Task6()
	{
		var starData = starDict.SingleOrDefault(d => d.Key == AGE_UPGRADE).Value;
		// Passes once the current age reaches the limit.
		if (GameManager.GetInstance.age >= starData.data)
		{
			starFinish++;
		}
	}

	public void Task7()
	{
		var starData = starDict.SingleOrDefault(d => d.Key == YIELD_MINE_GOLD_PRODUCT).Value;
		if (numberGold >= starData.data)
		{
			starFinish++;
		}
	}

	public void UpdateNumberGold(float value)
	{
		if (!CheckIfContainCondt(YIELD_MINE_GOLD_PRODUCT))
		{
			return;
		}
		numberGold += value;	
	}

	public void Task8()
	{
		var starData = starDict.SingleOrDefault(d => d.Key == YIELD_MINE_FOOD_PRODUCT).Value;
		if (numberFood >= starData.data)
		{
			starFinish++;
		}
	}

	public void UpdateNumberFood(float value)
	{
		if (!CheckIfContainCondt(YIELD_MINE_FOOD_PRODUCT))
		{
			return;
		}
		numberFood += value;
	}

	/// <summary>
	/// Only looks up the entry; the boss star is added in KillBoss instead.
	/// </summary>
	public void Task9()
	{
		var starData = starDict.SingleOrDefault(d => d.Key == KILL_BOSS).Value;
	}

	/// <summary>
	/// On a KILL_BOSS level, each call adds another star.
	/// </summary>
	public void KillBoss()
	{
		if (!CheckIfContainCondt(KILL_BOSS))
		{
		    return;
		}
		bossDie = true;
	    starFinish++;
	}

    private bool CheckIfContainCondt(int task)
	{
		if (taskHash.Contains(task))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Coins for 1, 2 or 3 stars by level band are 10/14/18 for levels 1-3, 50/70/90 for 4-12,
	/// 70/90/110 for 13-25, 90/110/130 for 26-35 and 100/140/180 for 36 and up. Levels 4 and 7 hit
	/// the first check, so with one to three stars they get 10/14/18 rather than the 4-12 band.
	/// Zero stars, more than three stars, or a level below 1 give 0.
	/// </summary>
	public int GetCoinRewardStar()
	{
		if ((GameManager.GetInstance.currentLevel == 1) || (GameManager.GetInstance.currentLevel == 4) || (GameManager.GetInstance.currentLevel == 7))
		{
			if (starFinish == 1)
			{
				return 10;

			}
			if (starFinish == 2)
			{
				return 14;
			}
			if (starFinish == 3)
			{
				return 18;
			}
		}
		if ((GameManager.GetInstance.currentLevel >= 1) && (GameManager.GetInstance.currentLevel <= 3))
		{
			if (starFinish == 1)
			{
				return 10;

			}
			if (starFinish == 2)
			{
				return 14;
			}
			if (starFinish == 3)
			{
				return 18;
			}
		}
		else
		{
			if (GameManager.GetInstance.currentLevel >=4 && GameManager.GetInstance.currentLevel <=12)
			{
				if (starFinish == 1)
				{
					return 50;
				}
				if (starFinish == 2)
				{
					return 70;
				}
				if (starFinish == 3)
				{
					return 90;
				}
			}
			else if (GameManager.GetInstance.currentLevel >= 13 && GameManager.GetInstance.currentLevel <= 25)
			{
				if (starFinish == 1)
				{
					return 70;
				}
				if (starFinish == 2)
				{
					return 90;
				}
				if (starFinish == 3)
				{
					return 110;
				}
			}
			else if (GameManager.GetInstance.currentLevel >= 26 && GameManager.GetInstance.currentLevel <= 35)
			{
				if (starFinish == 1)
				{
					return 90;
				}
				if (starFinish == 2)
				{
					return 110;
				}
				if (starFinish == 3)
				{
					return 130;
				}
			}
			else if (GameManager.GetInstance.currentLevel >= 36)
			{
				if (starFinish == 1)
				{
					return 100;
				}
				if (starFinish == 2)
				{
					return 140;
				}
				if (starFinish == 3)
				{
					return 180;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Finds task items by tag. Timer, troop-dead, castle and mine tasks call Success when their
	/// goal is met, while kill, age, gold, food and boss tasks call Fail when it is not. Any other
	/// outcome leaves the item untouched. Every tagged object needs an ItemTaskHandler, or reading
	/// its starData throws.
	/// </summary>
	public void CheckTaskFinish()
	{
		var objs = GameObject.FindGameObjectsWithTag("PriraRio-Task");
		foreach (var g in objs)
		{
			ItemTaskHandler task = g.GetComponent<ItemTaskHandler>();
			if (task.starData.taskId == FINISH_WITH_TIMER)
			{
				// Within the limit, a time equal to it included, as in Task1.
				if (GameManager.GetInstance.gameTimer <= task.starData.data)
				{
					task.Success();
				}
			}
			else if (task.starData.taskId == KILL_ENEMY)
			{
				if (numberEnemyKill < task.starData.data)
				{
					task.Fail();
				}
			}
			else if (task.starData.taskId == TROOP_DEAD)
			{
				if (numberTroopDead < task.starData.data)
				{
					task.Success();
				}
			}
			else if (task.starData.taskId == CASTLE_HP)
			{
				if (GameManager.GetInstance.castleTroop.hpCastle == GameManager.GetInstance.castleTroop.hp)
				{
					task.Success();
				}
			}
			else if (task.starData.taskId == MINE_NOT_LOSE)
			{
				if (numberMineDestroy < task.starData.data)
				{
					task.Success();
				}
			}
			else if (task.starData.taskId == AGE_UPGRADE)
			{
				if (GameManager.GetInstance.age < task.starData.data)
				{
					task.Fail();
				}
			}
			else if (task.starData.taskId == YIELD_MINE_GOLD_PRODUCT)
			{
				if (numberGold < task.starData.data)
				{
					task.Fail();
				}
			}
			else if (task.starData.taskId == YIELD_MINE_FOOD_PRODUCT)
			{
				if (numberFood < task.starData.data)
				{
					task.Fail();
				}
			}
			else if (task.starData.taskId == KILL_BOSS)
			{
				if (!bossDie)
				{
					task.Fail();
				}
			}
		}
	}

	/// <summary>
	/// Turns a task's limit into display text: timer limits are formatted by ConvertSecondToTimer,
	/// ages are given by name and counts are shown as they are. CASTLE_HP, KILL_BOSS, unknown ids
	/// and unmatched ages give an empty string.
	/// </summary>
	public string TextFail(StarData starData)
	{
		if (starData.taskId == FINISH_WITH_TIMER)
		{
			return StringUtils.ConvertSecondToTimer((int)starData.data);
		}
		if (starData.taskId == KILL_ENEMY)
		{
			return starData.data.ToString();
		}
		if (starData.taskId == TROOP_DEAD)
		{
			return starData.data.ToString();
		}
		if (starData.taskId == MINE_NOT_LOSE)
		{
			// Shows the most mines that can be lost while Task5 still passes; a limit of 3 shows
			// 2.
			return (starData.data - 1).ToString();
		}
		if (starData.taskId == AGE_UPGRADE)
		{
			if (starData.data == Constants.STONE_AGE)
			{
				return "Stone";
			}
			if (starData.data == Constants.TOOL_AGE)
			{
				return "Tool";
			}
			if (starData.data == Constants.BRONZE_AGE)
			{
				return "Bronze";
			}
			if (starData.data == Constants.IRON_AGE)
			{
				return "Iron";
			}
			return string.Empty;
		}
		if (starData.taskId == YIELD_MINE_GOLD_PRODUCT)
		{
			return starData.data.ToString();
		}
		if (starData.taskId == YIELD_MINE_FOOD_PRODUCT)
		{
			return starData.data.ToString();
		}
		return string.Empty;
	}
}
