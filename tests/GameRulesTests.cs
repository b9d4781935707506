using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules that the campaign and the arena rest on, through the project's own code: troop stats,
// stars, the level's timer, tags, the level file, tiles and the restored game state.
public class GameRulesTests : IDisposable
{
	const string PowerJson = "{\"troop_power\":["
		+ "{\"name\":\"club_man\",\"hp\":250,\"attack\":12,\"armor\":1,\"range\":0,\"speed\":3.5,\"attack_time\":1.2,\"cooldown\":5},"
		+ "{\"name\":\"bow_man\",\"hp\":180,\"attack\":9,\"armor\":0,\"range\":4,\"speed\":3,\"attack_time\":1.5,\"cooldown\":6}]}";

	public GameRulesTests()
	{
		TestClient.NewPrefs("gamerules");
		TestClient.Quit();
	}

	public void Dispose()
	{
		TestClient.Quit();
	}

	// TroopUtils reads the stat table that the prefs hold and finds a troop's stats by its name.
	[Fact]
	public void TroopPowerTableFromPrefsIsFoundByNameThroughTroopUtils()
	{
		GameSharePref.SaveTroopPowerJson(PowerJson);

		// LoadLevelAsync's path: the prefs JSON through TroopUtils.
		var list = TroopUtils.GetAllTroopPower(GameSharePref.GetTroopPowerJson());
		Assert.Equal(2, list.Count);
		Assert.Equal(250f, TroopUtils.GetTroopPowerByName(list, "club_man").hp);
		Assert.Equal(4f, TroopUtils.GetTroopPowerByName(list, "bow_man").range);
		Assert.Null(TroopUtils.GetTroopPowerByName(list, "ninja"));
		Assert.Empty(TroopUtils.GetAllTroopPower(string.Empty));
	}

	// A Success (RESTRICT) star is met when its condition happens; a Fail star then fails.
	[Theory]
	[InlineData(StarData.TaskType.Success, true)]
	[InlineData(StarData.TaskType.Fail, false)]
	public void StarRuleDecidesOnTaskType(StarData.TaskType type, bool met)
	{
		ItemTaskHandler handler = BossTask(type);

		Assert.Equal(met, handler.success.activeSelf);
		Assert.Equal(!met, handler.fail.activeSelf);
	}

	// A boss task (taskId 9) whose boss has died, polled once.
	static ItemTaskHandler BossTask(StarData.TaskType type)
	{
		// StarManager's Awake needs a loaded level, so it sits on an inactive object and is made
		// the singleton directly.
		var starObject = new GameObject("StarManager");
		starObject.SetActive(false);
		StarManager stars = starObject.AddComponent<StarManager>();
		typeof(StarManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, stars);
		stars.bossDie = true;

		var noticeObject = new GameObject("NoticeGame");
		noticeObject.SetActive(false);
		NoticeGame notice = noticeObject.AddComponent<NoticeGame>();
		Engine.FillPlaceholders(noticeObject);
		notice.panel01.AddComponent<tk2dSlicedSprite>();
		noticeObject.SetActive(true);

		var taskObject = new GameObject("Task");
		ItemTaskHandler handler = taskObject.AddComponent<ItemTaskHandler>();
		Engine.FillPlaceholders(taskObject);
		handler.success.SetActive(false);
		handler.fail.SetActive(false);

		handler.StartTask(new StarData { taskId = StarManager.KILL_BOSS, type = type, iconName = "boss", description = "Kill the boss" });
		Engine.Run(1.5f);
		return handler;
	}

	// Level 1 in the host's MainGameScene, as the map opens it, up to the briefing.
	static GameManager OpenLevel1()
	{
		Host.Setup();
		GameSharePref.SaveCurrentLevel(1);
		Application.LoadLevel("MainGameScene");
		Host.RunFrames(6);
		Assert.NotNull(PopupGameMode.GetInstance);
		return GameManager.GetInstance;
	}

	// The briefing's play button, then frames until the level's timer runs.
	static GameManager StartLevel1()
	{
		GameManager game = OpenLevel1();
		Assert.True(Host.Tap("buttonPlay"));
		for (int i = 0; i < 500 && game.gameTimer == 0; i++)
			Engine.Step();
		return game;
	}

	[Fact]
	public void CampaignTimerCountsOnePerSecond()
	{
		GameManager game = StartLevel1();
		int start = game.gameTimer;

		Engine.Run(10);
		int counted = game.gameTimer - start;
		Assert.InRange(counted, 9, 11);
	}

