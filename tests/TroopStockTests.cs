using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Troop stock and the icons that show it, buying and finishing purchases, the arena's auto fill
// and the arena fight's enemy schedule, through the project's own code.
public class TroopStockTests : IDisposable
{
	public TroopStockTests()
	{
		TestClient.NewPrefs("troopstock");
		TestClient.Quit();
	}

	public void Dispose()
	{
		TestClient.Quit();
	}

	// Level 1, its tutorial passed, from the briefing's play button until the level's timer runs.
	static GameManager StartLevel1()
	{
		TutorialGameManager.PassTutorial(1);
		Host.Setup();
		GameSharePref.SaveCurrentLevel(1);
		Application.LoadLevel("MainGameScene");
		Host.RunFrames(6);
		Assert.True(Host.Tap("buttonPlay"));
		GameManager game = GameManager.GetInstance;
		for (int i = 0; i < 500 && game.gameTimer == 0; i++)
			Engine.Step();
		return game;
	}

	static TroopIconHandler Icon(string prefix)
	{
		return UnityEngine.Object.FindObjectsOfType<TroopIconHandler>().Single(i => i.troopAI.prefix == prefix);
	}

	// An army in the server's shape: its age times and its elements.
	static string Army(int[] ageTimes, string elements)
	{
		string counts = string.Join(",", BattleConfig.GetInstance.itemList.Select(i => "{\"name\":\"" + i.troopAI.prefix + "\",\"count\":1,\"recruit_cost\":[50]}"));
		string times = string.Join(",", ageTimes.Select((t, i) => "{\"age\":" + (i + 1) + ",\"max\":90,\"min\":10,\"current\":" + t + ",\"offset\":5,\"cost\":50}"));
		return "{\"troop_data\":[" + counts + "],\"elements\":[" + elements + "],"
			+ "\"stamina\":{\"attack_cost\":2,\"buy_cost\":10,\"max_stamina\":20,\"stamina_refresh\":60},"
			+ "\"base_hp\":{\"current\":1000,\"max\":3000,\"added\":200,\"level\":0,\"cost\":[200]},"
			+ "\"min_upgrade_age_time\":[" + times + "],"
			+ "\"element_unlock_cost\":[{\"age\":1,\"values\":[100]}],"
			+ "\"element_upgrade_cost\":[{\"age\":1,\"start\":100,\"added\":50}],"
			+ "\"find_cost\":50,\"pass_tutorial\":1}";
	}

	// The arena lobby's scene; with no server, the test hands it the army.
	static void OpenArenaScene()
	{
		Host.Setup();
		Application.LoadLevel("BattleScene");
		Host.RunFrames(1);
	}

	// A number of troops added to a type that has stock all count; one taken from a type with none,
	// then one added, leaves none.
	[Fact]
	public void TroopCountsMoveByTheNumberAddedOrTaken()
	{
		TroopManager manager = new GameObject("TroopManager").AddComponent<TroopManager>();
		TroopAgeType swords = (TroopAgeType)1, bows = (TroopAgeType)2;

		manager.AddTroop(swords);
		manager.AddTroopByNumber(swords, 3);
		Assert.Equal(4, manager.GetNumberTroop(swords));

		manager.SubTroop(bows);
		manager.AddTroop(bows);
		Assert.Equal(0, manager.GetNumberTroop(bows));
	}

	// The next age's icon with a start bonus of its own adds the bonus to the stock its group
	// holds, and the stock kept for the group is what the icon shows.
	[Fact]
	public void NextAgeIconWithAStartBonusAddsOnlyTheBonusToTheGroupStock()
	{
		GameManager game = StartLevel1();
		game.levelData.initTroops = game.levelData.initTroops.Concat(new[] { new LevelData.InitTroop { name = "axe_man", count = 2 } }).ToArray();

		game.UpgradeAge(1);
		Host.RunFrames(1);

		TroopIconHandler axe = Icon("axe_man");
		Assert.Equal(5, axe.numberTroop);
		Assert.Equal(5, TroopManager.GetInstance.GetNumberTroop(axe.troopAI.troopAgeType));
	}

	// Purchases finished at once with gems are not queued again for the next age's icon, which
	// would train them a second time.
	[Fact]
	public void FinishedPurchasesAreNotTrainedAgainAfterTheAgeChanges()
	{
		GameManager game = StartLevel1();
		GameSharePref.SaveCurrentGem(100);
		game.totalGems = 100;

		// The icon's tap opens the buy panel, which lets the player buy once it has polled the cost.
		Assert.True(Host.Tap("club_man(Clone)001"));
		Host.RunFrames(0.5f);
		Assert.True(Host.Tap("_ButtonAdd"));
		Assert.True(Host.Tap("_ButtonAdd"));
		Assert.Equal(2, Icon("club_man").numberBuyTroop);
		// The button prices the queue every 0.75 s.
		Host.RunFrames(1);
		Assert.True(Host.Tap("_ButtonFinishNow"));
		Host.RunFrames(0.5f);
		Assert.Equal(5, Icon("club_man").numberTroop);

		game.UpgradeAge(1);
		Host.RunFrames(10);
		Assert.Equal(5, Icon("axe_man").numberTroop);
	}

	// Auto fill on an age whose troops are all locked at the player's level places nothing there.
	[Fact]
	public void AutoFillOnAnAgeWithEveryTroopLockedPlacesNothing()
	{
		OpenArenaScene();
		string cells = "{\"row\":0,\"column\":0,\"age\":1,\"name\":\"\"},{\"row\":0,\"column\":6,\"age\":3,\"name\":\"\"},{\"row\":0,\"column\":11,\"age\":4,\"name\":\"lock\"}";
		ClientConnection.GetInstance.JoinArena(20, Army(new[] { 30, 40, 50, 60 }, cells), 0, 0);
		Host.RunFrames(1);

		// The bar's icons of the age before go at the end of the frame.
		for (int age = 1; age <= 2; age++) {
			Assert.True(Host.Tap("ButtonNext"));
			Host.RunFrames(0.1f);
		}
		Assert.Equal(2, BattleManager.GetInstance.age);
		Assert.True(Host.Tap("ButtonAuto"));
		Host.RunFrames(1);

		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<BattleTroopDrag>(), d => d.ageIconTroop == 2);
	}

	// An opponent's army with no troops in its second and third ages: the troop of its last age
	// comes after the opponent's own age times, not the player's.
	[Fact]
	public void EnemyScheduleFollowsTheOpponentsAgeTimes()
	{
		OpenArenaScene();
		BattleUtils.GetInstance.SaveBattle(Army(new[] { 30, 40, 50, 60 }, ""));
		BattleUtils.battleEnemyJson = Army(new[] { 10, 20, 30, 40 },
			"{\"row\":0,\"column\":0,\"age\":1,\"name\":\"club_man\"},{\"row\":1,\"column\":9,\"age\":4,\"name\":\"long_sword_man\"}");

		BattleFight.GetInstance.MergeDataFight(true);

		var deploys = (List<BattleTroopDeploy>)typeof(BattleFight).GetField("enemieDeploys", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BattleFight.GetInstance);
		BattleTroopDeploy last = deploys.Single(d => d.element.name == "long_sword_man");
		Assert.Equal(10 + 20 + 30 + last.battleItemTroop.troopAI.timeDelay, last.timerDeploy);
	}

	// A troop name that no upgrade list starts from, such as the top of its line, finds no icon.
	[Fact]
	public void AutoLookupOfATroopWithNoUpgradeListFindsNone()
	{
		Assert.Null(Utils.GetTroop("horse_archer", new List<TroopIconHandler>()));
	}
}
