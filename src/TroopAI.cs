/*
 * Drives one pooled battlefield unit, friendly or enemy, from placement to death and reuse.
 * PutToMap starts the Move and RangeCast coroutines; Move pushes the rigidbody along x each fixed
 * step while the walk clip plays, and calls Attack, which switches between StartFire and StopFire
 * from the casting flags. Frames of the animation clips call Fire, StopFireToIdle and
 * RemovePerson, so shots and despawn follow the animation. Hits, magic and obstacles lower hpTroop
 * and lead to CheckDie, which tears the unit down once; OnEnable and OnDisable reset the working
 * stats for the next reuse. Stopping along move traces is handed to the TroopProcessAI on the same
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;

public class TroopAI : Troop
{
	public Bullet bullet;
	public BulletType bulletType;
	
	[HideInInspector] public LevelData.EnemyMoveTrace[] traces;
	[HideInInspector] public LevelData.TroopMoveTrace[] troopTraces;
	[HideInInspector] public int numberUpgrade = 0;
	public ProgressBarTimer progressBarUpgrade;
	
	protected TroopProcessAI troopProcessAI;
	private bool isDie = false;
	
	private TroopAI troopAttackMe;
	private bool idleForever = false;
	
	/// <summary>
	/// Waits are cached so the looping coroutines do not allocate a new one each pass.
	/// </summary>
	private WaitForFixedUpdate moveFixedUpdate = new WaitForFixedUpdate();
	/// <summary>
	/// The interval is fixed when the object is created: 0.1 s in online fights, 0.75 s otherwise.
	/// </summary>
	private WaitForSeconds rangeCastWaitSecond = new WaitForSeconds(BattleFight.IsFightOnline ? 0.1f : 0.75f);
	private WaitForSeconds processWait = new WaitForSeconds(0.1f);
	private WaitForSeconds waitForSecondSubHP = new WaitForSeconds(0.5f);
	
	void Start ()
	{
		// Event names match case-insensitively, and a "Fire" frame does nothing while castingLimit
		// is set.
		animo.AnimationEventTriggered = delegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo) {
			if (string.Equals(clip.GetFrame(frameNo).eventInfo, "Fire", StringComparison.OrdinalIgnoreCase) && !castingLimit) {
				SoundTrackManager.GetInstance.PlayAttack(type);
				Fire();
			} else if (string.Equals(clip.GetFrame(frameNo).eventInfo, "StopIdle", StringComparison.OrdinalIgnoreCase)) {
				StopFireToIdle();
			} else if (string.Equals(clip.GetFrame(frameNo).eventInfo, "Die", StringComparison.OrdinalIgnoreCase)) {
				RemovePerson();
			}
		};
	}
	
	public bool putToMap {
		get; set;
	}
	
	public bool isUpgrade {
		get; set;
	}
	
	public virtual void OnEnable() 
	{
		if (progressHp != null) {
			progressHp.gameObject.SetActive(false);
		}
		
		if (progressBarUpgrade != null) {
			progressBarUpgrade.gameObject.SetActive(false);
		}
		
		ResetVar();
		
		// Restores the enemy tag and layer, which CheckDie replaces with "Untagged" and layer 0 on
		// death.
		if (string.Equals(myTag, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase)) {
			SetTagAndLayer("PriraRio-Enemies", Layers.NUMBER_LAYER_ENEMIES);
		}
		
		if (navigate != null && navigate.activeSelf) {
			navigate.SetActive(false);
		}
		
		// On the first enable this field is still null when ResetVar runs, so its Reset call is
		// skipped that time.
		troopProcessAI = GetComponent<TroopProcessAI>();
	}
	
	public virtual void OnDisable()
	{
		ResetVar();
		isTesting = false;
		troopTransform.localScale = troopScaleCache;
		troopTraces = null;
		traces = null;
		isRespawn = false;
		numberUpgrade = 0;
		isUpgrade = false;
		castingLimit = false;
		
		if (IsWall() || IsTower()) {
			if (myTag == "PriraRio-Enemies") {
				ResetPrefix();
			}
		}
		
		Utils.SortOrderByLayerName(gameObject, "PriraRio-Troops", 0);
	}
	
	#region Troop (Move, Attack Fire)
	
	/// <summary>
	/// Copies the base stats, or the power's stats when power is set, into the working fields that
	/// combat changes. Speed is divided by 3 in both branches, so speed 6 gives a velocity of 2.
	/// </summary>
	private void ResetVar()
	{
		if (power == null) {
			attackTroop = attack;
			armorTroop = armor;
			hpTroop = hp;
			rangeTroop = range;
			timeAttackTroop = timeAttack;
			timeDelayTroop = timeDelay;
			speedTroop = speed / 3;
		} else {
			attackTroop = power.attack;
			armorTroop = power.armor;
			hpTroop = power.hp;
			rangeTroop = power.range;
			timeAttackTroop = power.attack_time;
			timeDelayTroop = power.cooldown;
			speedTroop = power.speed / 3;
		}	
		
		isFire = false;
		isDie = false;
		
		if (troopProcessAI != null) {
			troopProcessAI.Reset();
		}
		
		ActiveBoxCollider();
		SetColor(currentColor);
	}
	
	/// <summary>
	/// Friendly units are pushed toward +x and enemies toward -x, but only while the walk clip
	/// plays and speed is positive, so playing idle halts movement without stopping this loop.
	/// Attack is still checked every step.
	/// </summary>
	private IEnumerator Move()
	{
		while (true) {
			yield return moveFixedUpdate;
			
			if (putToMap) {
				if (string.Equals(myTag, "PriraRio-Troops", StringComparison.OrdinalIgnoreCase)) {
					if (string.Equals(animo.CurrentClip.name, WALK, StringComparison.OrdinalIgnoreCase) && speedTroop > 0) {
				    	velocity.x = speedTroop;
				    	rigid.velocity = velocity;
				    }
				} else {
				    if (string.Equals(animo.CurrentClip.name, WALK, StringComparison.OrdinalIgnoreCase) && speedTroop > 0) {
				        velocity.x = -speedTroop;
				        rigid.velocity = velocity;
				    }
				}
				
				Attack();
			}
	    }
	}
	
	private IEnumerator RangeCast()
	{
		while (true) {
			yield return rangeCastWaitSecond;
		    Arrange();
		}
	}
	
	/// <summary>
	/// Bosses never switch fire here. castingLimit freezes the unit in idle and sets isFire, which
	/// blocks StartFire and the trace checks of TroopProcessAI.
	/// </summary>
	private void Attack() 
	{
		if (type == TroopType.Boss) {
			return;
		}
		
		if (castingLimit) {
			animo.Play(IDLE);
			rigid.velocity = Vector2.zero;
			isFire = true;
			return;
		}
		
		if (casting || castingMine || castingCastle) {
			StartFire();
		} else {
			StopFire();
		}
	}
	
	/// <summary>
	/// The isFire guard keeps a single StartFireTimer running; it is started by name so StopFire
	/// and Idle can stop it by name.
	/// </summary>
	public void StartFire()
	{
		if (!isFire) {
			rigid.velocity = Vector3.zero;
			isFire = true;
			animo.Play(FIRE);	
			StartCoroutine("StartFireTimer", timeAttackTroop);
		}
	}
	
	/// <summary>
	/// Replays the fire clip every timeAttack seconds; the shot itself comes from that clip's
	/// "Fire" frame.
	/// </summary>
	private IEnumerator StartFireTimer(float timeAttack)
	{
		while (true) {
			yield return new WaitForSeconds(timeAttack);
			animo.Play(FIRE);
		}
	}
	
	/// <summary>
	/// Acts only while firing, and the callback runs only then. It clears IsAttack so trace
	/// following can resume.
	/// </summary>
	public void StopFire(Action action)
	{
		if (isFire) {
			RemoveAllBullets();
			StopCoroutine("StartFireTimer");
			
			isFire = false;
			
			if (!IsIdleForever) {
				animo.Play(WALK);
			} else {
				animo.Play(IDLE);
			}
			
			if (troopProcessAI != null) {
				troopProcessAI.IsAttack = false;
			}
			
			if (action != null)
				action();
		}
	}
	
	public void StopFire()
	{
		StopFire(null);
	}
	
	public void Fire()
	{
		// Bullets are parented under the troop, which is how RemoveAllBullets later finds them
		// among its children.
		Transform bulletTransform = PoolUtils.Spawn("Bullets", bullet.transform, shot.transform.position, Quaternion.identity, troopTransform);
		if (IsCannon()) {
			BulletCatapult bulletCatapult = bulletTransform.GetComponent<BulletCatapult>();
			bulletCatapult.troopAI = this;
			// A cannon's bullet gets distanceToEnemy and is launched here; other bullets only get
			// their type and owner.
			bulletCatapult.distance = distanceToEnemy;
			Utils.SortOrderToolkit2D(bulletCatapult.bulletSprite, troopSprite.SortingOrder);
			bulletCatapult.Move();
		} else {
			Bullet bullet = bulletTransform.GetComponent<Bullet>();
			bullet.bulletType = bulletType;
			bullet.troopAI = this;
			Utils.SortOrderToolkit2D(bullet.bulletSprite, troopSprite.SortingOrder);
		}
	}
	
	public void StopFireToIdle()
	{
		if (isFire) {
			animo.Play(IDLE);
		}
	}
	
	protected void RemoveAllBullets()
	{
		// Only direct children are checked, and only active bullets are returned to the pool.
		foreach (Transform t in troopTransform) {
			if (t.GetComponent(typeof(Bullet)) && t.gameObject.activeSelf) {
				PoolUtils.DeSpawn("Bullets", t, GameManager.GetInstance.bulletPool);
			}
		}
	}
	
	/// <summary>
	/// Walls and towers neither walk nor range cast; test units range cast but are not moved.
	/// </summary>
	private void RangeCastAndMove() 
	{
		if (!IsWall() && !IsTower()) {
			animo.Play(WALK);
			StartCoroutine("RangeCast");
		}
		
		if (!isTesting && !IsWall() && !IsTower()) {
			StartCoroutine("Move");
		}
	}
	
	#endregion
	
	#region Program Troop Walk
	
	public void PutToMapTroopSpawnAuto()
	{
		PutToMap(true);
		navigate.SetActive(false);
	}
	
	public virtual void PutToMap()
	{
		PutToMap(false);
	}
	
	/// <summary>
	/// Online, stats follow the unit's own tag; offline, only non-enemy units get the
	/// "PriraRio-Troops" power. After starting the coroutines it runs one trace check at once,
	/// before the first poll.
	/// </summary>
	public virtual void PutToMap(bool scale) 
	{
		putToMap = true;
		
		if (BattleFight.IsFightOnline) {
		    ChangeTroopPower(myTag);
			if (IsWall() || IsTower()) {
				ChangeInterfaceTroopWallAndTower(myTag);
			}
		} else {
			if (myTag != "PriraRio-Enemies") {
			    ChangeTroopPower("PriraRio-Troops");
				if (IsWall() || IsTower()) {
					ChangeInterfaceTroopWallAndTower("PriraRio-Troops");
				}
			}	
		}
		
		Debug.Log("attackTroop : " + attackTroop);
		
		RangeCastAndMove();
		
		MiniMapManager.GetInstance.AddTroop(troopTransform);
		
		if (string.Equals(myTag, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase)) {
			if (troopProcessAI != null && !isFire && type != TroopType.Wall) {
				troopProcessAI.StopWalk(animo, traces, troopTransform, IDLE, WALK, isRespawn, enemyDefine);
			}
		} else {
			if (troopProcessAI != null && !isFire && type != TroopType.Wall) {
				troopProcessAI.StopWalkTroop(animo, troopTraces, troopTransform, IDLE, WALK, isRespawn, troopDefine);
			}
		}
	}
	
	public void PutSpawnerEnemy(LevelData.EnemyMoveTrace[] traces)
	{
		this.traces = traces;
		StartCoroutine(ProcessAIEnemy());
	}
	
	public void PutSpawnerTroop(LevelData.TroopMoveTrace[] traces)
	{
		this.troopTraces = traces;
		StartCoroutine(ProcessAITroop());
	}

	/// <summary>
	/// Polls every 0.1 s; the trace check is skipped while firing and for walls.
	/// </summary>
	private IEnumerator ProcessAIEnemy()
    {
        while (true) {
			yield return processWait;
			if (troopProcessAI != null && !isFire && type != TroopType.Wall) {
				troopProcessAI.StopWalk(animo, traces, troopTransform, IDLE, WALK, isRespawn, enemyDefine);
			}
		}
    }
	
	private IEnumerator ProcessAITroop()
    {
		while (true) {
			yield return processWait;
			if (troopProcessAI != null && !isFire && type != TroopType.Wall) {
				troopProcessAI.StopWalkTroop(animo, troopTraces, troopTransform, IDLE, WALK, isRespawn, troopDefine);
			}
		}
    }
	
	#endregion
	
	#region Program hp, Die, gặp đối phương
	
	public void UpdateHP(float hpSub)
	{
		UpdateHP(null, hpSub);
	}
	
	public void UpdateHP(TroopAI attacker)
	{
		UpdateHP(attacker, 0);
	}
	
	/// <summary>
	/// An idle unit that is hit while not firing, frozen or idle-forever sets IsAttack, which
	/// suspends its trace stops. A unit other than a wall or tower then walks. UpdateWarning starts
	/// only when the unit has traces. Damage is applied after.
	/// </summary>
	public virtual void UpdateHP(TroopAI attacker, float hpSub) 
	{
		if (troopProcessAI != null && !isFire && !casting && !castingMine && !castingCastle && animo.CurrentClip.name == IDLE && !troopProcessAI.isIce && !IsIdleForever)
		{
			troopProcessAI.IsAttack = true;
			if (!IsWall() && !IsTower()) {
				if (string.Equals(myTag, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase)) {
					if (traces != null && traces.Length > 0) {
						troopAttackMe = attacker;
						StartCoroutine("UpdateWarning");
					}
				} else if (string.Equals(myTag, "PriraRio-Troops", StringComparison.OrdinalIgnoreCase)) {
					if (troopTraces != null && troopTraces.Length > 0) {
						troopAttackMe = attacker;
						StartCoroutine("UpdateWarning");
					}
				}
				animo.Play(WALK);
			}
		}
		
		if (attacker != null) {
			// Armour divides and then subtracts. For attack 30 and armour 10: 30/20*10 = 15, minus
			// 3.75 = 11.25. A hit never does less than no damage.
			float damage = Mathf.Max(0f, attacker.attackTroop / (10f + armorTroop) * 10f - armorTroop * 0.375f);
			hpTroop = hpTroop - damage;
		} else {
			// Same formula on a raw amount: hpSub 20 with armour 0 gives 20/10*10 - 0 = 20.
			float damage = Mathf.Max(0f, hpSub / (10f + armorTroop) * 10f - armorTroop * 0.375f);
			hpTroop = hpTroop - damage;
		}
		
		UpdateHpBar();
		CheckDie();
	}
	
	/// <summary>
	/// Every 0.8 s, once the attacker is null or inactive, clears IsAttack so the trace stops apply
	/// again; with no attacker this happens at the first check.
	/// </summary>
	private IEnumerator UpdateWarning()
	{
		while (true) {
			yield return new WaitForSeconds(0.8f);
			if (troopAttackMe == null || !troopAttackMe.gameObject.activeSelf) {
				troopProcessAI.IsAttack = false;
				StopCoroutine("UpdateWarning");
			}
		}
	}
	
	/// <summary>
	/// isDie makes the teardown run once, although both the hit path and the hp bar callback call
	/// this. StopAllCoroutines ends movement, range casts, trace polling and obstacle damage; the
	/// despawn comes later from the "Die" frame.
	/// </summary>
	public virtual void CheckDie()
	{
		if (IsDie() && !isDie) {
			SoundTrackManager.GetInstance.PlayDie(myTag);
			isDie = true;
			progressHp.gameObject.SetActive(false);
			
			if (progressBarUpgrade != null) {
				progressBarUpgrade.Deactive();
			}
			
			animo.Play(DIE);
			rigid.velocity = Vector2.zero;
			RemoveAllBullets();
			
			SetTagAndLayer("Untagged", 0);
			
			casting = false;
			castingMine = false;
			castingCastle = false;
			castingLimit = false;
			putToMap = false;
			
			isFire = false;
			
			// Cleared so a reused unit does not start out idling forever.
			IsIdleForever = false;
			
			if (troopTraces != null)
				troopTraces = null;
			
			if (traces != null)
				traces = null;
			
			if (string.Equals(myTag, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase)) {
				StarManager.GetInstance.UpdateKillEnemy();
			} else {
				StarManager.GetInstance.UpdateNumberTroopDead();
			}
			
			if (isBoss) {
				StarManager.GetInstance.KillBoss();
			}
			
			MiniMapManager.GetInstance.RemoveTroop(troopTransform);
			
			if (isBoss) {
				GameManager.GetInstance.levelData.hasBoss = false;
			}
			
			if (string.Equals(myTag, "PriraRio-Troops", StringComparison.OrdinalIgnoreCase)) {
				GameManager.GetInstance.areaDanger.RemoveTroop(this);
			}
			
			LeanTween.cancel(this.gameObject);
			
			StopAllCoroutines();
		}
	}
	
	public bool IsDie()
	{
		return hpTroop <= 0;
	}
	
	public void RemovePerson()
	{
		StartCoroutine(RecycleOK());
	}
	
	/// <summary>
	/// Waits one second before the unit goes back to the "Troops" pool.
	/// </summary>
	private IEnumerator RecycleOK()
	{
		yield return new WaitForSeconds(1);
		PoolUtils.DeSpawn("Troops", troopTransform, GameManager.GetInstance.troopPool);
		animo.Play(IDLE);
	}
	
	/// <summary>
	/// The bar animates from base hp to the current value and checks death when done. For
	/// non-bosses each hit restarts a one-second hide timer; a boss bar stays shown.
	/// </summary>
	public void UpdateHpBar() 
	{
		progressHp.gameObject.SetActive(true);
		progressHp.RunOnUpdateHp(hp, hpTroop, delegate {
			CheckDie();
		});
		
		if (!isBoss) {
			StopCoroutine("HideHpBar");
			StartCoroutine("HideHpBar");
		}
	}
	
	private IEnumerator HideHpBar()
	{
		yield return new WaitForSeconds(1);
		progressHp.gameObject.SetActive(false);
	}
	
	#endregion
	
	#region Troop Upgrade
	
	public void UpgradeTroop(Action action)
	{
		// One upgrade at a time, only while upgrades remain and the unit is placed.
		if (isUpgrade || troopUpgrades.Count == 0 || numberUpgrade >= troopUpgrades.Count || !putToMap)
			return;
		
		isUpgrade = true;
		TroopUpgrade troopUpgrade = troopUpgrades.ElementAt<TroopUpgrade>(numberUpgrade);
		progressBarUpgrade.gameObject.SetActive(true);
		// The upgrade is applied only when the progress bar finishes after timeUpgrade, then the
		// caller's action runs.
		progressBarUpgrade.Run(timeUpgrade, delegate(ProgressBarCallback callback) {
			SuccessUpgrade(troopUpgrade);
			
			if (action != null)
				action();
			
			callback.Stop();
		});
	}
	
	public void SuccessUpgrade(TroopUpgrade troopUpgrade)
	{
		ChangeIndicatorUpgrade(troopUpgrade);
        ++numberUpgrade;
		isUpgrade = false;
		progressBarUpgrade.gameObject.SetActive(false);
		// Set to the new count, e.g. "1" after the first upgrade, before the animation prefix is
		// updated.
		endPrefix = numberUpgrade.ToString();
		UpdatePrefixAnimation();
		animo.Play(IDLE);
	}
	
	private void ChangeIndicatorUpgrade(TroopUpgrade troopUpgrade)
	{
		attackTroop += troopUpgrade.attack;
		armorTroop += troopUpgrade.armor;
		// Adds a share of base hp to current hp without a cap: base 200 and upgrade hp 10 give
		// +20.
		hpTroop += hp * (troopUpgrade.hp / 100f);
		rangeTroop += troopUpgrade.range;
	}
	
	#endregion
	
	#region Idle or Walk
	
	/// <summary>
	/// Does not stop Move; halting comes from the idle clip, and StopFire then returns to idle
	/// instead of walking.
	/// </summary>
	public void IdleForever() 
	{
		if (IsDie()) {
			return;
		}
		
		animo.Play(IDLE);
		rigid.velocity = Vector2.zero;
		IsIdleForever = true;
	}
	
	public bool IsIdleForever {
		get {
			return idleForever;
		} set {
			idleForever = value;
		}
	}
	/// <summary>
	/// Unlike IdleForever, stops the Move and fire-timer coroutines and clears isFire.
	/// </summary>
	public virtual void Idle() 
	{
		if (IsDie()) {
			return;
		}
		
		animo.Play(IDLE);
		rigid.velocity = Vector2.zero;
		StopCoroutine("Move");
		StopCoroutine("StartFireTimer");
		isFire = false;
	}
	
	/// <summary>
	/// MoveAgain plays walk 0.02 s later unless the unit started firing meanwhile.
	/// </summary>
	public virtual void Walk()
	{
		if (!isTesting && !IsWall() && !IsTower()) {
			StartCoroutine("Move");
			StartCoroutine("MoveAgain");
		}
	}
	
	private IEnumerator MoveAgain()
	{
		yield return new WaitForSeconds(0.02f);
		if (!isFire) {
			animo.Play(WALK);
		}
	}
	
	#endregion
	
	#region Magic
	
	public void UpdateIndicatorTroopWithMagic(Magic magic)
	{
		if (magic.magicType == MagicType.Weak) {
			// Weak magic takes hp directly, without the armour formula, and restores the colour
			// after timeAffect.
			hpTroop = hpTroop - magic.hpAffect;
			StartCoroutine(TimerUtils.TimerHandle(magic.timeAffect, delegate(TimerCallback action) {
				SetColor(currentColor);
				action.Stop();
			}));
		} else if (magic.magicType == MagicType.Ice) {
			if (IsWall()) {
				return;
			}
			hpTroop = hpTroop - magic.hpAffect;
			// Speed drops by speedAffect/100 of its current value; isIce also keeps enemies from
			// moving to their next trace.
			speedTroop = speedTroop - speedTroop * (magic.speedAffect / 100);
			troopProcessAI.isIce = true;
			Idle();
			StartCoroutine(TimerUtils.TimerHandle(magic.timeAffect, delegate(TimerCallback action) {
				Walk();
				SetColor(currentColor);
				// Speed is restored to the unit's own, its power's when it has one, and not to the
				// value from before the spell.
				speedTroop = (power == null ? speed : power.speed) / 3;
				troopProcessAI.isIce = false;
				action.Stop();
			}));
		} else if (magic.magicType == MagicType.BuffHp) {
			// Adds a share of current hp, capped at base hp.
			hpTroop = hpTroop + hpTroop * (magic.hpAffect / 100);
			if (hpTroop >= hp) {
				hpTroop = hp;
			}
		}
	}
	
	#endregion
	
	#region World Map Obstacle
	
	public void setDefine(bool isRespawn, System.Object entry)
	{
		this.isRespawn = isRespawn;
		
		if (string.Equals(myTag, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase)) {
			// "as" leaves the define null when entry is of the other type.
			enemyDefine = entry as LevelData.Enemy;
		} else {
			troopDefine = entry as LevelData.Troop;
		}
	}
	
	/// <summary>
	/// Started by name so OnTriggerExit2D can stop it by name.
	/// </summary>
	public void SubHPObstacle(Obstacle obs)
	{
	    StartCoroutine("StartSubHP", obs);
	}
	
	/// <summary>
	/// Every 0.5 s deals obs.hp through the armour formula until the unit leaves the obstacle or
	/// dies.
	/// </summary>
	private IEnumerator StartSubHP(Obstacle obs)
	{
		while (true) {
			yield return waitForSecondSubHP;
			UpdateHP(obs.hp);
		}
	}
	
	void OnTriggerExit2D(Collider2D col)
	{
		 if (col != null && col.GetComponent(typeof(Obstacle))) {
			StopCoroutine("StartSubHP");
		}
	}
	
	#endregion
}
