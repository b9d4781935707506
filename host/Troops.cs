using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The troop, enemy and troop-icon prefabs that ConfigGame, BattleConfig and the book list. They are
/// built under an inactive holder of the scene or prefab that lists them, so they stay out of the
/// game's searches, and clones of them are active as clones of a prefab are.
/// </summary>
public static class Troops
{
	/// <summary>
	/// One troop of GameSharePref.troopName: its prefab name is its prefix.
	/// </summary>
	public class Kind
	{
		public string prefix;
		public string troopName;
		public TroopType type;
		public int age;
		public int group;
		public int levelUnlock;
		public int gold;
		public int food;

		public Kind(string prefix, string troopName, TroopType type, int age, int group, int levelUnlock, int gold, int food)
		{
			this.prefix = prefix;
			this.troopName = troopName;
			this.type = type;
			this.age = age;
			this.group = group;
			this.levelUnlock = levelUnlock;
			this.gold = gold;
			this.food = food;
		}

		public bool IsDefence { get { return type == TroopType.Wall || type == TroopType.Tower; } }
	}

	/// <summary>
	/// The 26 troops: age 0..3, upgrade group, level that unlocks the icon, gold and food cost.
	/// </summary>
	public static readonly Kind[] KINDS = {
		new Kind("club_man", "Club Man", TroopType.Sword, 0, 1, 1, 15, 10),
		new Kind("axe_man", "Axe Man", TroopType.Axe, 1, 1, 1, 25, 15),
		new Kind("short_sword_man", "Short Sword Man", TroopType.Sword, 2, 1, 8, 35, 20),
		new Kind("long_sword_man", "Long Sword Man", TroopType.Sword, 3, 1, 10, 45, 25),
		new Kind("bow_man", "Bow Man", TroopType.Arrow, 0, 2, 1, 20, 10),
		new Kind("imp_bow_man", "Improved Bow Man", TroopType.Arrow, 1, 2, 3, 30, 15),
		new Kind("comp_bow_man", "Composite Bow Man", TroopType.Arrow, 2, 2, 9, 40, 20),
		new Kind("horse_archer", "Horse Archer", TroopType.Arrow, 3, 2, 11, 50, 25),
		new Kind("scout", "Scout", TroopType.Spear, 1, 3, 4, 30, 20),
		new Kind("calvary", "Calvary", TroopType.Spear, 2, 3, 12, 40, 25),
		new Kind("heavy_calvary", "Heavy Calvary", TroopType.Spear, 3, 3, 14, 55, 30),
		new Kind("a_chariot", "Chariot", TroopType.Sword, 2, 4, 13, 45, 25),
		new Kind("scythe_chariot", "Scythe Chariot", TroopType.Sword, 3, 4, 15, 55, 30),
		new Kind("chariot_archer", "Chariot Archer", TroopType.Arrow, 2, 5, 16, 50, 25),
		new Kind("elephan_archer", "Elephant Archer", TroopType.Arrow, 3, 5, 18, 60, 35),
		new Kind("hoplite", "Hoplite", TroopType.Spear, 2, 6, 17, 45, 25),
		new Kind("phalanx", "Phalanx", TroopType.Spear, 3, 6, 19, 55, 30),
		new Kind("stone_thrower", "Stone Thrower", TroopType.SiegeUnitSiegeWorkshop, 1, 7, 6, 40, 20),
		new Kind("catapult", "Catapult", TroopType.SiegeUnitSiegeWorkshop, 2, 7, 20, 50, 25),
		new Kind("ballista", "Ballista", TroopType.SiegeUnitSiegeWorkshop, 3, 7, 21, 60, 30),
		new Kind("small_wall", "Small Wall", TroopType.Wall, 0, 8, 2, 30, 0),
		new Kind("medium_wall", "Medium Wall", TroopType.Wall, 1, 8, 22, 45, 0),
		new Kind("fortification", "Fortification", TroopType.Wall, 2, 8, 23, 60, 0),
		new Kind("watch_tower", "Watch Tower", TroopType.Tower, 0, 9, 5, 40, 0),
		new Kind("sentry_tower", "Sentry Tower", TroopType.Tower, 1, 9, 24, 55, 0),
		new Kind("guard_tower", "Guard Tower", TroopType.Tower, 2, 9, 25, 70, 0),
	};

