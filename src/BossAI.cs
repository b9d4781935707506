/*
 * Drives a boss unit that hops between lanes on a timer and hits everything in a box ahead of it
 * with staggered effect waves. Three coroutines started in OnEnable share state. CheckEnemyArea
 * rebuilds collides each physics step, UpdateFire starts or stops firing from that list, and
 * StartBoss waits 12 to 18 s between lane changes through Jump. Animation events from the playing
 * clip call LoadEffectBoss, which spawns pooled effects and damages every collider in collides.
 * isAngry, set by the two angry attacks and cleared 1.1 s after their wave 0, pauses both firing
 * and lane changes.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BossAI : TroopAI
{
  /// <summary>
  /// Attack ids rolled from 0 to 4 by HandleAnimationEvent and StartBoss; 2 and 4 are the angry
  /// attacks that set isAngry.
  /// </summary>
  public const int ANGRY_01 = 2;
  public const int ANGRY_02 = 4;
  public const int FIRE_03 = 3;
  public const int FIRE_01 = 1;
  public const int FIRE_00 = 0;
  /// <summary>
  /// Bounds in seconds of the random wait between lane changes in StartBoss.
  /// </summary>
  private float minTimeChange = 12f;
  private float maxTimeChange = 18f;
  public Transform explosion;
  public tk2dSprite magicLand;
  public tk2dSprite locxoay;
  public tk2dSprite samset;
  /// <summary>
  /// Lane index last passed to Jump; StartBoss reads it to choose the next lane, and it starts at
  /// 0.
  /// </summary>
  private int indexSpawn;
  private string BOSS_JUMP = string.Empty;
  private string BOSS_ANGRY = string.Empty;
  /// <summary>
  /// Number of effect waves per attack: 3 for ANGRY_02, 5 for the others.
  /// </summary>
  private int length = 5;
  private float reach;
  private List<Collider2D> collides;
  private Vector3 pointBegin;
  private Vector3 pointEnd;
  /// <summary>
  /// Scratch position shared by every wave coroutine; each one writes it and assigns it with no
  /// yield in between, so waves cannot mix values.
  /// </summary>
  private Vector3 end;
  private int layerMarkTroop;
  private float distanceX;
  private float distanceY;
  /// <summary>
  /// True from the start of an angry attack until 1.1 s after its wave 0; UpdateFire and StartBoss
  /// do nothing meanwhile.
  /// </summary>
  private bool isAngry;
  private Vector3 pos0;
  private Vector3 pos1;
  private bool isIdle;
  
  private void OnEnable()
  {
    base.OnEnable();
    // Coroutines are started by name so Idle and Walk can stop and restart them with
    // StopCoroutine(string).
    StartCoroutine("StartBoss");
    StartCoroutine("UpdateFire");
    StartCoroutine("CheckEnemyArea");
    if (this.progressHp != null)
    {
      this.progressHp.gameObject.SetActive(true);
      // The HP bar copies the boss's x and y scale, so its size and facing match the boss.
      this.progressHp.transform.localScale = new Vector3(this.troopTransform.localScale.x, this.troopTransform.localScale.y, 0.0f);
    }
  }

  private void OnDisable()
  {
    base.OnDisable();
    // This also ends the named coroutines, so the next OnEnable starts fresh copies.
    this.StopAllCoroutines();
  }

  private void Start()
  {
    this.BOSS_JUMP = this.prefix + "_jump";
    this.BOSS_ANGRY = this.prefix + "_angry";
    // Range in tiles becomes world units plus 0.4: with range 3 and a TILE_WIDTH of 50 it is 1.5 +
    // 0.4 = 1.9.
    this.reach = (this.range * Constants.TILE_WIDTH / 100f) + 0.4f;
    this.animo.AnimationEventTriggered = new System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int>(this.HandleAnimationEvent);
    // Matches the name set for the ANGRY_01 jump, which is the first jump StartBoss makes from
    // lane 0.
    this.parentSpawn02 = "_spawn3";
    this.layerMarkTroop = LayerMask.NameToLayer("PriraRio-Troops");
  }

  private void HandleAnimationEvent(
    tk2dSpriteAnimator animator, 
    tk2dSpriteAnimationClip clip, 
    int frameNo)
  {
    // A fresh roll on every event. An Angry frame attacks only on a roll of 2 or 4 and otherwise
    // does nothing, while a Fire frame plays whatever was rolled, angry attacks included.
    var attackId = UnityEngine.Random.Range(0, 5);

    if (string.Equals(clip.GetFrame(frameNo).eventInfo, "Angry", System.StringComparison.Ordinal)
      && (attackId == BossAI.ANGRY_01 || attackId == BossAI.ANGRY_02))
    {
      this.LoadEffectBoss(attackId);
    } else if (string.Equals(clip.GetFrame(frameNo).eventInfo, "Fire", System.StringComparison.Ordinal))
    {
      this.LoadEffectBoss(attackId);
    } else if (string.Equals(clip.GetFrame(frameNo).eventInfo, "StopIdle", System.StringComparison.Ordinal))
    {
      this.StopFireToIdle();
    }
    else if (string.Equals(clip.GetFrame(frameNo).eventInfo, "Die", System.StringComparison.Ordinal))
    {
      this.RemovePerson();
    }
  }

  /// <summary>
  /// Rebuilds the target list every physics step. The box runs from 0.8 above the boss to `reach`
  /// to its left, and only keeps colliders in its own lane, in parentSpawn02, or on a castle.
  /// </summary>
  private IEnumerator CheckEnemyArea()
  {
    while (true)
    {
      yield return new WaitForFixedUpdate();

      // Off the map, the target list keeps its last value.
      if (this.putToMap)
      {
        this.pointBegin.x = this.troopTransform.position.x;
        this.pointBegin.y = this.troopTransform.position.y + 0.8f;
        this.pointEnd.x = this.troopTransform.position.x - this.reach;
        this.pointEnd.y = this.troopTransform.position.y;

        // The two corners span from the boss's x back to x minus reach, and from its y up to y +
        // 0.8.
        this.collides = Physics2D
          .OverlapAreaAll(this.pointBegin, this.pointEnd, 1 << this.layerMarkTroop)
          .ToList();
        // Keeps colliders whose parent has the same name as the boss's lane or as parentSpawn02,
        // plus any castle; other hits on the layer are dropped.
        this.collides = this.collides
          .Where(d => d.transform.parent.name == this.troopTransform.parent.name
            || d.transform.parent.name == this.parentSpawn02
            || d.GetComponent(typeof(Castle)))
          .ToList();
      }
    }
  }

  private IEnumerator UpdateFire()
  {
    while (true)
    {
      yield return new WaitForFixedUpdate();

      // Nothing runs while angry or off the map; collides stays null until CheckEnemyArea has
      // scanned once on the map.
      if (this.putToMap && !this.isAngry)
      {
        if (this.collides != null && this.collides.Count > 0)
        {
          this.StartFire();
        }
        else if (this.isFire)
        {
          // Once targets are gone, the StopFire callback clears bullets and returns every active
          // BulletTower child to the bullet pool.
          this.StopFire(() =>
          {
            this.RemoveAllBullets();
            foreach (Transform child in this.troopTransform)
            {
              if (child.GetComponent(typeof (BulletTower)) && child.gameObject.activeSelf)
              {
                PoolUtils.DeSpawn("Bullets", child, GameManager.GetInstance.bulletPool);
              }
            }
          });
        }
      }
    }
  }

  private IEnumerator StartBoss()
  {
    while (true)
    {
      // Random.Range with floats includes both ends, so each wait is 12 to 18 s.
      var time = UnityEngine.Random.Range(this.minTimeChange, this.maxTimeChange);

      yield return new WaitForSeconds(time);

      if (!this.isAngry && this.putToMap)
      {
        // The lane checks below replace the roll: lane 0 uses ANGRY_01, lane 2 uses ANGRY_02 and
        // lane 3 uses FIRE_00.
        var id = UnityEngine.Random.Range(0, 5);

        if (this.indexSpawn == 0)
        {
          id = BossAI.ANGRY_01;
        }

        if (this.indexSpawn == 2)
        {
          id = BossAI.ANGRY_02;
        }

        if (this.indexSpawn == 3)
        {
          id = BossAI.FIRE_00;
        }

        // No lane change while firing; the loop waits for the next interval instead.
        if (!this.isFire)
        {
          // Each id sets the extra parent name CheckEnemyArea accepts and the target lane. Traced
          // from lane 0, the boss goes to lane 2, then 3, then back to 0.
          switch (id)
          {
            case BossAI.FIRE_00:
            case BossAI.FIRE_01:
              this.parentSpawn02 = "_spawn1";
              this.Jump(0, 3);
              break;
            case BossAI.ANGRY_01:
            case BossAI.FIRE_03:
              this.parentSpawn02 = "_spawn3";
              this.Jump(2, 1);
              break;
            case BossAI.ANGRY_02:
              this.parentSpawn02 = "_spawn4";
              this.Jump(3, 1);
              break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Pauses lane changes and firing, while CheckEnemyArea keeps scanning; Walk restarts both.
  /// </summary>
  public override void Idle()
  {
    base.Idle();
    StopCoroutine("StartBoss");
    StopCoroutine("UpdateFire");
  }

  public override void Walk()
  {
    base.Walk();
    StartCoroutine("StartBoss");
    StartCoroutine("UpdateFire");
  }

  private void Jump(int id, int time)
  {
    LeanTween.cancel(this.gameObject);

    this.indexSpawn = id;
    var spawn = Utils.spawns[id].transform;
    // Unity keeps the world position when the parent changes. localPosition below is therefore
    // relative to the new lane, and the fall to local y 0 lands on it.
    this.troopTransform.parent = spawn;

    animo.Play(IDLE);
    // Zeroes velocity so the body does not drift during the tweens.
    this.rigid.velocity = Vector3.zero;

    var risePath = new Vector3[2];
    this.pos0.x = this.troopTransform.localPosition.x;
    this.pos0.y = this.troopTransform.localPosition.y;
    this.pos1.x = this.troopTransform.localPosition.x;
    // The rise goes 500 local units straight up from where the boss stands.
    this.pos1.y = this.troopTransform.localPosition.y + 500f;
    risePath[0] = this.pos0;
    risePath[1] = this.pos1;

    LeanTween.delayedCall(0.5f, () =>
    {
      // The collider stays off for the whole flight, so area scans by other units miss the boss in
      // mid-air; it comes back on landing.
      this.boxCollider.enabled = false;

      this.animo.Play(this.BOSS_JUMP);
      LeanTween.delayedCall(0.24f, () =>
      {
        HOTween.To(this.troopTransform, 1.0f,
          new TweenParms().Prop("localPosition",
            new PlugVector3Path(risePath, false, PathType.Linear)
              .Is2D(false), false)
          .Ease(EaseType.EaseOutQuad)
          .OnComplete((TweenEvent callback) =>
        {
          // Kills the finished rise tween before the fall tween is added on the same transform.
          HOTween.Kill(this.troopTransform);

          var fallPath = new Vector3[2];
          this.pos0.x = this.troopTransform.localPosition.x;
          this.pos0.y = this.troopTransform.localPosition.y;
          this.pos1.x = this.troopTransform.localPosition.x;
          // Falls to local y 0 under the new lane, keeping x.
          this.pos1.y = 0f;
          fallPath[0] = this.pos0;
          fallPath[1] = this.pos1;
          HOTween.To(this.troopTransform, 1.0f,
            new TweenParms().Prop("localPosition",
              new PlugVector3Path(fallPath, false, PathType.Linear)
                .Is2D(false), false)
            .Ease(EaseType.EaseOutBounce)
            .OnComplete(
          (TweenEvent callback1) =>
          {
            this.boxCollider.enabled = true;

            GameManager.GetInstance.shake.PlayShake();

            this.animo.Play(IDLE);

            // Landing comes about 2.74 s after Jump: 0.5 and 0.24 s of delay, then 1 s up and 1 s
            // down.
            StartCoroutine("BeginMove");

            // Sort order comes from the lane's z, truncated before scaling: z 3 gives 3 * 5 - 2 =
            // 13, and z 2.7 gives 8.
            Utils.SortOrderToolkit2D(this.troopSprite, ((int)spawn.localPosition.z * 5) - 2);
          }));
        }));
      });
    });
  }

  private IEnumerator BeginMove()
  {
    // Two seconds after landing the boss walks only if it is alive and the last scan found no
    // target; otherwise it stays idle.
    yield return new WaitForSeconds(2f);

    if (!IsDie() && this.collides != null && this.collides.Count == 0)
    {
      this.animo.Play(WALK);
    }
  }

  /// <summary>
  /// Plays the effect waves for attack `attackId`, then deals one hit through UpdateHP to every collider
  /// in the current target list. 2 and 4 set isAngry, which pauses UpdateFire and StartBoss until
  /// the angry coroutine's wave 0 clears it.
  /// </summary>
  private void LoadEffectBoss(int attackId)
  {
    LeanTween.cancel(this.gameObject);

    // The world position is captured once and used as the spawn point for every wave; each wave
    // then sets its own local position.
    var troopPos = this.troopTransform.position;
    var localX = this.troopTransform.localPosition.x;
    var localY = this.troopTransform.localPosition.y;

    if (attackId == BossAI.ANGRY_01 || attackId == BossAI.ANGRY_02)
    {
      this.isAngry = true;
      this.animo.Play(BOSS_ANGRY);
    }

    if (attackId == BossAI.ANGRY_02)
    {
      // ANGRY_02 plays 3 waves and the rest play 5. The sound calls in the loop all run at once,
      // one per wave.
      this.length = 3;
    }
    else
    {
      this.length = 5;
    }

    // Waves are staggered by index. ANGRY_01 fires every 0.2 s (0 to 0.8 s). ANGRY_02 adds fire
    // waves every 0.3 s and its second effect every 0.5 s. FIRE_03 fires every 0.3 s, and FIRE_00
    // and FIRE_01 every 0.1 s.
    for (int i = 0; i < length; ++i)
    {
      if (attackId == BossAI.ANGRY_01)
      {
        this.StartCoroutine(SpawnAngryType01(i * 0.2f, i, localX, localY, troopPos));

        SoundTrackManager.GetInstance.PlayBossAngry();
      }
      else if (attackId == BossAI.ANGRY_02)
      {
        this.StartCoroutine(SpawnFireType01(i * 0.3f, i, localX, localY, troopPos));
        this.StartCoroutine(SpawnAngryType02(i * 0.5f, i, localX, localY, troopPos));

        SoundTrackManager.GetInstance.PlayBossAngry();
      }
      else if (attackId == BossAI.FIRE_03)
      {
        this.StartCoroutine(SpawnFireType02(i * 0.3f, i, localX, localY, troopPos));

        SoundTrackManager.GetInstance.PlayBossFireMagicLand();
      }
      else if (attackId == BossAI.FIRE_01 || attackId == BossAI.FIRE_00)
      {
        this.StartCoroutine(SpawnFireType01(i * 0.1f, i, localX, localY, troopPos));
      }
    }
        
    // Damage is dealt now, once per collider, before the delayed waves appear; each target's
    // UpdateHP receives the boss.
    foreach (Collider2D collide in this.collides)
    {
      if (collide.GetComponent(typeof(TroopAI)))
      {
        TroopAI target = collide.GetComponent<TroopAI>();
        target.UpdateHP(this);
      }
      else if (collide.GetComponent(typeof(Castle)))
      {
        // Castle hits go to the GameManager castle chosen by the collider's tag, not to the
        // collider's own component.
        Castle castle = null;
        if (string.Equals(collide.tag, "PriraRio-CastleTroop", System.StringComparison.Ordinal))
        {
          castle = GameManager.GetInstance.castleTroop;
        }
        else
        {
          castle = GameManager.GetInstance.castleEnemy;
        }

        castle.UpdateHP(this);
      }
    }
  }

  /// <summary>
  /// Places one wave (i+2)*55 left of the boss and 20 above its lane: i 0 gives 110 and i 4 gives
  /// 330. Only wave 0 ends the angry state, 1.1 s after it appears, going back to idle if targets
  /// remain or to walk if none do.
  /// </summary>
  private IEnumerator SpawnAngryType01(
    float time, 
    int i, 
    float localX, 
    float localY, 
    Vector3 pos)
  {
    yield return new WaitForSeconds(time);

    var trans = PoolUtils.Spawn(
      "Explosions",
      this.samset.transform,
      pos,
      Quaternion.identity,
      GameManager.GetInstance.matrix);

    this.end.x = (
      this.troopTransform.localPosition.x
      - ((i + 2) * 55));
    this.end.y = this.troopTransform.parent.localPosition.y + 20f;
    trans.localPosition = this.end;

    GameManager.GetInstance.shake.PlayShake();

    // Drawn one sort order above the boss.
    Utils.SortOrderToolkit2D(trans.GetComponent<tk2dSprite>(),
      this.troopSprite.SortingOrder + 1);

    if (i == 0)
    {
      LeanTween.delayedCall(1.1f, () =>
      {
        // A dead boss keeps its clip, and isAngry stays set.
        if (this.IsDie())
        {
          return;
        }

        if (this.collides.Count > 0)
        {
          this.animo.Play(IDLE);
        }
        else
        {
          this.animo.Play(WALK);
        }

        this.isAngry = false;
      });
    }
  }

  /// <summary>
  /// Places the effect 70 units left of the boss on its lane, then slides it a further 250 left
  /// over 1 s, so it ends 320 left of the boss. Wave 0 ends the angry state the same way as in
  /// SpawnAngryType01.
  /// </summary>
  private IEnumerator SpawnAngryType02(
    float time, 
    int i, 
    float localX, 
    float localY, 
    Vector3 pos)
  {
    yield return new WaitForSeconds(time);

    var trans = PoolUtils.Spawn(
      "Explosions",
      this.locxoay.transform,
      pos,
      Quaternion.identity,
      GameManager.GetInstance.matrix);
    this.end.x = this.troopTransform.localPosition.x - (7.0f * 10.0f);
    this.end.y = this.troopTransform.parent.localPosition.y;
    trans.localPosition = this.end;

    LeanTween.moveLocalX(trans.gameObject, this.end.x - 250.0f, 1.0f)
      .setOnComplete(() => LeanTween.cancel(trans.gameObject));

    Utils.SortOrderToolkit2D(
      trans.GetComponent<tk2dSprite>(),
      this.troopSprite.SortingOrder + 1);

    if (i == 0)
    {
      LeanTween.delayedCall(1.1f, () =>
      {
        if (this.IsDie())
        {
          return;
        }

        if (this.collides.Count > 0)
        {
          this.animo.Play(IDLE);
        }
        else
        {
          this.animo.Play(WALK);
        }

        this.isAngry = false;
      });
    }
  }

  /// <summary>
  /// Places magicLand waves (i+2)*45 left of the boss and 20 above its lane, 90 for i 0 and 270 for
  /// i 4, with a screen shake per wave.
  /// </summary>
  private IEnumerator SpawnFireType02(
    float time, 
    int i, 
    float localX, 
    float localY, 
    Vector3 pos)
  {
    yield return new WaitForSeconds(time);

    var trans = PoolUtils.Spawn(
      "Explosions",
      this.magicLand.transform,
      pos,
      Quaternion.identity,
      GameManager.GetInstance.matrix);
    this.end.x = (
      this.troopTransform.localPosition.x
      - ((i + 2) * 45));
    this.end.y = this.troopTransform.parent.localPosition.y + 20f;
    trans.localPosition = this.end;

    GameManager.GetInstance.shake.PlayShake();

    Utils.SortOrderToolkit2D(trans.GetComponent<tk2dSprite>(),
      this.troopSprite.SortingOrder + 1);
  }

  /// <summary>
  /// Places explosion waves (i+2)*50 left of the boss on its lane, from 100 to 300 over five waves,
  /// each with a shake and an explosion sound. Unlike the other waves, it sets no sort order.
  /// </summary>
  private IEnumerator SpawnFireType01(
    float time, 
    int i, 
    float localX, 
    float localY, 
    Vector3 pos)
  {
    yield return new WaitForSeconds(time);

    var trans = PoolUtils.Spawn(
      "Explosions",
      this.explosion,
      pos,
      Quaternion.identity,
      GameManager.GetInstance.matrix);

    this.end.x = (
      this.troopTransform.localPosition.x
      - ((i + 2) * 50));
    this.end.y = this.troopTransform.parent.localPosition.y;
    trans.localPosition = this.end;

    GameManager.GetInstance.shake.PlayShake();

    SoundTrackManager.GetInstance.PlayExplodeCatapult();
  }
}
