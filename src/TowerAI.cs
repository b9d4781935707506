/*
 * Runs a stationary tower that scans a box around itself and fires pooled bullets at the first
 * active target; enemy towers also get a build delay and timed upgrades. PutToMap starts
 * CheckEnemyArea and UpdateFire, except for walls, which start neither. CheckEnemyArea refreshes
 * collides every 0.5 s, and UpdateFire starts or stops firing from that list each physics step.
 * Shots are launched from the Fire animation event through FireTower. isBuilding blocks both
 * scanning and firing until the build bar finishes.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class TowerAI : TroopAI
{
  private List<Collider2D> collides;
  private List<Collider2D> collideChilds;
  private bool isBuilding;
  private int indexTrace;
  private Vector3 pointBegin;
  private Vector3 pointEnd;
  private Vector3 pointLimitBegin;
  private Vector3 pointLimitEnd;
  private float halfWidth;
  private float totalLimit;
  private int layerMarkEnemy;
  private int layerMarkTroop;
  private float distanceX;
  private float distanceY;
  /// <summary>
  /// StartUpgrade subtracts this entry's spawnTime from each trace time and reads it as soon as
  /// PutToMap starts the upgrades, so PutEnemyData has to come first.
  /// </summary>
  protected LevelData.Enemy enemyData;
  /// <summary>
  /// Cached so UpdateFire yields the same instance each physics step instead of allocating a new
  /// one.
  /// </summary>
  private WaitForFixedUpdate waitFixedUpdate = new WaitForFixedUpdate();

  private void Start()
  {
    // Half the box width in world units, taken from the range in tiles; recomputed after each
    // upgrade.
    this.halfWidth = rangeTroop * Constants.TILE_WIDTH / 100f;
    this.animo.AnimationEventTriggered = new System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int>(this.HandleAnimationEvent);
    this.layerMarkEnemy = LayerMask.NameToLayer("PriraRio-Enemies");
    this.layerMarkTroop = LayerMask.NameToLayer("PriraRio-Troops");
  }

  public override void OnEnable()
  {
    base.OnEnable();
  }

  private void HandleAnimationEvent(
    tk2dSpriteAnimator animator, 
    tk2dSpriteAnimationClip clip, 
    int frameNo)
  {
    if (string.Equals(clip.GetFrame(frameNo).eventInfo, "Fire", System.StringComparison.Ordinal))
    {
      // A frozen tower skips the shot while the clip keeps playing.
      if (this.troopProcessAI.isIce)
      {
        return;
      }

      FireTower();
    }
    else if (string.Equals(clip.GetFrame(frameNo).eventInfo, "StopIdle", System.StringComparison.Ordinal))
    {
      this.StopFireToIdle();
    }
    else if (string.Equals(clip.GetFrame(frameNo).eventInfo, "Die", System.StringComparison.Ordinal))
    {
      this.RemovePerson();
    }
  }

  public override void OnDisable()
  {
    base.OnDisable();
    // Clears the target list so a reused tower does not fire at old colliders.
    this.collides = null;
  }

  private IEnumerator CheckEnemyArea()
  {
    while (true)
    {
      // Scans every 0.5 s. The box is 2*halfWidth wide and halfWidth tall, and centred on the tower.
      yield return new WaitForSeconds(0.5f);

      if (this.putToMap && !isBuilding)
      {
        this.pointBegin.x = troopTransform.position.x + halfWidth;
        this.pointBegin.y = troopTransform.position.y + halfWidth / 2f;
        this.pointEnd.x = troopTransform.position.x - halfWidth;
        this.pointEnd.y = troopTransform.position.y - halfWidth / 2f;
        
        // Troop-tagged towers look for the enemy layer; every other tag looks for the troop layer.
        if (string.Equals(myTag, "PriraRio-Troops", System.StringComparison.Ordinal))
        {
          this.collides = Physics2D
            .OverlapAreaAll(this.pointBegin, this.pointEnd, 1 << this.layerMarkEnemy)
            .ToList();
        }
        else
        {
          this.collides = Physics2D
            .OverlapAreaAll(this.pointBegin, this.pointEnd, 1 << this.layerMarkTroop)
            .ToList();
        }

        // Without attackTargetFly, only TroopAI colliders that are not flying stay; any collider
        // without a TroopAI is dropped too.
        if (!this.attackTargetFly && this.collides.Count > 0)
        {
          this.collides = this.collides.Where(d =>
            d.GetComponent(typeof(TroopAI)) && !d.GetComponent<TroopAI>().IsFlying()).ToList();
        }
      }
    }
  }

  private IEnumerator UpdateFire()
  {
    while (true)
    {
      yield return this.waitFixedUpdate;

      if (this.putToMap && !isBuilding)
      {
        // The list is only refreshed every 0.5 s, so it can hold objects disabled since then;
        // FireTower skips those.
        if (this.collides != null && this.collides.Count > 0)
        {
          this.StartFire();
        }
        else if (this.isFire)
        {
          StopFire(() =>
          {
            RemoveAllBullets();

            foreach (Transform child in this.troopTransform)
            {
              if (child.GetComponent(typeof (BulletTower)) 
                && child.gameObject.activeSelf)
              {
                PoolUtils.DeSpawn("Bullets", 
                  child, GameManager.GetInstance.bulletPool);
              }
            }            
          });
        }
      }
    }
  }

  /// <summary>
  /// Stops firing and scanning; Walk restarts both.
  /// </summary>
  public override void Idle()
  {
    base.Idle();
    StopCoroutine("UpdateFire");
    StopCoroutine("CheckEnemyArea");
  }

  public override void Walk()
  {
    base.Walk();
    StartCoroutine("UpdateFire");
    StartCoroutine("CheckEnemyArea");
  }

  public void FireTower()
  {
    Transform enemy = this.FindFirstActiveEnemy(this.collides);

    if (enemy != null)
    {
      // Distances are in local units: x between the two local positions, y between the lanes'
      // parents. Local x values of 300 and 100 give a distanceX of 200.
      this.distanceX = enemy.localPosition.x - this.troopTransform.localPosition.x;
      this.distanceY = enemy.parent.localPosition.y - this.troopTransform.parent.localPosition.y;

      // create bullet
      Transform bulletObj = PoolUtils.Spawn("Bullets", bullet.transform, shot.position,
        shot.rotation, troopTransform);

      if (bulletObj.GetComponent(typeof (BulletTower)))
      {
        // For a mine, x is measured to its parent slot's position instead of its own.
        if (enemy.GetComponent(typeof(MineAI)))
        {
          // Mine attack
          this.distanceX = enemy.parent.localPosition.x - this.troopTransform.localPosition.x;
          this.distanceY = enemy.parent.localPosition.y - this.troopTransform.parent.localPosition.y;
        }

        // move bullet
        BulletTower bulletTower = bulletObj.GetComponent<BulletTower>();
        bulletTower.bulletType = this.bulletType;
        bulletTower.troopAI = this;
        bulletTower.enemy = enemy;
        bulletTower.distanceY = distanceY;
        bulletTower.distanceX = distanceX;

        bulletTower.MoveBullet();
      }
      else
      {
        // Any bullet without BulletTower is taken as a catapult shot, which gets the distances but
        // no target transform.
        BulletTowerCatapult bulletCatapult = bulletObj.GetComponent<BulletTowerCatapult>();
        bulletCatapult.bulletType = this.bulletType;
        bulletCatapult.troopAI = this;
        bulletCatapult.distanceX = distanceX;
        bulletCatapult.distanceY = distanceY;

        bulletCatapult.Move();
      }
    }
  }

  private Transform FindFirstActiveEnemy(List<Collider2D> collides)
  {
    // Returns the first collider whose object is still active, or null for a null or empty list.
    if (collides == null || collides.Count <= 0)
    {
      return null;
    }

    for (int i = 0; i < collides.Count; i++)
    {
      if (collides[i].gameObject.activeSelf)
      {
        return collides[i].transform;
      }
    }

    return null;
  }

  private void BuildingTower()
  {
    // isBuilding halts CheckEnemyArea and UpdateFire until the bar finishes after timeDelay.
    this.isBuilding = true;

    // Only enemy-tagged towers play the build clip.
    if (this.myTag == "PriraRio-Enemies")
    {
      this.animo.Play(BUILDING);
    }

    this.progressBarUpgrade.gameObject.SetActive(true);
    this.progressBarUpgrade.Run(this.timeDelay, (action) =>
    {
      this.animo.Play(IDLE);
      this.isBuilding = false;
      action.Stop();
      this.progressBarUpgrade.gameObject.SetActive(false);
    });
  }

  private void UpgradeTowerByTraces()
  {
    if (this.traces == null || this.traces.Length == 0)
    {
      return;
    }

    for (int i = 0; i < this.traces.Length; i++)
    {
      var moveTrace = this.traces[i];
      
      // Traces with a time of -1 are skipped.
      if (moveTrace.time == -1f)
      {
        continue;
      }

      // Each remaining trace gets its own StartUpgrade coroutine.
      StartCoroutine("StartUpgrade", moveTrace);
    }
  }

  private IEnumerator StartUpgrade(LevelData.EnemyMoveTrace trace)
  {
    // The wait counts from the tower's spawn, so a trace at 40 s for a tower spawned at 25 s waits
    // 15 s.
    yield return new WaitForSeconds(trace.time - enemyData.spawnTime);

    UpgradeTroop(() =>
    {
      // Range can change with the upgrade, so the scan box is resized.
      this.halfWidth = rangeTroop * Constants.TILE_WIDTH / 100f;
    });
  }

  public override void PutToMap()
  {
    base.PutToMap();

    // Only enemy towers not flagged IsNotBuildingTower get the build delay and follow upgrade
    // traces.
    if (this.myTag == "PriraRio-Enemies" && !this.IsNotBuildingTower)
    {
      this.BuildingTower();

      this.UpgradeTowerByTraces();
    }

    if (!this.IsWall())
    {
      StartCoroutine("UpdateFire");
    }

    if (!this.IsWall())
    {
      StartCoroutine("CheckEnemyArea");
    }
  }
    
  public void PutEnemyData(LevelData.Enemy enemy)
  {
    this.enemyData = enemy;
  }
  public bool IsNotBuildingTower { get; set; }
}
