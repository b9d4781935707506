/*
 * Holds one account's identity, currency, level, experience and battle-count values as public
 * mutable fields, with no methods, defaults or validation, so callers set everything directly.
 */
using UnityEngine;

public class UserAccountInfo {
  public int userId;
  public string name;
  public string fbId;
  public string location;
  public int gems;
  public int coins;
  public int onlineLevel;
  public int currentExp;
  public int nextLevelExp;
  public int previousLevelExp;
  public int exp;
  public int morale;
  public int power;
  public int attackWin;
  public int attackLost;
  public int defenseWin;
  public int defenseLost;
  public int winCoins;
}
