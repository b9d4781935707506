using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules of units in battle, in a campaign level opened from the map: whom they target, the
// damage they take, their bullets and the traces they walk. The level's own enemies walk lane 0;
// the units of these cases stand in lanes 2 to 4, spawned by the level's spawner.
public class UnitRulesTests : IDisposable
{
	static readonly FieldInfo HpTroop = typeof(Troop).GetField("hpTroop", BindingFlags.NonPublic | BindingFlags.Instance);

	// The opponent's powers, which a case sets; the last level load set them.
	readonly List<TroopPower.Power> enemyPowers = LoadLevelAsync.enemyPowerList;

	public UnitRulesTests()
	{
		TestClient.NewPrefs("unitrules");
		TestClient.Quit();
		TestClient.PointAt();
	}

	public void Dispose()
	{
		TestClient.Quit();
		LoadLevelAsync.enemyPowerList = enemyPowers;
	}

	// Level 2, opened from the map as the player opens it, with its timer running.
	static GameManager StartLevel()
	{
		GameSharePref.SaveMaxCurrentLevel(2);
		Host.Start();
		TestClient.Run("wait 1", "tap playButton", "wait 1", "tap level2", "wait 6", "tap buttonPlay");
		Assert.True(TestClient.Until(() => GameManager.GetInstance.gameTimer > 0, 10));
		return GameManager.GetInstance;
	}

	static float Hp(TroopAI unit)
	{
		return (float)HpTroop.GetValue(unit);
	}

	// The unit that the action puts into the lane.
	static TroopAI Spawned(int lane, Action spawn)
	{
		Transform row = Utils.GetSpawnByRow(lane).transform;
		List<TroopAI> before = row.GetComponentsInChildren<TroopAI>().ToList();
		spawn();
		Engine.Run(1f);
		return row.GetComponentsInChildren<TroopAI>().Single(t => !before.Contains(t));
	}

	// A club man of the enemy (the level file's e_01) at that column of the lane, on its traces.
	static TroopAI Enemy(int lane, int col, params LevelData.EnemyMoveTrace[] traces)
	{
		LevelData.Enemy enemy = new LevelData.Enemy { name = "e_01", spawnTime = 0.5f, spawnPos = new LevelData.GridPos { row = lane, col = col }, traces = traces };
		return Spawned(lane, () => Spawner.GetInstance.StartSpawnerEnemy(new[] { enemy }));
	}

	// A troop of the player at that column of the lane, on its traces.
	static TroopAI Troop(string name, int lane, int col, params LevelData.TroopMoveTrace[] traces)
	{
		LevelData.Troop troop = new LevelData.Troop { name = name, spawnTime = 0.5f, spawnPos = new LevelData.GridPos { row = lane, col = col }, traces = traces };
		return Spawned(lane, () => Spawner.GetInstance.StartSpawnerTroop(new[] { troop }));
	}

	static LevelData.EnemyMoveTrace Stop(float time, int col)
	{
		return new LevelData.EnemyMoveTrace { time = time, col = col };
	}

	// Whether an enemy waits at the stop of that column (it stops within 6 of it, one check late).
	static bool AtStop(TroopAI enemy, int col)
	{
		float x = enemy.transform.localPosition.x;
		return x > Utils.GetPositionSpawnEnemy(col) - 20 && x < Utils.GetPositionSpawnEnemy(col) + 6;
	}

	// The ice spell on the unit, as MagicEffectHandler casts it, for that many seconds.
	static void Freeze(TroopAI unit, float seconds)
	{
		Magic ice = new GameObject("ice").AddComponent<Magic>();
		ice.magicType = MagicType.Ice;
		ice.timeAffect = seconds;
		unit.UpdateIndicatorTroopWithMagic(ice);
	}

