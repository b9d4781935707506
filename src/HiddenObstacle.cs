/*
 * A pooled hidden trap that explodes once when a ground unit from an affected side enters. It
 * applies its effect through that unit and despawns a second later.
 */
using UnityEngine;
using System.Collections;

public class HiddenObstacle : MonoBehaviour
{
    public Explosion explosion;

    private bool IsExplosion;
    private tk2dSprite hiddenSprite;
    public string nameHidden;
    private Transform hiddenTrans;

    public float hp
    {
        get;
        set;
    }

    private ReduceType reduceType
    {
        get;
        set;
    }

    void Awake()
    {
        hiddenTrans = gameObject.transform;
        hiddenSprite = GetComponent<tk2dSprite>();
    }

    void OnEnable()
    {
        // Pooled objects are reused, so each enable restores the hidden sprite and rearms the
        // trap.
        hiddenSprite.SetSprite("sword_bullet");
        IsExplosion = false;
    }

    public void ConfigHiddenObstacle(LevelData.HiddenObject hiddenObject)
    {
        hp = hiddenObject.hpAffect;
        // affectType 0 hits troops, 1 hits enemies, and any other value hits both.
        if (hiddenObject.affectType == 0)
        {
            reduceType = ReduceType.Troop;
        }
        else if (hiddenObject.affectType == 1)
        {
            reduceType = ReduceType.Enemy;
        }
        else
        {
            reduceType = ReduceType.Both;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only units under a parent named like the trap's parent can trigger it, and only before
        // it has exploded.
        if (col != null && col.GetComponent(typeof(TroopAI)) && col.transform != null && col.transform.parent.name == hiddenTrans.parent.name && !IsExplosion)
        {
            TroopAI troopAI = col.GetComponent<TroopAI>();
            if (!troopAI.IsFlying())
            {
                if ((reduceType == ReduceType.Troop && col.tag == "PriraRio-Troops")
                 || (reduceType == ReduceType.Enemy && col.tag == "PriraRio-Enemies")
                 || reduceType == ReduceType.Both)
                {
                    ExplosionTrap(troopAI);
                }
            }
        }
    }

    private void ExplosionTrap(TroopAI troopAI)
    {
        PoolUtils.Spawn("Explosions", explosion.transform, hiddenTrans.position, Quaternion.identity, GameManager.GetInstance.matrix);
        hiddenSprite.SetSprite(nameHidden);
        IsExplosion = true;
        // The unit reads this trap to apply its effect, then refreshes its bar and checks for
        // death.
        troopAI.UpdateIndicatorTroopWithHiddenObject(this);
        troopAI.UpdateHpBar();
        troopAI.CheckDie();
        StartCoroutine("Remove");

    }

    IEnumerator Remove()
    {
        // The revealed sprite stays visible for one second before the trap goes back to the
        // obstacle pool.
        yield return new WaitForSeconds(1);
        PoolUtils.DeSpawn("ObsAndMines", hiddenTrans, GameManager.GetInstance.obsMinesPool);
    }

}
