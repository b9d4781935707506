/*
 * Mine data: HP per age, timings, cost and a list of upgrade steps, each pairing a yield with a
 * cost.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Serializable so Unity shows and saves the upgrade list in the Inspector.
/// </summary>
[System.Serializable]
public class MineUpgrade
{
    public float yieldCreate;
    public Cost cost;
}

public class Mine : BaseGameObject
{
    public const float PERCENT_BUILDING_HP = 30.0f;

    [HideInInspector]
    public Transform mineTransform;

    public string mineName;
    public float hpStoneAge;
    public float hpToolAge;
    public float hpBronzeAge;
    public float hpIronAge;
    public float timeDelay;
    public float timeUpgrade;
    public MineType type;
    public Cost cost;

    public List<MineUpgrade> mineUpgrades;
    public int timeCreateYield = 1;

    public float yieldCreate
    {
        get;
        set;
    }

    public float GetHPByAge()
    {
        // Picks the HP field matching GameManager's current age; any age other than the four
        // checked gives 0.
        if (GameManager.GetInstance.age == Constants.STONE_AGE)
        {
            return hpStoneAge;
        }
        else if (GameManager.GetInstance.age == Constants.TOOL_AGE)
        {
            return hpToolAge;
        }
        else if (GameManager.GetInstance.age == Constants.BRONZE_AGE)
        {
            return hpBronzeAge;
        }
        else if (GameManager.GetInstance.age == Constants.IRON_AGE)
        {
            return hpIronAge;
        }

        return 0;
    }
}
