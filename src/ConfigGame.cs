/*
 * Scene-wide registry of troop, enemy, obstacle and troop icon prefabs, reached through a lazily
 * found singleton. Name lookups scan their lists in order and return the first match, and a string
 * list remembers which troops were already initialised. The icon queries filter troopIcons by the
 * highest saved level from GameSharePref and sort them by ageIconTroop, newest first. They then
 * split or thin the result by wall or tower status, current age or group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Integer mode codes stored in HeroesBase.gameMode and compared by its IsAutoMode, IsQuickFight
/// and IsNormalMode.
/// </summary>
public class GameMode
{
    public const int DEFAULT = 0;
    public const int AUTO = 1;
    public const int QUICK_FIGHT = 2;
}

public class ConfigGame : MonoBehaviour
{
    public MineClickHandler[] mines;
    public List<Obstacle> obsMap;
    public List<HiddenObstacle> hiddenObs;
    public List<TroopAI> enemies;
    public List<TroopAI> troops;
    public List<TroopAI> networkTroops;
    public GameObject gridPoint;
    public TroopIconHandler[] troopIcons;

    public bool isTesting;

    /// <summary>
    /// Maps an age to a list of icon groups; from each array GetTroopIconHandleByAge keeps at most
    /// one icon.
    /// </summary>
    public IDictionary<int, List<TroopIconHandler[]>> troopLevelList
    {
        get;
        set;
    }
    private List<TroopIconHandler> allTroopList = new List<TroopIconHandler>();

    private List<string> initTroopList = new List<string>();
    private static ConfigGame instance;

    public static ConfigGame GetInstance
    {
        get
        {
            // Found once with FindObjectOfType and cached; stays null while no ConfigGame exists
            // in the scene.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ConfigGame)) as ConfigGame;
            }
            return instance;
        }
    }

    public TroopAI GetEnemyByName(string name)
    {
        // Matches nickName with an ordinal, case-sensitive comparison, unlike the other lookups,
        // which match the GameObject name; no match returns null.
        foreach (TroopAI baseEnemy in enemies)
        {
            if (string.Equals(baseEnemy.nickName, name, System.StringComparison.Ordinal))
            {
                return baseEnemy;
            }
        }

        return null;
    }

	public TroopAI GetEnemyByNamePool(string name)
	{
		foreach (TroopAI baseEnemy in enemies)
		{
			if (string.Equals(baseEnemy.name, name, System.StringComparison.Ordinal))
			{
				return baseEnemy;
			}
		}
		
		return null;
	}

    public TroopAI GetTroopByName(string name)
    {
        foreach (TroopAI baseEnemy in troops)
        {
            if (string.Equals(baseEnemy.name, name, System.StringComparison.Ordinal))
            {
                return baseEnemy;
            }
        }
        return null;
    }

    public TroopAI GetTroopNetworkByName(string name)
    {
        foreach (TroopAI baseEnemy in networkTroops)
        {
            if (string.Equals(baseEnemy.name, name, System.StringComparison.Ordinal))
            {
                return baseEnemy;
            }
        }
        return null;
    }

    public HiddenObstacle GetHiddenObjectByName(string name)
    {
        foreach (HiddenObstacle hidden in hiddenObs)
        {
            if (hidden.name == name)
            {
                return hidden;
            }
        }
        // Falls back to the first hidden obstacle when no name matches, so the list needs at least
        // one entry.
        return hiddenObs[0];
    }

    public void AddInitTroop(string name)
    {
        // Keeps each name at most once; HasInitTroop reads the same list.
        if (initTroopList.Contains(name))
            return;

        initTroopList.Add(name);
    }

    public bool HasInitTroop(string name)
    {
        if (initTroopList.Contains(name))
            return true;

        return false;
    }

    public List<TroopIconHandler> GetTroopIconHandleByAge(int age)
    {
        int level = GameSharePref.GetMaxCurrentLevel();
        // SingleOrDefault over the dictionary entries yields the group list stored for this age.
        List<TroopIconHandler[]> troopIconHandlers = troopLevelList.SingleOrDefault(d => d.Key == age).Value;
        List<TroopIconHandler> troopIconHandlersList = new List<TroopIconHandler>();
        foreach (TroopIconHandler[] handlers in troopIconHandlers)
        {
            // The highest-age icon in each group is tried first and the first one unlocked by the
            // saved level is kept. With ages 3, 2, 1 unlocking at levels 30, 12, 1 and a saved
            // level of 15, the age-2 icon is chosen. A group with nothing unlocked adds nothing.
            TroopIconHandler[] handlerArray = handlers.OrderByDescending(d => d.ageIconTroop).ToArray();
            foreach (TroopIconHandler handler in handlerArray)
            {
                if (handler.levelUnlock <= level)
                {
                    troopIconHandlersList.Add(handler);
                    break;
                }
            }
        }

        return troopIconHandlersList;
    }

    /// <summary>
    /// Returns a handler only while playing the max saved level, for the troop that the next level
    /// unlocks. For example, with max saved 4 and current level 4, it returns the troop with
    /// levelUnlock 5.
    /// </summary>
    public TroopIconHandler GetNewTroop()
    {
        // One past the highest saved level, so a match also needs currentLevel plus one to equal
        // it.
        int level = GameSharePref.GetMaxCurrentLevel() + 1;

        foreach (TroopIconHandler iconHandler in troopIcons)
        {
            if (iconHandler.levelUnlock == level && GameManager.GetInstance.currentLevel + 1 == iconHandler.levelUnlock)
            {
                return iconHandler;
            }
        }

        return null;
    }

    public List<TroopIconHandler> GetAllTroopUnLock()
    {
        List<TroopIconHandler> allTroopUnlockList = new List<TroopIconHandler>();
        // Unlocked icons, newest age first, without walls and towers; GetTroopUnLockWallAndTower
        // applies the same filter and keeps only walls and towers.
        List<TroopIconHandler> troopIconList = troopIcons.OrderByDescending(d => d.ageIconTroop).ToList();
        int level = GameSharePref.GetMaxCurrentLevel();
        troopIconList = troopIconList.Where(d => d.levelUnlock <= level).ToList();

        foreach (TroopIconHandler iconHandler in troopIconList)
        {
            if (!iconHandler.IsWallOrTower())
            {
                allTroopUnlockList.Add(iconHandler);
            }
        }

        return allTroopUnlockList;
    }

    public List<TroopIconHandler> GetTroopUnLockWallAndTower()
    {
        List<TroopIconHandler> allTroopUnlockList = new List<TroopIconHandler>();
        List<TroopIconHandler> troopIconList = troopIcons.OrderByDescending(d => d.ageIconTroop).ToList();
        int level = GameSharePref.GetMaxCurrentLevel();
        troopIconList = troopIconList.Where(d => d.levelUnlock <= level).ToList();

        foreach (TroopIconHandler iconHandler in troopIconList)
        {
            if (iconHandler.IsWallOrTower())
            {
                allTroopUnlockList.Add(iconHandler);
            }
        }

        return allTroopUnlockList;
    }

    public List<TroopIconHandler> GetAllTroopByAge()
    {
        List<TroopIconHandler> allTroopUnlockList = new List<TroopIconHandler>();
        List<TroopIconHandler> troopIconList = troopIcons.OrderByDescending(d => d.ageIconTroop).ToList();
        int level = GameSharePref.GetMaxCurrentLevel();
        // Also limited to the current age; Distinct drops repeated references to the same icon.
        troopIconList = troopIconList.Where(d => d.levelUnlock <= level && d.ageIconTroop <= GameManager.GetInstance.age).Distinct().ToList();

        foreach (TroopIconHandler iconHandler in troopIconList)
        {
            // Since the list is sorted by age descending, the first icon met in each group, its
            // highest unlocked age, is the one kept.
            if (AddToList(allTroopUnlockList, iconHandler))
            {
                allTroopUnlockList.Add(iconHandler);
            }
        }

        return allTroopUnlockList;
    }

    /// <summary>
    /// Returns true when no icon already in list shares child's group; it does not change the list.
    /// </summary>
    private bool AddToList(List<TroopIconHandler> list, TroopIconHandler child)
    {
        foreach (TroopIconHandler iconHandler in list)
        {
            if (iconHandler.group == child.group)
            {
                return false;
            }
        }

        return true;
    }
}