	// A club man of the player with these stats in the troop powers (where upgrades keep them),
	// standing in lane 3 and fighting an enemy club man that walks up to him.
	static TroopAI[] Fight(string stats)
	{
		GameSharePref.SaveTroopPowerJson("{\"troop_power\":[{\"name\":\"club_man\"," + stats + ",\"range\":1.4,\"speed\":3,\"cooldown\":5}]}");
		StartLevel();
		TroopAI troop = Troop("club_man", 3, 3, new LevelData.TroopMoveTrace { time = -1, col = 3 });
		TroopAI enemy = Enemy(3, 4);
		Assert.True(TestClient.Until(() => troop.isFire && enemy.isFire, 20, 0));
		return new[] { troop, enemy };
	}

	[Fact]
	public void TroopFiresAtThePaceOfItsPowersAttackTime()
	{
		TroopAI[] fight = Fight("\"hp\":1000,\"attack\":10,\"armor\":1,\"attack_time\":3");
		float hp = Hp(fight[1]);

		// One hit does 10 / 11 * 10 - 0.375 = 8.7 to the enemy's armour of 1: a hit each 3 s, not
		// each second as the prefab's attack time would give.
		Engine.Run(6);
		Assert.InRange(hp - Hp(fight[1]), 8f, 3 * 8.72f);
	}

	[Fact]
	public void HitTooWeakForTheArmourLeavesTheHpAsItIs()
	{
		TroopAI[] fight = Fight("\"hp\":100,\"attack\":10,\"armor\":30,\"attack_time\":1");

		// The enemy's attack of 10 against an armour of 30: 10 / 40 * 10 - 30 * 0.375 is below 0.
		Engine.Run(3);
		Assert.True(fight[1].isFire);
		Assert.Equal(100f, Hp(fight[0]));
	}

	// Unity reports every collider that a bullet overlaps in one physics step, also after the first
	// has taken the bullet back; a tower's bullet hits whatever it meets in its lane.
	[Fact]
	public void TowerBulletHurtsOnlyOneOfTwoTroopsItTouchesAtOnce()
	{
		StartLevel();
		TroopAI tower = Spawned(4, () => Spawner.GetInstance.SCSpawnEnemy("watch_tower_enm", 4, 0));
		TroopAI first = Troop("club_man", 4, 1, new LevelData.TroopMoveTrace { time = -1, col = 1 });
		TroopAI second = Troop("club_man", 4, 1, new LevelData.TroopMoveTrace { time = -1, col = 1 });

		tower.Fire();
		Bullet bullet = tower.GetComponentsInChildren<Bullet>().Single(b => b.gameObject.activeSelf);
		MethodInfo enter = typeof(Bullet).GetMethod("OnTriggerEnter2D", BindingFlags.NonPublic | BindingFlags.Instance);
		enter.Invoke(bullet, new object[] { first.GetComponent<Collider2D>() });
		enter.Invoke(bullet, new object[] { second.GetComponent<Collider2D>() });

		Assert.True(Hp(first) < 100f);
		Assert.Equal(100f, Hp(second));
	}

	// A tower fires on the "Fire" frame of its animation; its shot flies to the troop in its range.
	[Fact]
	public void TowerShotFliesToATroopInItsRangeAndHurtsIt()
	{
		StartLevel();
		Spawned(3, () => Spawner.GetInstance.SCSpawnEnemy("watch_tower_enm", 3, 0));
		TroopAI troop = Troop("club_man", 3, 1);
		float hp = Hp(troop);

		Assert.True(TestClient.Until(() => Hp(troop) < hp, 20, 0));
	}

	// The ice spell idles a tower for its time; the tower takes up its fire when it thaws.
	[Fact]
	public void FrozenTowerHoldsItsFireUntilItThaws()
	{
		StartLevel();
		TroopAI tower = Spawned(3, () => Spawner.GetInstance.SCSpawnEnemy("watch_tower_enm", 3, 0));
		Troop("club_man", 3, 1);
		Assert.True(TestClient.Until(() => tower.isFire, 20, 0));

		Freeze(tower, 3);
		Engine.Run(2);
		Assert.False(tower.isFire);
		Assert.True(TestClient.Until(() => tower.isFire, 3, 0));
	}

