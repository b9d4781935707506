/*
 * Plain data holder for a player's battle account values such as currency, level, experience,
 * morale and power.
 */
using UnityEngine;

public class BattleUserInfo
{
	public int userId;
	public string name;
	public string fbId;
	public int gems;
	public int coins;
	public int onlineLevel;
	public int currentExp;
	public int nextLevelExp;
	public int previousLevelExp;
	public int morale;
	public int power;
	public string powerJson;
}
