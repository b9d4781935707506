/*
 * Computes the extra amounts granted by timed magic items, each checked through
 * GameSharePref.GetMagicTimeLeft, and adds a starting gold and food bonus to GameManager. Each
 * Increase or Decrease method returns only the extra amount, not a new total, so the caller adds
 * or subtracts it. They return 0 during an online fight or when the item's time left is 0.
 */
using UnityEngine;

public class GameItemManager : MonoBehaviour {

	private static GameItemManager instance;

	public GameItemManager ()
	{
	
	}

	public static GameItemManager GetInstance {
		get 
		{
			if (instance == null)
				instance = GameObject.FindObjectOfType <GameItemManager> ();
			return instance;
		}
	}

	public float IncreaseHpCastle (float hp)
	{
		if (BattleFight.IsFightOnline)
			return 0;
		
		if (GameSharePref.GetMagicTimeLeft (IMagicType.HP_BASE_BONUS) == 0)
			return 0;
		// A quarter of the input: a castle hp of 400 returns 100.
		return hp * 0.25f;
	}

	public float IncreaseGoldProduct (float yield)
	{
		if (BattleFight.IsFightOnline)
			return 0;
		
		if (GameSharePref.GetMagicTimeLeft (IMagicType.GOLD_PRODUCTION) == 0)
			return 0;
		return yield * 0.05f;
	}

	public float IncreaseFoodProduct (float yield)
	{
		if (BattleFight.IsFightOnline)
			return 0;
		
		if (GameSharePref.GetMagicTimeLeft (IMagicType.FOOD_PRODUCTION) == 0)
			return 0;
		return yield * 0.05f;
	}

	public float DecreaseTimeLoadingWallOrTower (float timer)
	{
		if (BattleFight.IsFightOnline)
			return 0;
		
		if (GameSharePref.GetMagicTimeLeft (IMagicType.DEFENSE_TIME) == 0)
			return 0;
		return timer * 0.25f; 
	}

	public void StartWithIncreaseGoldAndFood ()
	{
		if (GameSharePref.GetMagicTimeLeft (IMagicType.RESOUCE_BONUS) == 0)
			return;
		// Unlike the other bonuses this one is not skipped online, and the increase is cut to an
		// int, so 150 gold gains 37 and becomes 187.
		GameManager.GetInstance.goldMine += (int)(GameManager.GetInstance.goldMine * 0.25f);
		GameManager.GetInstance.foodMine += (int)(GameManager.GetInstance.foodMine * 0.25f);
	}

	public float IncreaseHpAllMine (float hp)
	{
		if (BattleFight.IsFightOnline)
			return 0;
		
		if (GameSharePref.GetMagicTimeLeft (IMagicType.HP_MINE_BONUS) == 0)
			return 0;
		return hp * 0.25f;
	}

}
