/*
 * Keeps running troop counts per TroopAgeType and per integer group in dictionaries created on
 * first use, and finds a scene-wide instance lazily. All adds and subtractions per type go through
 * PutTroop, and readers get 0 for anything never counted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TroopManager : MonoBehaviour
{
	/// <summary>
	/// TROOP_ADD is left at 0 and TROOP_SUB is 1; PutTroop treats any type other than TROOP_ADD as
	/// a subtraction of one.
	/// </summary>
	public static int TROOP_SUB = 1;
	public static int TROOP_ADD;
	private static TroopManager instance;
	private IDictionary<TroopAgeType, int> troopMap;
	private IDictionary<int, int> troopGroups;

	public static TroopManager GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<TroopManager>();
			}
			return instance;
		}
	}
	public void AddTroop(TroopAgeType person)
	{
		PutTroop(person, TROOP_ADD, 0);
	}

	public void SubTroop(TroopAgeType person)
	{
		PutTroop(person, TROOP_SUB, 0);
	}

	public void AddTroopByNumber(TroopAgeType person, int number)
	{
		PutTroop(person, TROOP_ADD, number);
	}

	/// <summary>
	/// A TROOP_ADD call adds numberAdd, or 1 when numberAdd is 0 or less; a TROOP_SUB call takes
	/// one away. A type with no entry counts from 0, so counts can go below zero.
	/// </summary>
	public void PutTroop(TroopAgeType person, int type, int numberAdd)
	{
		if (!GetTroopMap().ContainsKey(person))
		{
			GetTroopMap().Add(person, type == TROOP_ADD ? (numberAdd > 0 ? numberAdd : 1) : -1);
		}
		else
		{
			var entry = GetTroopMap().SingleOrDefault(d => d.Key.Equals(person));
			int count = entry.Value + (type == TROOP_ADD ? (numberAdd > 0 ? numberAdd : 1) : -1);
			GetTroopMap()[person] = count;
		}
	}

	public int GetNumberTroop(TroopAgeType person)
	{
		if (!GetTroopMap().ContainsKey(person))
		{
			return 0;
		}
		var entry = GetTroopMap().SingleOrDefault(d => d.Key.Equals(person));
		return entry.Value;
	}

	/// <summary>
	/// Creates the map on first call, so code should reach it through this method rather than the
	/// field.
	/// </summary>
	public IDictionary<TroopAgeType, int> GetTroopMap()
	{
		if (troopMap == null)
		{
			troopMap = new Dictionary<TroopAgeType, int>();
		}
		return troopMap;
	}

	public IDictionary<int, int> GetTroopGroup()
	{
		if (troopGroups == null)
		{
			troopGroups = new Dictionary<int, int>();
		}
		return troopGroups;
	}

	/// <summary>
	/// A group's first add starts it at 1.
	/// </summary>
	public void AddTroopGroup(int group)
	{
		if (GetTroopGroup().ContainsKey(group))
		{
			int count = GetTroopGroup().SingleOrDefault(d => d.Key == group).Value + 1;
			GetTroopGroup()[group] = count;
		}
		else
		{
			GetTroopGroup().Add(group, 1);
		}
	}

	/// <summary>
	/// A group that was never added stays absent, but a group that was added can drop below zero.
	/// </summary>
	public void SubTroopGroup(int group)
	{
		if (GetTroopGroup().ContainsKey(group))
		{
			int count = GetTroopGroup().SingleOrDefault(d => d.Key == group).Value - 1;
			GetTroopGroup()[group] = count;
		}
	}

	/// <summary>
	/// A missing group gives the default pair, so the result is 0.
	/// </summary>
	public int GetNumberGroup(int group)
	{
		return GetTroopGroup().SingleOrDefault(d => d.Key == group).Value;
	}
}