	/// <summary>
	/// The campaign enemies: prefab name (appearEnemies) and nickName (the level files' enemy name).
	/// </summary>
	public static readonly string[,] ENEMIES = {
		{ "enemy_clubman", "e_01", "club_man" },
		{ "enemy_bowman", "e_02", "bow_man" },
		{ "enemy_axeman", "e_03", "axe_man" },
		{ "enemy_scout", "e_04", "scout" },
	};

	public const string TAG_TROOPS = "PriraRio-Troops";
	public const string TAG_ENEMIES = "PriraRio-Enemies";

	/// <summary>
	/// An inactive object that holds prefabs.
	/// </summary>
	public static GameObject Holder(GameObject parent)
	{
		GameObject holder = Make.Obj("_Prefabs", parent);
		holder.SetActive(false);
		return holder;
	}

	public static Kind KindOf(string prefix)
	{
		foreach (Kind kind in KINDS) {
			if (kind.prefix == prefix)
				return kind;
		}
		return null;
	}

	/// <summary>
	/// A player's troop named by its prefix.
	/// </summary>
	public static TroopAI Troop(Kind kind, GameObject holder)
	{
		return Unit(kind.prefix, kind.prefix, kind, TAG_TROOPS, holder);
	}

	/// <summary>
	/// The opponent's copy of a troop in an arena fight (prefix + "_enm").
	/// </summary>
	public static TroopAI NetworkTroop(Kind kind, GameObject holder)
	{
		return Unit(kind.prefix + "_enm", kind.prefix, kind, TAG_ENEMIES, holder);
	}

	/// <summary>
	/// The campaign enemies of ENEMIES.
	/// </summary>
	public static List<TroopAI> Enemies(GameObject holder)
	{
		List<TroopAI> list = new List<TroopAI>();
		for (int i = 0; i < ENEMIES.GetLength(0); i++) {
			TroopAI enemy = Unit(ENEMIES[i, 0], ENEMIES[i, 0], KindOf(ENEMIES[i, 2]), TAG_ENEMIES, holder);
			enemy.nickName = ENEMIES[i, 1];
			list.Add(enemy);
		}
		return list;
	}

	/// <summary>
	/// The object of a unit on the tag's layer, with the parts that every unit has: sprite, animator,
	/// collider, body and trace follower.
	/// </summary>
	public static GameObject Body(string name, GameObject holder, string tag)
	{
		GameObject go = Make.Obj(name, holder, tag);
		go.layer = LayerMask.NameToLayer(tag);
		// in the world's scale (a lane scales 0.01), so a unit is BASE_SCALE in its lane
		go.transform.localScale = new Vector3(BaseGameObject.BASE_SCALE / 100f, BaseGameObject.BASE_SCALE / 100f, 1);
		go.AddComponent<tk2dSprite>();
		go.AddComponent<tk2dSpriteAnimator>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<TroopProcessAI>();
		return go;
	}

