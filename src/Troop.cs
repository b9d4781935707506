/*
 * Holds a combat unit's stats and finds what it should attack along a line in front of it. Awake
 * caches components, builds animation clip names from prefix and places rangeEnd from the attack
 * range. ChangeTroopPower and ChangeInterfaceTroopWallAndTower can later replace the stats and the
 * clip suffix from the loaded power lists. Arrange casts from rangeStart to rangeEnd on the
 * opposing layer through GetRayCast, which keeps only hits that are in the same row and valid for
 * this unit's kind. Arrange turns that hit into the casting, castingCastle and castingMine flags
 * and, for cannons, into distanceToEnemy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Current stat values shown for a unit; in this code only hp changes, through
/// UpdateIndicatorTroopWithHiddenObject.
/// </summary>
public class IndicatorCurrent{
	public float attack;
	public float armor;
	public float hp;
	public float speed;
	public float range;

	public IndicatorCurrent(float attack, float armor, float hp, float speed, float range){
		this.attack = attack;
		this.armor = armor;
		this.hp = hp;
		this.speed = speed;
		this.range = range;
	}
}

public class Troop : BaseGameObject {

	public string nickName;
	public string troopName;
	public string prefix;
	public float attack;
	public float armor;
	public float hp;
	public float range;
	public float speed;
	public float timeDelay;
	public float timeAttack;
	public TroopType type;
	public TroopAttribute troopAttribute;
	public TroopAgeType troopAgeType;
	public float timeUpgrade;
	public float rangeLimit;
	public bool attackTargetFly;
	public Cost cost;
	public List<TroopUpgrade> troopUpgrades;
	public float rangeAffect;
	public BulletTargetType bulletTargetType;
	[HideInInspector]public float distanceToEnemy;
	protected TroopAnimationTesting animationTesting;
	/// <summary>
	/// Working stats filled by ChangeTroopPower, taken either from the power list or from the
	/// inspector fields above.
	/// </summary>
	protected float hpTroop;
	protected float attackTroop;
	protected float armorTroop;
	protected float rangeTroop;
	protected float speedTroop;
	protected float timeAttackTroop;
	protected float timeDelayTroop;
	protected float widthHpBar;
	protected GameObject hpBar;
	protected GameObject hpParent;
	protected bool castingMine;
	/// <summary>
	/// Set by GetRayCast for cannons when each ground target found in line is closer than
	/// rangeInLimit.
	/// </summary>
	protected bool castingLimit;
	protected bool isTesting;
	int layerTroop;
    int layerEnemy;
	int layerCastleTroop;
	int layerCastleEnemy;
	int layerMine;
	protected Transform hpBarTransform;
	protected Rigidbody2D rigid;
	protected Vector3 scaleCache;
	protected Vector3 troopScaleCache;

	public Transform rangeStart;
	public Transform rangeEnd;
	public Transform shot;
	public GameObject navigate;
	public ProgressHpBar progressHp;
	public SoundTroopType soundType;

	[HideInInspector]public bool isFire;
	protected Vector2 velocity = Vector2.zero;
	protected string WALK = string.Empty;
	protected string IDLE = string.Empty;
	protected string FIRE = string.Empty;
	protected string DIE = string.Empty;
	protected string BUILDING = string.Empty;
	protected tk2dSpriteAnimator animo;
	[HideInInspector]public tk2dSprite troopSprite;
	protected BoxCollider2D boxCollider;
	public bool collideObs {get;set;}
	[HideInInspector]public bool isRespawn;
	[HideInInspector]public LevelData.Enemy enemyDefine;
	[HideInInspector]public LevelData.Troop troopDefine;
	[HideInInspector]public string parentSpawn02; // use for boss spawns
	public bool isBoss;
	[HideInInspector]public bool casting;
	[HideInInspector]public bool castingCastle;
	[HideInInspector]public Transform troopTransform;
	protected string endPrefix;
	[HideInInspector]public string myTag;
	[HideInInspector]public IndicatorCurrent indicatorCurrent;
	protected TroopPower.Power power;
	/// <summary>
	/// Minimum x distance a cannon target must be from this unit: rangeLimit tiles converted to
	/// world width.
	/// </summary>
	private float rangeInLimit;
	private RaycastHit2D enemyHit;
	private RaycastHit2D troopHit;
	private TroopAI troopAI;
	private Castle castle;
	private MineAI mineAi;
	private RaycastHit2D[] rayHitObs;
	/// <summary>
	/// Never assigned, so its collider is null; callers read that as having no target.
	/// </summary>
	private RaycastHit2D rayNull;

	void Awake()
	{
		boxCollider = GetComponent<BoxCollider2D>();
		animo = GetComponent<tk2dSpriteAnimator>();
		troopSprite = GetComponent<tk2dSprite>();
		troopTransform = transform;
		rigid = rigidbody2D;
		myTag = tag;
		currentColor = troopSprite.color;
		troopScaleCache = troopTransform.localScale;
		
		// A null endPrefix concatenates as empty, giving names such as prefix_walk.
		WALK = prefix + "_walk" + endPrefix;
		IDLE = prefix + "_idle" + endPrefix;
		FIRE = prefix + "_fire" + endPrefix;
		DIE = prefix + "_die" + endPrefix;
		BUILDING = prefix + "_building";
		
		// Only arrows, walls, towers, bosses and cannons keep their set range; every other unit
		// gets a fixed melee range of 1.4.
		if(type != TroopType.Arrow && !IsWall() && !IsTower() && type != TroopType.Boss && !IsCannon())
			range = 1.4f;
		
		if(!IsWall())
		{
		    // The end point sits range/1.76 past rangeStart, forward for troops and mirrored for
		    // enemies. For example, range 1.4 puts it about 0.795 units past rangeStart.
		    float width = myTag == "PriraRio-Troops" ? rangeStart.localPosition.x + (range/1.76f) : -(rangeStart.localPosition.x + (range/1.76f));
		    rangeEnd.localPosition = new Vector3(width, rangeStart.localPosition.y);
		}
		
		if(navigate != null)
		{
            float widthNavi = navigate.transform.localScale.x;
		    // Dividing by the troop's own scale cancels it for the child. For example, y scale 1
		    // on a troop with y scale 0.5 becomes 1*40/0.5/100 = 0.8.
		    float heightNavi = (navigate.transform.localScale.y * 40f)/troopTransform.localScale.y/100f;
		    navigate.transform.localScale = new Vector3(widthNavi, heightNavi, 0);
		}

		if(progressHp != null)
		{
			scaleCache = progressHp.transform.localScale;
		}

		if(progressHp != null)
		{
			// The same correction at 80 percent of the cached scale: x scale 1 on a troop with x
			// scale 2 gives 80/2/100 = 0.4.
			float widthProgressHP = (scaleCache.x * 80f)/troopTransform.localScale.x/100f;
			float heightProgressHP = (scaleCache.y * 80f)/troopTransform.localScale.y/100f;
			progressHp.transform.localScale = new Vector3(widthProgressHP, heightProgressHP, 0);
		}
		layerTroop = LayerMask.NameToLayer("PriraRio-Troops");
		layerEnemy = LayerMask.NameToLayer("PriraRio-Enemies");
		layerMine = LayerMask.NameToLayer("PriraRio-Mines");
		layerCastleTroop = LayerMask.NameToLayer("PriraRio-CastleTroop");
		layerCastleEnemy = LayerMask.NameToLayer("PriraRio-CastleEnemy");
		rangeInLimit = rangeLimit * Constants.TILE_WIDTH; // compare x to x so don't need row to check here
	}

	public void ActiveBoxCollider()
	{
		boxCollider.enabled = true;
	}

	public void DeactiveBoxCollider()
	{
		boxCollider.enabled = false;
	}

	/// <summary>
	/// Rebuilds the clip names after prefix or endPrefix changes; here the die clip does not take
	/// endPrefix, unlike in Awake.
	/// </summary>
	protected void UpdatePrefixAnimation()
	{
		WALK = prefix + "_walk" + endPrefix;
		IDLE = prefix + "_idle" + endPrefix;
		FIRE = prefix + "_fire" + endPrefix;
		DIE = prefix + "_die";
		BUILDING = prefix + "_building";
	}

	public void ResetPrefix()
	{
		endPrefix = string.Empty;
		UpdatePrefixAnimation();
	}

	/// <summary>
	/// Picks a visual tier from how far the inspector stats exceed the unit's power entry, then
	/// plays the matching idle clip. Without an entry, nothing changes.
	/// </summary>
	public void ChangeInterfaceTroopWallAndTower(string tagTroop)
	{
		float powerScore = 0;
		if(string.Equals(tagTroop, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase))
		{
			power = TroopUtils.GetTroopPowerByName(LoadLevelAsync.enemyPowerList, prefix);
		}
		else
		{
			power = TroopUtils.GetTroopPowerByName(LoadLevelAsync.troopPowerList, prefix);
		}

		if(power != null)
		{
			// Example: attack 12 vs 10, range 2 vs 1.5, hp 120 vs 100 and timeDelay equal to
			// cooldown give 2 + 0.5 + 2 - 0 = 4.5, so the suffix is 1.
			powerScore = (attack - power.attack) + (range - power.range) + (10 * ((hp - power.hp)/power.hp)) - (10 * ((timeDelay - power.cooldown) / timeDelay));
			string endPrefix = string.Empty;
			if(powerScore < 3)
			{
				endPrefix = string.Empty;
			}
			else if(powerScore < 6)
			{
				endPrefix = "1";
			}
			else
			{
				endPrefix = "2";
			}
			this.endPrefix = endPrefix;
			UpdatePrefixAnimation();
			animo.Play(IDLE);
		}
	}

	/// <summary>
	/// Enemies read from the enemy power list and all others from the troop list, matched by
	/// prefix. Without an entry, the inspector values are used. In both cases speed becomes a third
	/// of the source value.
	/// </summary>
	protected void ChangeTroopPower(string tagTroop)
	{
		if(string.Equals(tagTroop, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase))
		{
			power = TroopUtils.GetTroopPowerByName(LoadLevelAsync.enemyPowerList, prefix);
		}
		else
		{
			power = TroopUtils.GetTroopPowerByName(LoadLevelAsync.troopPowerList, prefix);
		}

		if(power == null)
		{
			attackTroop = attack;
			armorTroop = armor;
			hpTroop = hp;
			rangeTroop = range;
			timeAttackTroop = timeAttack;
			timeDelayTroop = timeDelay;
			speedTroop = speed/3f;
		}
		else
		{
			attackTroop = power.attack;
			armorTroop = power.armor;
			hpTroop = power.hp;
			rangeTroop = power.range;
			timeAttackTroop = power.attack_time;
			timeDelayTroop = power.cooldown;
			speedTroop = power.speed/3f;
		}

		// The same melee range override as in Awake, applied here to the working range.
		if(type != TroopType.Arrow && !IsWall() && !IsTower() && type != TroopType.Boss && !IsCannon())
			rangeTroop = 1.4f;
		
		if(!IsWall())
		{
			float widthEnd = tagTroop == "PriraRio-Troops" ? rangeStart.localPosition.x + (rangeTroop/1.76f) : rangeStart.localPosition.x + (rangeTroop/1.76f);
		    rangeEnd.localPosition = new Vector3(widthEnd, rangeStart.localPosition.y, 0);
		}
	}

	/// <summary>
	/// An empty hit never matches. In boss levels, a boss also matches when its second spawn row,
	/// parentSpawn02, equals this unit's row, so it can be hit from either of its rows.
	/// </summary>
	public bool IsParentRow(RaycastHit2D rayHit)
	{
		if(rayHit.collider == null) return false;

		if(!GameManager.GetInstance.levelData.hasBoss)
		{
			return string.Equals(rayHit.transform.parent.name, troopTransform.parent.name, StringComparison.OrdinalIgnoreCase);
		}
		
		if(GameManager.GetInstance.levelData.hasBoss && !rayHit.transform.GetComponent(typeof(BossAI)))
		{
			return string.Equals(rayHit.transform.parent.name, troopTransform.parent.name, StringComparison.OrdinalIgnoreCase);
		}

		if(rayHit.transform.GetComponent(typeof(BossAI)))
		{
			return (string.Equals(rayHit.transform.parent.name, troopTransform.parent.name, StringComparison.OrdinalIgnoreCase))
				|| (string.Equals(rayHit.transform.GetComponent<TroopAI>().parentSpawn02, troopTransform.parent.name, StringComparison.OrdinalIgnoreCase));
		}

		return false;
	}

	/// <summary>
	/// When nothing is hit, all three flags are cleared. A hit sets the flag for its kind; only a
	/// ground-unit hit on the troop side also clears castingCastle.
	/// </summary>
	public void Arrange()
	{
		Debug.DrawLine(rangeStart.position, rangeEnd.position, Color.red);
		if(string.Equals(myTag, "PriraRio-Troops", StringComparison.OrdinalIgnoreCase))
		{
			enemyHit = GetRayCast("PriraRio-Enemies");
			if(enemyHit.collider != null)
			{
				if(enemyHit.collider.GetComponent(typeof(TroopAI)))
				{
					troopAI = enemyHit.collider.GetComponent<TroopAI>();
					// A flying enemy is attacked only by units that have attackTargetFly.
					if(troopAI.IsFlying())
					{
						if(attackTargetFly)
						{
							casting = true;
						}
						else
						{
							casting = false;	
						}
					}
					else
					{
						casting = true;
						castingCastle = false;
						
						if(IsCannon())
						{
							distanceToEnemy = troopAI.troopTransform.localPosition.x - troopTransform.localPosition.x;
						}
					}
				}
				else if(enemyHit.collider.GetComponent(typeof(MineAI)))
				{
					mineAi = enemyHit.collider.GetComponent<MineAI>();
					castingMine = true;
					if(IsCannon())
					{
						distanceToEnemy = mineAi.mineTransform.parent.localPosition.x  - troopTransform.localPosition.x;
					}
				}
				else if(enemyHit.collider.GetComponent(typeof(Castle)))
				{
					// The castle always comes from GameManager rather than from the hit, and it
					// counts only when its tag is the enemy castle tag.
					castle = GameManager.GetInstance.castleEnemy;
					if(string.Equals(castle.myTag, "PriraRio-CastleEnemy", StringComparison.OrdinalIgnoreCase))
					{
						castingCastle = true;
						
						if(IsCannon())
						{
							distanceToEnemy = castle.castleTransform.localPosition.x - troopTransform.localPosition.x;
						}
					}
				}
			}
			else
			{
				casting = false;
				castingCastle = false;
				castingMine = false;
			}
		}
		else if(string.Equals(myTag, "PriraRio-Enemies", StringComparison.OrdinalIgnoreCase))
		{
			troopHit = GetRayCast("PriraRio-Troops");
			if(troopHit.collider != null)
			{
				if(troopHit.collider.GetComponent(typeof(TroopAI)))
				{
					troopAI = troopHit.collider.GetComponent<TroopAI>();
					// An enemy that flies targets only towers; a ground enemy targets any unit it
					// hits.
					if(IsFlying())
					{
						if(troopAI.IsTower())
						{
							casting = true;
						}
					}
					else
					{
					    casting = true;
						if(IsCannon())
						{
							distanceToEnemy = troopTransform.localPosition.x - troopAI.troopTransform.localPosition.x;
						}
					}
				}
				else if(troopHit.collider.GetComponent(typeof(MineAI)))
				{
					mineAi = troopHit.collider.GetComponent<MineAI>();
					castingMine = true;
					
					if(IsCannon())
					{
						distanceToEnemy = troopTransform.localPosition.x - mineAi.mineTransform.parent.localPosition.x;
					}
				}
				else if(troopHit.collider.GetComponent(typeof(Castle)))
				{
					castle = GameManager.GetInstance.castleTroop;
					if(string.Equals(castle.myTag, "PriraRio-CastleTroop", StringComparison.OrdinalIgnoreCase))
					{
						castingCastle = true;
						
						if(IsCannon())
						{
							// Distances are measured so they are positive in front of the unit;
							// against the troop castle, one tile width is added.
							distanceToEnemy = troopTransform.localPosition.x - castle.castleTransform.localPosition.x + Constants.TILE_WIDTH;
						}
					}
				}
			}
			else
			{
				castingCastle = false;
				casting = false;
				castingMine = false;
			}
		}
	}

	public void UpdateIndicatorTroopWithHiddenObject(HiddenObstacle obs)
	{
		// hpTroop drops by the hidden obstacle's hp even when there is no indicator to update.
		hpTroop = hpTroop - obs.hp;
		if(indicatorCurrent == null) return;
		indicatorCurrent.hp = hpTroop;
	}

	/// <summary>
	/// Returns the first hit along the line that passes this unit's rules, or rayNull when none
	/// does. The layer mask is rebuilt from the layer name on every call.
	/// </summary>
	public RaycastHit2D GetRayCast(string layer)
	{
		rayHitObs = Physics2D.LinecastAll(rangeStart.position, rangeEnd.position, 1 << LayerMask.NameToLayer(layer));
		
		if(rayHitObs.Length > 0)
		{
			for (int iHit = 0; iHit < rayHitObs.Length; iHit++) 
			{

				// For cannons, ground units are handled here, and only those in the row further
				// than rangeInLimit count. For example, a troop at x 0 with rangeInLimit 2 skips a
				// target at x 1.5 and sets castingLimit, but returns one at x 2.5.
				if (IsCannon () && !rayHitObs [iHit].collider.GetComponent (typeof(Castle)) && !rayHitObs[iHit].collider.GetComponent(typeof(MineAI)))
				{
						
					if (IsParentRow (rayHitObs [iHit]) && rayHitObs [iHit].collider.GetComponent (typeof(TroopAI))) 
					{
						
						TroopAI troopAI = rayHitObs [iHit].collider.GetComponent<TroopAI> ();
						if (!troopAI.IsFlying ()) 
						{
							if (string.Equals (myTag, "PriraRio-Troops", StringComparison.OrdinalIgnoreCase)) 
							{
								if (troopTransform.localPosition.x + rangeInLimit < troopAI.troopTransform.localPosition.x) 
								{
									castingLimit = false;
									return rayHitObs [iHit];
								}
								else 
								{
									castingLimit = true;
								}
							}
							else 
							{
								if (troopTransform.localPosition.x - rangeInLimit > troopAI.troopTransform.localPosition.x) 
								{
									castingLimit = false;
									return rayHitObs [iHit];
								}
								else 
								{
									castingLimit = true;
								}
							}
						}
					}
				}
				else if(IsFlying())
				{
					if(IsParentRow(rayHitObs[iHit]) && rayHitObs[iHit].collider.GetComponent<TroopAI>().IsTower() )
					{
						return rayHitObs[iHit];
					}
					else if(rayHitObs[iHit].collider.GetComponent(typeof(Castle)))
					{
						return rayHitObs[iHit];
					}
				}
				else
				{
					// This branch also handles cannon hits on castles and mines, which clear
					// castingLimit.
					if(IsCannon())
					{
						castingLimit = false;
					}
					
					// Flying targets in the row are returned only when attackTargetFly is set, and
					// are passed over otherwise. Ground units in the row and castles are returned
					// as first seen. Mines are returned only when they belong to this unit's row.
					if(IsParentRow (rayHitObs[iHit]) && rayHitObs[iHit].collider.GetComponent<TroopAI>().IsFlying())
					{
						if(attackTargetFly)
						{
						    return rayHitObs[iHit];
						}
					}
					else if(IsParentRow(rayHitObs[iHit]) || rayHitObs[iHit].collider.GetComponent(typeof(Castle)))
					{
						return rayHitObs[iHit];
					}
					else if(rayHitObs[iHit].collider.GetComponent(typeof(MineAI)))
					{
						MineAI mineAI = rayHitObs[iHit].collider.GetComponent<MineAI>();
						if(IsParentMine(mineAI))
						{
							return rayHitObs[iHit];
						}
					}
				}
			}
		}
		else
		{
			// When there are no hits at all, a cannon clears every casting flag itself.
			if(IsCannon())
			{
				castingLimit = false;
				casting = false;
				castingCastle = false;
				castingMine = false;
			}
			return rayNull;
		}
		return rayNull;
	}

	/// <summary>
	/// Mines are matched by their parentName field against this unit's row name, ignoring case.
	/// </summary>
	public bool IsParentMine(MineAI mineAI)
	{
		return string.Equals(mineAI.parentName, troopTransform.parent.name, StringComparison.OrdinalIgnoreCase);
	}

	public bool IsFlying()
	{
		return troopAttribute == TroopAttribute.Fly;
	}

	public bool IsTower()
	{
		return type == TroopType.Tower;
	}

	public bool IsCannon()
	{
		return type == TroopType.SiegeUnitSiegeWorkshop;
	}

	public bool IsWall()
	{
		return type == TroopType.Wall;
	}

	/// <summary>
	/// Puts the unit in a preview state: plays the chosen clip, hides navigate and turns off the
	/// collider, so line casts no longer find it.
	/// </summary>
	public void IsTesting(TroopAnimationTesting animation)
	{
		isTesting = true;
		animationTesting = animation;
		switch(animationTesting)
		{
		case TroopAnimationTesting.Idle:
			animo.Play(IDLE);
			break;
		case TroopAnimationTesting.Walk:
			animo.Play(WALK);
			break;
		case TroopAnimationTesting.Fire:
			animo.Play(FIRE);
			break;
		case TroopAnimationTesting.Die:
			animo.Play(DIE);
			break;
		}
		if(navigate != null)
			navigate.SetActive(false);
		DeactiveBoxCollider();
	}

	public void SetColor(Color color)
	{
		troopSprite.color = color;
	}
}
