/*
 * Lazily finds the scene's BattleConfig, keeps it alive across scene loads, and looks up its troop
 * items by troop prefix.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

public class BattleConfig : MonoBehaviour {
    private static BattleConfig instance;
	public List<BattleItemTroop> itemList;
	
	public static BattleConfig GetInstance{
		get{
			if(instance == null) {
            	instance = FindObjectOfType<BattleConfig>();
            	DontDestroyOnLoad (instance.gameObject); 
        	}
        	
        	return instance;
		}
	}
	
	public BattleItemTroop GetBattleItemTroopByName(string prefix)
	{
		// SingleOrDefault returns null when no item matches and throws when two items share a
		// prefix.
		return (from d in GetInstance.itemList where d.troopAI.prefix == prefix select d).SingleOrDefault();
	}
}
