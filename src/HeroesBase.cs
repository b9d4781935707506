/*
 * Holds per-match settings: the level data, the game mode code and default age upgrade costs, with
 * helpers that read them.
 */
using UnityEngine;

public class HeroesBase : MonoBehaviour
{
    [HideInInspector]
    public Cost toolAgeCost;

    [HideInInspector]
    public Cost bronzeAgeCost;

    [HideInInspector]
    public Cost ironAgeCost;

    [HideInInspector]
    public Cost modernAgeCost;

    [HideInInspector]
    public int areaDangerColumn;

    [HideInInspector]
    public int timeUpgradeAge;

    public LevelData levelData
    {
        get;
        set;
    }

    public int gameMode
    {
        get;
        set;
    }

    /// <summary>
    /// Sets default costs and an upgrade time of 5; an override must call this base method to keep
    /// them.
    /// </summary>
    public virtual void Awake()
    {
        toolAgeCost = new Cost(0, 200);
        bronzeAgeCost = new Cost(0, 300);
        ironAgeCost = new Cost(0, 500);
        modernAgeCost = new Cost(0, 800);
        timeUpgradeAge = 5;
    }

    public void ConfigGameMode(int gameMode)
    {
        this.gameMode = gameMode;
    }

    public int GetNumberCountTroopByNameTroop(string name)
    {
        // Returns the count of the first initTroops entry whose name is a prefix of name, so
        // Archer2 matches an entry named Archer; no entries or no match gives 0.
        if (levelData.initTroops == null || levelData.initTroops.Length == 0)
            return 0;

        foreach (LevelData.InitTroop initTroop in levelData.initTroops)
        {
            if (name.StartsWith(initTroop.name))
            {
                return initTroop.count;
            }
        }
        return 0;
    }

    public Cost GetCostByAge(int age)
    {
        // Ages other than the four checked fall back to toolAgeCost.
        if (age == Constants.TOOL_AGE)
        {
            return toolAgeCost;
        }
        else if (age == Constants.BRONZE_AGE)
        {
            return bronzeAgeCost;
        }
        else if (age == Constants.IRON_AGE)
        {
            return ironAgeCost;
        }
        else if (age == Constants.MODERN_AGE)
        {
            return modernAgeCost;
        }

        return toolAgeCost;
    }

    public bool IsAutoMode()
    {
        return gameMode == GameMode.AUTO;
    }

    public bool IsQuickFight()
    {
        return gameMode == GameMode.QUICK_FIGHT;
    }

    public bool IsNormalMode()
    {
        return gameMode == GameMode.DEFAULT;
    }

    public int GetMapIdByLevel()
    {
        // Bands the highest saved level: 0 to 25 gives map 1, 26 to 50 map 2, 51 to 75 map 3, 76
        // to 100 map 4, and anything else 0.
        int level = GameSharePref.GetMaxCurrentLevel();
        if (level >= 0 && level <= 25)
        {
            return 1;
        }
        if (level > 25 && level <= 50)
        {
            return 2;
        }
        if (level > 50 && level <= 75)
        {
            return 3;
        }
        if (level > 75 && level <= 100)
        {
            return 4;
        }
        return 0;
    }
}
