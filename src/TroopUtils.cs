/*
 * Parses troop power entries from JSON and finds one entry by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TroopUtils
{
  public TroopUtils() {}

    //Support
	public static List<TroopPower.Power> GetAllTroopPower(string powerJson)
    {
      // Null or empty input, and a parse that returns null, both give an empty list rather than
      // null.
      if (string.IsNullOrEmpty(powerJson))
      {
          return new List<TroopPower.Power>();
      }
      TroopPower power = LevelLoader.ParserDataFromJsonString<TroopPower>(powerJson);

      if (power == null)
      {
          return new List<TroopPower.Power>();
      }
      return power.troop_power.ToList();
    }

	public static TroopPower.Power GetTroopPowerByName(List<TroopPower.Power> list, string prefix) 
	{
		// Returns the default value when no entry matches, and throws if more than one entry has
		// that name.
		return list.SingleOrDefault(d => d.name == prefix);
	}
}