	// A unit taken back to the pool while it waits at a stop walks its next traces from the start.
	[Fact]
	public void ReusedUnitStopsWhereItsOwnTraceSays()
	{
		StartLevel();
		TroopAI first = Enemy(2, 1, Stop(1000, 3));
		Engine.Run(4);
		Assert.True(AtStop(first, 3));
		first.UpdateHP(10000f);
		Engine.Run(3);
		Assert.False(first.gameObject.activeSelf);

		TroopAI second = Enemy(2, 1, Stop(1000, 6));
		Assert.Same(first, second);
		Engine.Run(6);
		Assert.True(AtStop(second, 6));
	}

	// An enemy frozen while the time of its stop comes goes on to its next stop once it thaws.
	[Fact]
	public void FrozenEnemyWalksToItsNextStopAfterThawing()
	{
		GameManager game = StartLevel();
		TroopAI enemy = Enemy(2, 1, Stop(game.gameTimer + 2, 3), Stop(1000, 6));

		Freeze(enemy, 4);
		Engine.Run(10);
		Assert.True(AtStop(enemy, 6));
	}

	// In an arena fight the opponent's troop walks at its power's speed, also after the ice spell.
	[Fact]
	public void FrozenOpponentWalksAtItsPowersSpeedAfterThawing()
	{
		StartLevel();
		BattleFight.IsFightOnline = true;
		LoadLevelAsync.enemyPowerList = TroopUtils.GetAllTroopPower("{\"troop_power\":[{\"name\":\"club_man\",\"hp\":100,\"attack\":10,\"armor\":1,\"range\":1.4,\"speed\":6,\"attack_time\":1,\"cooldown\":5}]}");
		TroopAI enemy = Spawned(3, () => Spawner.GetInstance.SCSpawnEnemy("club_man_enm", 3, 0));

		Freeze(enemy, 1);
		Engine.Run(1.5f);
		float x = enemy.transform.localPosition.x;
		Engine.Run(1);
		Assert.InRange(x - enemy.transform.localPosition.x, 190f, 210f);
	}

	// A boss of the pool: on its way back it scans its strip again, and fires at a troop there.
	[Fact]
	public void PooledBossScansForTargetsAgainWhenItIsReused()
	{
		StartLevel();
		BossAI prefab = Boss();
		Transform lane = Utils.GetSpawnByRow(3).transform;
		Transform boss = PoolUtils.Spawn(Constants.POOL_TROOPS, prefab.transform, Vector3.zero, Quaternion.identity, lane);
		Engine.Run(1);
		PoolUtils.DeSpawn(Constants.POOL_TROOPS, boss, GameManager.GetInstance.troopPool);
		Engine.Run(1);

		Assert.Same(boss, PoolUtils.Spawn(Constants.POOL_TROOPS, prefab.transform, Vector3.zero, Quaternion.identity, lane));
		boss.localPosition = new Vector3(Utils.GetPositionSpawnEnemy(4), 0, 0);
		BossAI ai = boss.GetComponent<BossAI>();
		ai.PutToMap();
		Troop("club_man", 3, 7, new LevelData.TroopMoveTrace { time = -1, col = 7 });
		Assert.True(TestClient.Until(() => ai.isFire, 5, 0));
	}

	// A boss prefab under an inactive holder, with the parts that Troop and BossAI read; it stands still.
	static BossAI Boss()
	{
		GameObject holder = new GameObject("bosses");
		holder.SetActive(false);
		GameObject go = Troops.Body("boss", holder, Troops.TAG_ENEMIES);
		BossAI boss = go.AddComponent<BossAI>();
		boss.prefix = "boss";
		boss.type = TroopType.Boss;
		boss.hp = 1000;
		boss.attack = 20;
		boss.range = 3;
		boss.rangeStart = Make.Obj("rangeStart", go).transform;
		boss.rangeEnd = Make.Obj("rangeEnd", go).transform;
		boss.shot = Make.Obj("shot", go).transform;
		boss.progressHp = Make.HpBar("progressHp", go);
		return boss;
	}
}