	[Fact]
	public void PriraRioTagsAreFoundInTheLevel()
	{
		GameManager game = OpenLevel1();

		// Utils finds the lanes itself when its cache is empty.
		Utils.spawns = null;
		Assert.Equal("SpawnTroop00", Utils.GetSpawnByRow(0).name);
		Utils.spawns = null;
		Assert.Equal("SpawnTroop03", Utils.GetSpawnByName("SpawnTroop03").name);

		// The danger area counts the player's troops that reach the enemy's side.
		Assert.True(Host.Tap("buttonPlay"));
		Host.RunFrames(5);
		for (int lane = 0; lane < 3; lane++)
			Assert.True(Host.Drag("club_man(Clone)001", "SpawnTroop0" + lane));
		bool danger = false;
		for (int i = 0; i < 60 && !danger; i++) {
			Engine.Run(1);
			danger = game.areaDanger.IsDanger();
		}
		Assert.True(danger);
	}

	// Entering the home screen ends the arena's online-fight state, so a campaign level then loads
	// its own level file instead of level_online.
	[Fact]
	public void HomeAfterArenaMakesTheCampaignLevelLoadItsOwnFile()
	{
		GameSharePref.SaveCurrentLevel(3);

		// The arena starts an online fight (BattleManager calls BattleFight.Init).
		BattleFight.GetInstance.Init();
		Assert.Equal("Arena", CampaignLevel().levelName);

		Host.Setup();
		Application.LoadLevel("HomeScene");
		Engine.Step();
		Engine.Step();
		Assert.Equal("HomeScene", Application.loadedLevelName);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<HomeManager>());
		Assert.False(BattleFight.IsFightOnline);

		LevelData level = CampaignLevel();
		Assert.Equal(3, level.level);
		Assert.Equal("Level 3", level.levelName);
	}

	// The level file GameManager loads on Awake (its LoadLevel; the rest of Awake needs the game world).
	static LevelData CampaignLevel()
	{
		var go = new GameObject("GameManager");
		go.SetActive(false);
		GameManager game = go.AddComponent<GameManager>();
		typeof(GameManager).GetMethod("LoadLevel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null);
		UnityEngine.Object.Destroy(go);
		return game.levelData;
	}

	[Fact]
	public void ArenaTileWithATroopTakesNoOther()
	{
		Host.Setup();
		Application.LoadLevel("BattleScene");
		Host.RunFrames(1);

		// The server's arena answer: a club man on row 0, column 0; row 0, column 1 free; the last column locked.
		string counts = string.Join(",", BattleConfig.GetInstance.itemList.Select(i => "{\"name\":\"" + i.troopAI.prefix + "\",\"count\":1,\"recruit_cost\":[50]}"));
		string json = "{\"troop_data\":[" + counts + "],"
			+ "\"elements\":[{\"row\":0,\"column\":0,\"age\":1,\"name\":\"club_man\"},{\"row\":0,\"column\":1,\"age\":1,\"name\":\"\"},{\"row\":0,\"column\":11,\"age\":4,\"name\":\"lock\"}],"
			+ "\"stamina\":{\"attack_cost\":2,\"buy_cost\":10,\"max_stamina\":20,\"stamina_refresh\":60},"
			+ "\"base_hp\":{\"current\":1000,\"max\":3000,\"added\":200,\"level\":0,\"cost\":[200]},"
			+ "\"min_upgrade_age_time\":[{\"age\":1,\"max\":45,\"min\":15,\"current\":30,\"offset\":5,\"cost\":50}],"
			+ "\"element_unlock_cost\":[{\"age\":1,\"values\":[100]}],"
			+ "\"element_upgrade_cost\":[{\"age\":1,\"start\":100,\"added\":50}],"
			+ "\"find_cost\":50,\"pass_tutorial\":1}";
		ClientConnection.GetInstance.JoinArena(20, json, 0, 0);
		Host.RunFrames(1);

		BattleTroopDrag placed = UnityEngine.Object.FindObjectsOfType<BattleTroopDrag>().Single();
		Transform troop = placed.transform.parent;
		Vector3 taken = new Vector3((float)Math.Round(troop.localPosition.x, 1), (float)Math.Round(troop.localPosition.y, 1), 0);
		GameObject other = new GameObject("dragged");
		Assert.True(BattleManager.GetInstance.CheckCanDropTroop(taken, other));
		Assert.False(BattleManager.GetInstance.CheckCanDropTroop(taken + new Vector3(7, 0, 0), other));
	}

	[Fact]
	public void RestoreKeepsTheLevelOfTroopsItDoesNotList()
	{
		GameSharePref.ParseFromJsonAndSaveToPref("{\"version\":4,\"currentMaxLevel\":1,\"levelStar\":{\"starLevel1\":1},\"oldLevelStar\":{},\"updatedTroops\":{\"upgradeTroopclub_man\":2}}");
		Assert.Equal(2, GameSharePref.GetTroopUpgradeLevel("club_man"));
		Assert.Equal(1, GameSharePref.GetTroopUpgradeLevel("axe_man"));
	}
}