	/// <summary>
	/// A unit with the parts Troop reads: sprite, animator, collider, body, range line, shot point
	/// and bullet; stats from troop_power's numbers for its kind.
	/// </summary>
	static TroopAI Unit(string name, string prefix, Kind kind, string tag, GameObject holder)
	{
		bool enemy = tag == TAG_ENEMIES;
		GameObject go = Body(name, holder, tag);
		TroopAI ai = kind.IsDefence ? go.AddComponent<TowerAI>() : go.AddComponent<TroopAI>();

		TroopPower.Power power = Power(kind.prefix);
		ai.nickName = name;
		ai.troopName = kind.troopName;
		ai.prefix = prefix;
		ai.hp = power.hp;
		ai.attack = power.attack;
		ai.armor = power.armor;
		ai.range = power.range;
		ai.speed = power.speed;
		ai.timeAttack = power.attack_time;
		ai.timeDelay = power.cooldown;
		ai.type = kind.type;
		// TroopManager counts a troop's stock under its group, kept when the age changes
		ai.troopAgeType = (TroopAgeType)kind.group;
		ai.timeUpgrade = 5;
		ai.rangeAffect = 1;
		ai.cost = new Cost(kind.food, kind.gold);
		ai.troopUpgrades = new List<TroopUpgrade>();
		for (int level = 1; level <= 3; level++) {
			TroopUpgrade upgrade = new TroopUpgrade();
			upgrade.attack = 2;
			upgrade.armor = 1;
			upgrade.hp = 10;
			upgrade.speed = 5;
			upgrade.timeAttack = 5;
			upgrade.timeDelay = 10;
			upgrade.cost = new Cost(0, level == 3 ? 40 : 10 * level);
			ai.troopUpgrades.Add(upgrade);
		}
		ai.bulletType = enemy ? BulletType.BulletEnemy : BulletType.BulletAlly;
		ai.soundType = enemy ? SoundTroopType.EnemySound : SoundTroopType.TroopSound;

		ai.rangeStart = Make.Obj("rangeStart", go).transform;
		ai.rangeEnd = Make.Obj("rangeEnd", go).transform;
		ai.shot = Make.Obj("shot", go).transform;
		// in front of the unit; an arena opponent's copy faces as the player's troops do, as
		// Spawner.SCSpawnEnemy mirrors it
		ai.shot.localPosition = new Vector3(enemy && name == prefix ? -0.6f : 0.6f, 0, 0);
		ai.progressHp = Make.HpBar("progressHp", go);
		ai.progressBarUpgrade = Make.ProgressBar("progressBarUpgrade", go);

		GameObject bullet = Make.Obj(name + "_bullet", holder, "PriraRio-Bullets");
		bullet.transform.localScale = new Vector3(0.4f, 0.4f, 1);
		bullet.AddComponent<tk2dSprite>();
		BoxCollider2D box = bullet.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		bullet.AddComponent<Rigidbody2D>();
		// the shot that the unit's fire code takes: a tower's flies a tile in 0.1 s, so it crosses
		// the tower's range before it is taken back (0.9 s); a siege unit's lobs and explodes
		if (ai.IsTower()) {
			ai.bullet = bullet.AddComponent<BulletTower>();
			ai.bullet.speed = 10;
		} else if (ai.IsCannon()) {
			BulletCatapult catapult = bullet.AddComponent<BulletCatapult>();
			catapult.explo = Make.Add<Explosion>(name + "_explosion", holder).transform;
			ai.bullet = catapult;
		} else {
			ai.bullet = bullet.AddComponent<SwordBullet>();
		}
		return ai;
	}

	static TroopPower troopPower;

	/// <summary>
	/// The troop's numbers in troop_power.txt, so a prefab and the data agree.
	/// </summary>
	static TroopPower.Power Power(string prefix)
	{
		if (troopPower == null)
			troopPower = LevelLoader.ParserDataFromTxtFile<TroopPower>("troop_power");
		foreach (TroopPower.Power power in troopPower.troop_power) {
			if (power.name == prefix)
				return power;
		}
		return troopPower.troop_power[0];
	}

	/// <summary>
	/// The battle-bar icon of a troop (pool "Icons"), named like the troop, with the children that
	/// TroopIconHandler finds by name.
	/// </summary>
	public static TroopIconHandler Icon(Kind kind, TroopAI troop, GameObject holder)
	{
		GameObject go = Make.Obj(kind.prefix, holder, "PriraRio-IconTroop");
		go.AddComponent<tk2dSprite>();
		go.AddComponent<BoxCollider>();
		GameObject panel = Make.Obj("_panel", go);
		Make.Add<tk2dSprite>("_coin", panel);
		Make.Add<tk2dTextMesh>("_TxtNumber", panel);
		GameObject timer = Make.Obj("_Timer", go);
		timer.AddComponent<tk2dClippedSprite>();
		timer.AddComponent<Renderer>();

		TroopIconHandler icon = go.AddComponent<TroopIconHandler>();
		icon.progressBar = Make.ProgressBar("progressBar", go);
		icon.troopAI = troop;
		icon.levelUnlock = kind.levelUnlock;
		icon.ageIconTroop = kind.age;
		icon.group = kind.group;
		return icon;
	}
}
