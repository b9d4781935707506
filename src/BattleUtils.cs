/*
 * Holds battle state shared through static fields. It reads and writes the player's battle data as
 * JSON in PlayerPrefs under one key. MatchInfo only groups the match reward values. Each getter
 * reparses the stored JSON, so the saved string stays the single source of truth.
 */
using System.Linq;
using UnityEngine;

public class MatchInfo
{
	public int winCoins;
	public int winMorale;
	public int lostMorale;

	public MatchInfo(int winCoins, int winMorale, int lostMorale)
	{
		this.winCoins = winCoins;
		this.winMorale = winMorale;
		this.lostMorale = lostMorale;
	}
}

/// <summary>
/// The singleton is a plain object created on first access, not a scene component.
/// </summary>
public class BattleUtils
{
	public const string BATTLE_SAVE_KEY = "battle_key";

	private static BattleUtils instance;

	public static BattleUserInfo userInfo;
	public static UserAccountInfo userAccountInfo;

	public static BattleUserInfo enemyInfo;
	public static string battleEnemyJson;
	public static int currentStamina;
	public static int mapWidth;
	public static int mapType;
	public static string numberHistory;
	public static int statmina_cost;

	public static MatchInfo matchInfo;

	public static BattleUtils GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = new BattleUtils();
			}
			return instance;
		}
	}

	public void SaveBattle(string json)
	{
		PlayerPrefs.SetString(BATTLE_SAVE_KEY, json);
	}

	public void SaveChange(BattleData data)
	{
		var json = LevelLoader.ExportDataString<BattleData>(data);
		SaveBattle(json);
	}

	/// <summary>
	/// Returns null when nothing has been saved yet.
	/// </summary>
	public BattleData GetBattleData()
	{
		var json = PlayerPrefs.GetString(BATTLE_SAVE_KEY);
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		else
		{
			return LevelLoader.ParserDataFromJsonString<BattleData>(json);
		}
	}

	public BattleData GetBattleDataEnemy()
	{
		Debug.Log(battleEnemyJson);
		// The enemy data is parsed from battleEnemyJson, which must be set first.
		return LevelLoader.ParserDataFromJsonString<BattleData>(battleEnemyJson);
	}

	public string GetBattleJson()
	{
		return PlayerPrefs.GetString(BATTLE_SAVE_KEY);
	}

	public float GetFindCost()
	{
		var data = GetBattleData();
		return data.find_cost;
	}

	/// <summary>
	/// Looks up the entry for the next age, so age 1 reads the min_upgrade_age_time row with age 2;
	/// the stored JSON is parsed again on every call.
	/// </summary>
	public float GetTimerAge(int age)
	{
		var data = GetBattleData();
		return data.min_upgrade_age_time.SingleOrDefault(d => d.age == (age + 1)).current;
	}

	public float GetTimerAgeEnemy(int age)
	{
		var data = GetBattleDataEnemy();
		return data.min_upgrade_age_time.SingleOrDefault(d => d.age == (age + 1)).current;
	}
}
