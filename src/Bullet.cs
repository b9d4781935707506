/*
 * Decides what a pooled bullet does when its trigger touches something. It picks hostile targets
 * by comparing the collider's tag with bulletType, then narrows them by row, flying and tower
 * rules. Damage comes from troopAI, the shooter, which is passed to each target's UpdateHP.
 * Single-target bullets hit one unit, while MultiTarget bullets call BulletAffectExplosion to
 * damage everything in a box around the impact. RecycleBullet spawns the optional effect and
 * returns the bullet to the pool.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// All bullet
/// </summary>
public class Bullet : MonoBehaviour
{
	public float speed = 0;
	public Explosion effect;
	[HideInInspector]
	public tk2dSprite bulletSprite;
	private string parentName;
	private string parentParentName;
	private int layerEnemy;
	private int layerTroop;
	private Transform effectTransform;
	private Transform trans;
	private Vector3 posBegin;
	private Vector3 posEnd;
	private Collider2D[] collides;
	private float range = 0;
	[HideInInspector]
	public float distanceCatapult;
	private Vector3 pos;

	/// <summary>
	/// The unit that fired this bullet. Every rule check and damage call reads it, so it must be
	/// set before any collision.
	/// </summary>
	public TroopAI troopAI
	{
		get;
		set;
	}

	/// <summary>
	/// Type of bullet is pro or against
	/// </summary>
	public BulletType bulletType
	{
		get;
		set;
	}

	void Awake()
	{
		trans = transform;
		bulletSprite = GetComponent<tk2dSprite>();
		if(effect != null)
		{
			effectTransform = effect.transform;
		}
		// Layer indices are looked up once here and later shifted into masks for the area search.
		layerEnemy = LayerMask.NameToLayer ("PriraRio-Enemies");
		layerTroop = LayerMask.NameToLayer ("PriraRio-Troops");
	}

	/// <summary>
	/// Determines whether this instance is parent row the specified col.
	/// </summary>
	bool IsParentRow(Collider2D col)
	{
		// A target is in the bullet's row when its parent's name equals the name of the bullet's
		// grandparent. On boss levels, a collider carrying BossAI also counts when its
		// TroopAI.parentSpawn02 equals that name.
		if (!GameManager.GetInstance.levelData.hasBoss) {
			return string.Equals (col.transform.parent.name, transform.parent.parent.name);
		} else {
			if (GameManager.GetInstance.levelData.hasBoss && !col.transform.GetComponent (typeof(BossAI))) {
				return string.Equals (col.transform.parent.name, transform.parent.parent.name);
			} else if (GameManager.GetInstance.levelData.hasBoss && col.GetComponent (typeof(BossAI))) {
				return(string.Equals (col.transform.parent.name, transform.parent.parent.name) ||
					string.Equals (col.GetComponent<TroopAI> ().parentSpawn02, transform.parent.parent.name));
			}
		}
		return false;
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// </summary>
	void OnTriggerEnter2D (Collider2D col)
	{
		// A bullet already taken back by a hit in this physics step hits nothing more.
		if(!gameObject.activeSelf) return;
		// Troop attack enemy
		if((string.Equals(col.tag, "PriraRio-Troops") && bulletType == BulletType.BulletEnemy)
			|| (string.Equals(col.tag, "PriraRio-Enemies") && bulletType == BulletType.BulletAlly))
		{

			// Ally bullets only reach enemy-tagged colliders here and enemy bullets only
			// troop-tagged ones. A flying shooter's bullet whose target is in its row damages only
			// towers, and otherwise passes on without being recycled.
			if (troopAI.IsFlying () && IsParentRow (col)) {
				TroopAI person = col.GetComponent<TroopAI> ();
				if (person.IsTower ()) {
					HitToTroop (person);
				}

				return;
			}

			// Tower shots ignore rows; they skip flying targets unless the shooter has
			// attackTargetFly.
			if (troopAI.IsTower ()) {
				TroopAI person = col.GetComponent<TroopAI> ();
				if(troopAI.attackTargetFly || (!troopAI.attackTargetFly && !person.IsFlying()))
				HitToTroop (person);
			} else if (IsParentRow (col) || troopAI.isBoss) { //The bullet parent and boss will hit the enemies in the row
				
				TroopAI person = col.GetComponent<TroopAI> ();
				// && binds tighter than ||, so a flyer is hit only with attackTargetFly and a
				// ground unit always is.
				if(person.IsFlying() && troopAI.attackTargetFly || !person.IsFlying())
				HitToTroop (person);
			}
		}
		// Hit castle
		else if((string.Equals(col.tag, "PriraRio-CastleTroop") && bulletType == BulletType.BulletEnemy)
			|| (string.Equals(col.tag, "PriraRio-CastleEnemy") && bulletType == BulletType.BulletAlly))
		{
			// The castle object comes from GameManager by tag, not from the collider.
			Castle castle = null;
			if(string.Equals(col.tag, "PriraRio-CastleTroop"))
			{
				castle = GameManager.GetInstance.castleTroop;
			}
			else
			{
				castle = GameManager.GetInstance.castleEnemy;				
			}
			// Area bullets reach the castle through the explosion search, which also damages units
			// near it.
			if(troopAI.bulletTargetType == BulletTargetType.MultiTarget)
			{
				BulletAffectExplosion();
			}
			else
			{
				castle.UpdateHP(troopAI);
			}
			RecycleBullet();
			castle = null;
		}
		else if(string.Equals(col.tag, "PriraRio-Mines") && col.gameObject.layer == Layers.NUMBER_LAYER_TROOPS
		        && bulletType == BulletType.BulletEnemy)
		{
			// The layer test keeps troop-side mines for enemy bullets. The mine must share the
			// bullet's row unless a tower fired, and bullets from flying shooters pass over mines
			// without being recycled.
			if (string.Equals (col.GetComponent<MineAI> ().parentName, transform.parent.transform.parent.name) || troopAI.IsTower()) {
					if (!troopAI.IsFlying ()) {
						MineAI mine = col.GetComponent<MineAI> ();
						if (troopAI.bulletTargetType == BulletTargetType.MultiTarget) {
							BulletAffectExplosion ();
						} else {
							mine.UpdateHP (troopAI);
						}
						RecycleBullet ();
					}
			}
		}
		else if(string.Equals(col.tag, "PriraRio-Mines") && col.gameObject.layer == Layers.NUMBER_LAYER_ENEMIES
		        && bulletType == BulletType.BulletAlly)
		{
			// Mirrors the branch above for enemy-side mines and ally bullets.
			if (string.Equals (col.GetComponent<MineAI> ().parentName, transform.parent.transform.parent.name) || troopAI.IsTower()) {
					if (!troopAI.IsFlying ()) {
						MineAI mine = col.GetComponent<MineAI> ();
						if (troopAI.bulletTargetType == BulletTargetType.MultiTarget) {
							BulletAffectExplosion ();
						} else {
							mine.UpdateHP (troopAI);
						}
						RecycleBullet ();
					}
			}
		}
	}

	/// <summary>
	/// Bullets the affect explosion.
	/// </summary>
	public void BulletAffectExplosion()
	{
		range = troopAI.rangeAffect;
		if(troopAI.IsCannon()) //Ban ra vi tri cua quan doch
		{
			// A cannon's explosion is first moved under the shooter's parent, at the shooter's
			// local x plus distanceCatapult and a fixed local y of 20.
			posBegin.x = troopAI.troopTransform.localPosition.x + distanceCatapult;
			posBegin.y = 20f;
			transform.parent = troopAI.troopTransform.parent;
			transform.localPosition = posBegin;
		}
		if(string.Equals(troopAI.myTag, "PriraRio-Troops"))
		{
			// The box reaches range to the right and up but only range/2 to the left and down.
			// Example: range 2 at (5,0) gives corners (7,2) and (3.8,-1) on this branch, since 0.2
			// is added on the left.
			posBegin.x = transform.position.x + range;
			posBegin.y = transform.position.y + range;
			posEnd.x = transform.position.x - (range / 2) - 0.2f;
			posEnd.y = transform.position.y - (range / 2);
			collides = Physics2D.OverlapAreaAll(posBegin, posEnd, 1 << layerEnemy);
		}
		else
		{
			posBegin.x = transform.position.x + range;
			posBegin.y = transform.position.y + range;
			posEnd.x = transform.position.x - (range / 2);
			posEnd.y = transform.position.y - (range / 2);
			collides = Physics2D.OverlapAreaAll(posBegin, posEnd, 1 << layerTroop);
		}

		// Neu troop la Boss thi mien dich cac quan linh
		if(troopAI.isBoss) // This troop is boss
		{
			// For a boss shooter, only colliders in its own row, in its parentSpawn02 row, or
			// carrying a Castle are kept.
			collides = collides.ToList().Where(d => d.transform.parent.name == troopAI.troopTransform.parent.name
				|| d.transform.parent.name == troopAI.parentSpawn02 || d.GetComponent(typeof(Castle))).ToArray();
		}

		if(collides.Length > 0)
		{
			for (int i = 0; i < collides.Length; i++)
			{
				Collider2D collid = collides[i];
				if(collid.GetComponent(typeof(TroopAI)) || collid.GetComponent(typeof(TowerAI)))
				{
					TroopAI person = collid.GetComponent<TroopAI>();
					// Flying units are spared unless the shooter has attackTargetFly. Castles and
					// mines are damaged whatever that flag says.
					if(!person.IsFlying() || (person.IsFlying() && troopAI.attackTargetFly)){
						person.UpdateHP(troopAI);
					}
				}
				else if(collid.GetComponent(typeof(Castle)))
				{
					collid.GetComponent<Castle>().UpdateHP(troopAI);
				}
				else if(collid.GetComponent(typeof(MineAI)))
				{
					collid.GetComponent<MineAI>().UpdateHP(troopAI);
				}
			}
		}
	}

	/// <summary>
	/// Hits to troop.
	/// </summary>
	public void HitToTroop(TroopAI person)
	{
		// A dead target absorbs the bullet without taking damage. A MultiTarget cannon bullet
		// deals no damage through this method and is only recycled.
		if(person.IsDie())
		{
			RecycleBullet();
			return;
		}
		else if(troopAI.bulletTargetType == BulletTargetType.Target)
		{
			person.UpdateHP(troopAI);
		} else if(this.troopAI.bulletTargetType == BulletTargetType.MultiTarget && !troopAI.IsCannon())
		{
			BulletAffectExplosion();
		}

		RecycleBullet();
	}

	public void RecycleBullet()
	{
		if(effect != null)
		{
			// The effect appears 0.3 right of a troop-side shooter's bullet, or 0.15 left of any
			// other, under GameManager's matrix.
			pos.x = trans.position.x + (string.Equals(this.troopAI.myTag, "PriraRio-Troops") ? 0.3f : -0.15f);
			pos.y = trans.position.y;
			PoolUtils.Spawn("Explosions", effectTransform, pos, Quaternion.identity, GameManager.GetInstance.matrix);
		}
		// The activeSelf check keeps a bullet that was already returned from being despawned a
		// second time.
		if(this.gameObject.activeSelf) {
			PoolUtils.DeSpawn("Bullets", trans, GameManager.GetInstance.bulletPool);
		}
	}
}
