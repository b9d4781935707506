/*
 * Drives one spell button that the player drags onto the battlefield to cast Fire, Ice or an hp
 * buff. Start reads the saved stock for the spell type and finds the drop area from the map cells
 * between the castles. Pressing spawns a pooled preview and dragging moves it while checking that
 * area. Releasing inside pays from stock or coins, applies the spell, then blocks new casts until
 * the progress bar's cooldown callback clears isWaitMagic. Fire and Ice send 20 or 40 tweened
 * projectiles from pointEffect and damage enemies in a square around the drop point. The buff
 * changes troops in that square straight away and plays a ring of rising particles.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections;
using System.Linq;

public class MagicEffectHandler : BaseGameObject {
	/// <summary>
	/// Half the side of the square hit area, so a cast covers 3 world units on each axis around the
	/// drop point.
	/// </summary>
	float affect = 1.5f;

	Vector3 screenPoint;
	Vector3 offset;
	public Magic magic;
	public Magic magicSpawn{ get; set; }

	public Explosion effectExplosion;

	public float time;
	public float timeDrop = 1.2f;
	float min, max, minX, maxX;
	bool isInDropArea;

	/// <summary>
	/// Set after a cast and cleared by the progress bar's callback; while it is set, every mouse
	/// handler returns early.
	/// </summary>
	bool isWaitMagic;

	Transform magicTransform;

	public ProgressBarTimer progressBar;

	[HideInInspector]
	public Transform timerSprite;

	public tk2dTextMesh txtNumber;

	[SerializeField]
	public int number;

	[SerializeField]
	public int coinBuy = 1000;

	public GameObject coin;

	Camera cameraMain;

	int layerNameTroop, layerNameEnemy;

	/// <summary>
	/// Number of projectiles for Fire and for the buff ring; Ice uses twice as many.
	/// </summary>
	int length = 20;

	/// <summary>
	/// Keeps the drop position after the preview is despawned, because Fire and Ice apply damage
	/// later, when projectiles land.
	/// </summary>
	GameObject go;
	Color colorIce;

	/// <summary>
	/// Spell index sent with Utils.SendUseMagic: 0 Fire, 1 Ice, 2 buff.
	/// </summary>
	int id;

	// True while number holds level 4's tutorial stock, which is not saved as the player's own.
	bool isTutorialStock;

	Vector3 begin;
	Vector3 end;
	Vector3[] paths;

	void Start(){
		go = new GameObject ("magic_spawn");
		colorIce = new Color (52f / 255, 132f / 255, 242f / 255);
		CheckMagicInPref ();

		cameraMain = Camera.main;

		// Drop-area bounds come from the map cells between the castles and are compared to the
		// preview's rounded local position.
		min = MapUtils.GetMapItemBetweenCastleMatrix ().Min (d => d.y);
		max = MapUtils.GetMapItemBetweenCastleMatrix ().Max (d => d.y);
		minX = MapUtils.GetMapItemBetweenCastleMatrix ().Min (d => d.x);
		maxX = MapUtils.GetMapItemBetweenCastleMatrix ().Max (d => d.x);

		layerNameTroop = LayerMask.NameToLayer ("PriraRio-Troops");
		layerNameEnemy = LayerMask.NameToLayer ("PriraRio-Enemies");

		// The timer sprite's y scale is flipped once here.
		timerSprite = transform.FindChild ("_Timer").transform;
		timerSprite.localScale = new Vector3 (timerSprite.localScale.x, -timerSprite.localScale.y, 0f);

		progressBar.IsLoadTimer = true;

		// Online play hides the button entirely.
		if (ClientConnection.GetInstance.IsPlayOnline) {
			gameObject.SetActive (false);
		}
	}

	void CheckMagicInPref(){
		if (magic.magicType == MagicType.Fire) {
			number = GameSharePref.GetCurrentFires ();
			id = 0;
		} else if (magic.magicType == MagicType.Ice) {
			number = GameSharePref.GetCurrentIce ();
			id = 1;
		} else if (magic.magicType == MagicType.BuffHp) {
			number = GameSharePref.GetCurrentSacred ();
			id = 2;
		}

		// Level 1 forces the stock to zero, so any cast there costs coins; the level 4 tutorial
		// lends two Fire casts, which are never saved.
		if (GameManager.GetInstance.currentLevel == 1) {
			number = 0;
		} else if(GameManager.GetInstance.currentLevel == TutorialGameManager.TUTORIAL_04 && !TutorialGameManager.GetPassTutorial(TutorialGameManager.TUTORIAL_04) && magic.magicType == MagicType.Fire) {
			number = 2;
			isTutorialStock = true;
		}

		// With no stock, the label shows the coin price and the coin icon appears in place of a
		// count.
		if (number == 0) {
			coin.SetActive (true);
			txtNumber.text = coinBuy.ToString ();
		} else {
			coin.SetActive (false);
			txtNumber.text = number.ToString ();
		}
	}

	void CheckMagicWhenUse(){
		if (number == 0) {
			coin.SetActive (true);
			txtNumber.text = coinBuy.ToString();
		} else {
			txtNumber.text = number.ToString ();
			coin.SetActive (false);
		}
		// Tutorial stock only updates the label, so the player's saved count is left unchanged.
		if (isTutorialStock) {
			return;
		}
		if (magic.magicType == MagicType.Fire) {
			GameSharePref.SaveCurrentFire (number);
		} else if (magic.magicType == MagicType.Ice) {
			GameSharePref.SaveCurrentIce (number);
		} else if (magic.magicType == MagicType.BuffHp) {
			GameSharePref.SaveCurrentSacred (number);
		}
	}

	void OnMouseDown(){
		if (isWaitMagic) {
			return;
		}
		// The preview is a pooled copy of the spell prefab under parentAnchor; offset keeps the
		// grab point under the cursor while dragging.
		Transform trans = PoolUtils.Spawn("ObsAndMines", magic.transform, transform.position, transform.rotation, GameManager.GetInstance.parentAnchor.transform);
		magicTransform = trans;
		magicSpawn = trans.GetComponent<Magic> ();
		offset = magicTransform.position - cameraMain.ScreenToWorldPoint(Input.mousePosition);
		TroopIconHandler.isDragIcon = true;
	}

	void OnMouseDrag(){
		if (magicSpawn == null || isWaitMagic) {
			return;
		}

		curPosition = cameraMain.ScreenToWorldPoint(Input.mousePosition)  + offset;
		magicTransform.position = curPosition;

		// The preview counts as inside the drop area when its rounded local y lies between min and
		// max and its x is at least minX.
		if (Mathf.RoundToInt (magicTransform.localPosition.y) < min || Mathf.RoundToInt (magicTransform.localPosition.y) > max || Mathf.RoundToInt (magicTransform.localPosition.x) < minX) {
			isInDropArea = false;
		} else {
			isInDropArea = true;
		}

	}

	Vector3 mousePos;
	Vector3 curPosition;
	Vector3 pointBegin;
	Vector3 pointEnd;
	public Transform effect;
	void OnMouseUp(){
		if (magicSpawn == null || isWaitMagic) {
			return;
		}
		if (isInDropArea == true) {
			// With no stock, a cast takes coinBuy coins; too few coins despawns the preview and
			// shows a notice, with no cooldown.
			if (number <= 0) {
				int coinExits = GameSharePref.GetCurrentCoins ();
				if (coinExits < coinBuy) {
					DestroySpawn ();
					NoticeGame.GetInstance.ShowText (Language.MAIN_NOT_ENOUGHT_COIN);
					TroopIconHandler.isDragIcon = false;
					return;
				} else {
					GameManager.GetInstance.UpdateCoins (-coinBuy);
					GameManager.GetInstance.coinUseInGame += coinBuy;
				} 
			}

			Utils.SendUseMagic (id);

			Collider2D[] collides = null;

			go.transform.position = magicTransform.position;
			go.transform.parent = GameManager.GetInstance.matrix;

			// The buff applies to every TroopAI on the troop layer at once; the particles that
			// follow are visual only.
			if (magic.magicType == MagicType.BuffHp) {
				pointBegin.x = go.transform.position.x + affect;
				pointBegin.y = go.transform.position.y + affect;
				pointEnd.x = go.transform.position.x - affect;
				pointEnd.y = go.transform.position.y - affect;
				collides = Physics2D.OverlapAreaAll (pointBegin, pointEnd, 1 << layerNameTroop);
				if (collides != null && collides.Length > 0) {
					foreach (Collider2D coll in collides) {
						if (coll.GetComponent (typeof(TroopAI))) {
							TroopAI ai = coll.GetComponent<TroopAI> ();
							ai.UpdateIndicatorTroopWithMagic (magic);
							ai.UpdateHpBar ();
							ai.CheckDie ();
						}
					}
				}
				collides = null;
				LoadEffectBuffHP ();
			} else {
				// This lambda runs on projectile impacts (first and tenth), reading the area from
				// go because the preview is gone by then.
				LoadEffectFireRain (() => {
					pointBegin.x = go.transform.position.x + affect;
					pointBegin.y = go.transform.position.y + affect;
					pointEnd.x = go.transform.position.x - affect;
					pointEnd.y = go.transform.position.y - affect;
					collides = Physics2D.OverlapAreaAll (pointBegin, pointEnd, 1 << layerNameEnemy);
					if (collides != null && collides.Length > 0) {
						foreach (Collider2D coll in collides) {
							if (coll.GetComponent (typeof(TroopAI))) {
								TroopAI ai = coll.GetComponent<TroopAI> ();
								ai.UpdateIndicatorTroopWithMagic (magic);
								// The hp bar and death check run only for spells with positive
								// hpAffect; walls are never tinted.
								if (magic.hpAffect > 0) {//Hut mau
									ai.UpdateHpBar ();
									ai.CheckDie ();
								}	
								if (!ai.IsWall ()) {
									if (magic.magicType == MagicType.Fire) {//Fire - Red
										ai.SetColor (Color.red);
									} else {//Ice - Blue
										ai.SetColor (colorIce); 
									}
								}
							}
						}
					}
					collides = null;
				});
			}

			// Both effect loaders have already read the preview's position by this point, so
			// despawning it here is safe for them.
			DestroySpawn ();
			isWaitMagic = true;
			progressBar.ActiveRect ();

			// Cooldown lasts `time` seconds; its callback re-enables casting and hides the bar.
			progressBar.Run (time, (ProgressBarCallback callback) => {
				isWaitMagic = false;
				progressBar.DeactiveRect ();
				callback.Stop ();
			});

			// Only stock is decremented; a coin-paid cast leaves number at zero.
			if (number > 0) {
				number--;
				CheckMagicWhenUse ();
			}
		} else {
			PoolUtils.DeSpawn ("ObsAndMines", magicSpawn.transform, GameManager.GetInstance.obsMinesPool);
			magicSpawn = null;
		}

		TroopIconHandler.isDragIcon = false;
	}

	private void DestroySpawn(){
		PoolUtils.DeSpawn ("ObsAndMines", magicSpawn.transform, GameManager.GetInstance.obsMinesPool);
		isInDropArea = false;
		magicSpawn = null;
	}

	private void LoadEffectFireRain(System.Action action){
		int count = 0;
		int countPoll = 0;
		// Ice fires 40 projectiles at 0.1 s intervals; Fire fires 20 at 0.15 s.
		for (int i = 0; i < (magic.magicType == MagicType.Ice ? length * 2 : length); i++) {
			Transform trans = PoolUtils.Spawn ("Explosions", effect, GameManager.GetInstance.pointEffect.position, Quaternion.identity, GameManager.GetInstance.pointEffect);
			paths = new Vector3[2];

			float rand = UnityEngine.Random.Range (-2f, 2f);

			begin.x = GameManager.GetInstance.pointEffect.localPosition.x;
			begin.y = GameManager.GetInstance.pointEffect.localPosition.y;

			// Ice's negative range only swaps the bounds of Random.Range. Scaled by rand in [-2,
			// 2], landing spread reaches about ±200 local units for Fire and ±300 for Ice.
			float range = magic.magicType == MagicType.Ice ? -150 : 100;
			end.x = magicSpawn.transform.localPosition.x + rand * UnityEngine.Random.Range (-range, range);
			end.y = magicSpawn.transform.localPosition.y + rand * UnityEngine.Random.Range (-range, range);

			paths [0] = begin;
			paths [1] = end;
			HOTween.To (trans, timeDrop, new TweenParms ().Delay (magic.magicType == MagicType.Ice?i * 0.1f: i * 0.15f).Prop ("localPosition", new PlugVector3Path (paths, true, PathType.Curved).Is2D (false).OrientToPath (), false).Ease (EaseType.Linear).OnComplete (callback => {
				count++;
				countPoll++;

				// ActionComplete fires at the 20th impact, which for Ice is halfway through its
				// 40.
				if (countPoll == length) {
					TutorialGameManager.ActionComplete ();
				}

				GameManager.GetInstance.shake.PlayShake ();
				// The area effect is applied twice, at the first and the tenth impact, so hit
				// units are affected twice per cast.
				if (count == 1 || count == 10) {
					action ();
				}
				HOTween.Kill (trans);
				PoolUtils.DeSpawn ("Explosions", trans, GameManager.GetInstance.explosionPool);
				PoolUtils.Spawn ("Explosions", effectExplosion.transform, trans.position, Quaternion.identity, GameManager.GetInstance.parentAnchor.transform);
				if (magic.explosion != null) {
					PoolUtils.Spawn ("Explosions", magic.explosion, trans.position, Quaternion.identity, GameManager.GetInstance.parentAnchor.transform);
				}
				if (magic.magicType == MagicType.Ice) {
					SoundTrackManager.GetInstance.PlaySound (SoundTrackManager.GetInstance.magicIce, trans);
				} else {
					SoundTrackManager.GetInstance.PlaySound (SoundTrackManager.GetInstance.magicFire, trans);
				}
			}));
		}
	}

	private void LoadEffectBuffHP(){
		Vector3 pos = magicSpawn.transform.position;
		float posX = magicSpawn.transform.localPosition.x;
		float posY = magicSpawn.transform.localPosition.y;
		// Starts 20 particles 0.05 s apart, one per angle step around the drop point.
		for (int i = 0; i < length; i++) {
			StartCoroutine (SpawnBuffHp (i * 0.05f, i, posX, posY, pos));
		}
	}

	IEnumerator SpawnBuffHp(float time, int i, float centerX, float centerY, Vector3 pos){
		yield return new WaitForSeconds (time);
		Transform trans = PoolUtils.Spawn ("Explosions", effect, pos, Quaternion.identity, GameManager.GetInstance.matrix);
		paths = new Vector3[2];

		float rand = UnityEngine.Random.Range (-2f, 2f);
		float range = 100;
		// Particle i sits on a circle of radius 100 at angle 2πi/20, e.g. i = 5 lands at (centerX,
		// centerY + 100).
		end.x = centerX + range * Mathf.Cos ((2 * Mathf.PI * i)/length);
		end.y = centerY + range * Mathf.Sin ((2 * Mathf.PI * i)/length);
		trans.localPosition = end;

		// Each particle rises to local y 1200 over 5 seconds and then returns to the explosion
		// pool.
		LeanTween.moveLocalY (trans.gameObject, 1200, 5).setOnComplete (() => {
			PoolUtils.DeSpawn ("Explosions", trans, GameManager.GetInstance.explosionPool);
		});
	}
}
