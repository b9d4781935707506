using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each job reached through the host as the player joins it (the host's scene and prefab lists, its
// commands, frames stepped), offline: the client's server port is one where nothing listens.
public class HostJobsTests : IDisposable
{
	public HostJobsTests()
	{
		TestClient.NewPrefs("hostjobs");
		TestClient.Quit();
		TestClient.PointAt();
	}

	public void Dispose()
	{
		TestClient.Quit();
	}

	static string Run(params string[] lines)
	{
		return TestClient.Run(lines);
	}

	static void StartAtHome()
	{
		Host.Start();
		Host.RunFrames(Host.SECONDS_PER_COMMAND);
		Assert.Equal("HomeScene", Application.loadedLevelName);
	}

	[Fact]
	public void StartReachesHomeAndShowListsItsButtons()
	{
		StartAtHome();

		string shown = Run("show");
		Assert.StartsWith("scene HomeScene", shown);
		foreach (string button in new[] { "playButton", "arenaButton", "bookButton", "rankButton", "shopButton", "quitButton" })
			Assert.Contains("  " + button + Environment.NewLine, shown);
	}

	[Fact]
	public void EscapeOnHomeOpensTheQuitPopup()
	{
		StartAtHome();

		string shown = Run("key escape", "show");
		Assert.Contains("message: " + Language.QUIT_MESSAGE, shown);
	}

	[Fact]
	public void ArenaAndRanksSayThereIsNoConnection()
	{
		StartAtHome();

		string rank = Run("tap rankButton", "show");
		Assert.Equal("HomeScene", Application.loadedLevelName);
		Assert.Contains(Language.NO_CONNECTION, rank);

		string arena = Run("tap arenaButton", "show");
		Assert.Equal("BattleScene", Application.loadedLevelName);
		Assert.Contains("Check Wifi or 3G !", arena);
	}

	[Fact]
	public void FacebookLoginEndsInLoginCancelledNotice()
	{
		StartAtHome();
		Assert.Contains("Error: Login cancelled", Run("tap loginButton", "show"));
	}

	[Fact]
	public void InviteEndsInNotAvailableNotice()
	{
		StartAtHome();
		Assert.Contains("NotificationText: Network is not available", Run("tap inviteButton", "show"));
	}

	[Fact]
	public void ShareEndsInFacebookNotAvailableNotice()
	{
		StartAtHome();
		Assert.Contains("NotificationText: Facebook is not available", Run("tap shareButton", "show"));
	}

	[Fact]
	public void FreeCoinsSayTheOfferWallIsNotConnected()
	{
		StartAtHome();
		Assert.Contains("message: Tapjoy not connected! Try again later", Run("tap freeCoinsButton", "show"));
	}

	static bool Until(Func<bool> done, float seconds)
	{
		return TestClient.UntilGameTime(done, seconds);
	}

	// Level 1 from home: map, level file, briefing, then the tutorial, which waits for the player's
	// own drag of a troop icon onto a lane; the troops deployed win the level, which unlocks a troop.
	[Fact]
	public void Level1TutorialTakesTheDraggedTroopAndTheDeployedTroopsWin()
	{
		StartAtHome();

		Run("tap playButton", "wait 1");
		Assert.Equal("MapScene", Application.loadedLevelName);
		GameObject level1 = Host.Find("level1");
		Assert.NotNull(level1);
		Assert.True(level1.GetComponent<BoxCollider>().enabled);
		Assert.Null(Host.Find("level2"));

		Run("tap level1", "wait 6");
		Assert.Equal("MainGameScene", Application.loadedLevelName);
		GameManager game = GameManager.GetInstance;
		Assert.Equal(1, game.levelData.level);
		string briefing = Run("show");
		Assert.Equal(2, briefing.Split('\n').Count(l => l.Trim() == "_Task(Clone)"));
		Assert.Contains("des01: Finish within 05:00", briefing);
		Assert.Contains("des02: Kill 3 enemies", briefing);

		Run("tap buttonPlay");
		Assert.True(Until(() => Host.Find("handDrag") != null, 40), "no drag step");
		Run("drag bow_man(Clone)001 SpawnTroop00");
		Assert.Null(Host.Find("handDrag"));
		Transform lane = Host.Find("SpawnTroop00").transform;
		Assert.Contains(lane.GetComponentsInChildren<TroopAI>(), t => t.prefix == "bow_man" && t.tag == "PriraRio-Troops");
		Assert.Equal("2", Host.Find("bow_man(Clone)001").GetComponent<TroopIconHandler>().numberTxt.text);

		Run("drag club_man(Clone)001 SpawnTroop01", "drag club_man(Clone)001 SpawnTroop02", "drag club_man(Clone)001 SpawnTroop03",
			"drag bow_man(Clone)001 SpawnTroop04", "drag bow_man(Clone)001 SpawnTroop02", "wait 3", "tap _ButtonAge", "wait 8");
		Assert.False(TutorialGameManager.isRun);
		Assert.Contains("txtDescription: " + Language.MAIN_TUTORIAL_04, Run("show"));

		Assert.True(Until(() => Host.Find("_PopupFinish") != null || Host.Find("_PopupLose") != null, 200), Run("show"));
		Assert.NotNull(Host.Find("_PopupFinish"));

		// The tap on the finish popup, once it asks for one, shows the troop that level 2 unlocks.
		Assert.True(Until(() => Host.Find("txtInfoTouch") != null, 10));
		Run("tap _PopupFinish");
		Assert.Equal("MainGameScene", Application.loadedLevelName);
		Assert.NotNull(Host.Find("_PopupShowNewTroop"));
		Assert.Equal("small_wall", ConfigGame.GetInstance.GetNewTroop().troopAI.prefix);

		// Once the popup has opened, a tap goes on to the map, where level 2 is open.
		Assert.True(Until(() => Host.Find("touchObj") != null, 5));
		Run("tap _PopupShowNewTroop");
		Assert.Equal("MapScene", Application.loadedLevelName);
		Assert.True(Until(() => Host.Find("level2") != null, 10));
	}

	// Level n from home, through the map and the briefing, up to the running battle.
	static GameManager StartLevel(int level)
	{
		GameSharePref.SaveMaxCurrentLevel(level);
		StartAtHome();
		Run("tap playButton", "wait 1", "tap level" + level, "wait 6", "tap buttonPlay");
		Assert.True(Until(() => GameManager.GetInstance.gameTimer > 0, 10));
		return GameManager.GetInstance;
	}

	// A tap on a troop icon opens the buy panel, whose + buys with gold and food; a tap on a mine
	// slot then its button builds the mine; with too little gold the + buys nothing.
	[Fact]
	public void BuyPanelAndMineSpendGoldAndTheBuyIsRefusedWithoutIt()
	{
		GameManager game = StartLevel(2);
		TroopIconHandler bow = Host.Find("bow_man(Clone)001").GetComponent<TroopIconHandler>();

		Run("tap bow_man(Clone)001", "tap _ButtonAdd", "tap _ButtonAdd");
		Assert.Equal(2, bow.numberBuyTroop);
		Assert.Equal(60, game.goldMine);
		Assert.Equal(80, game.foodMine);

		Run("tap nav_gold(Clone)", "tap _ButtonBuildAndUpgrade");
		Assert.NotNull(Host.Find("nav_gold_mine(Clone)001"));
		Assert.Equal(10, game.goldMine);

		int queued = bow.numberBuyTroop;
		float gold = game.goldMine;
		Run("tap _ButtonAdd");
		Assert.True(bow.numberBuyTroop <= queued);
		Assert.True(game.goldMine >= gold);
	}

	// A troop dragged from its icon onto a lane walks that lane; the troops deployed decide the
	// level, which ends in the finish or the lose popup.
	[Fact]
	public void DraggedTroopWalksItsLaneAndTheLevelEnds()
	{
		StartLevel(2);

		Run("drag club_man(Clone)001 SpawnTroop02");
		Assert.Equal("3", Host.Find("club_man(Clone)001").GetComponent<TroopIconHandler>().numberTxt.text);
		TroopAI troop = Host.Find("SpawnTroop02").GetComponentsInChildren<TroopAI>().Single();
		float x = troop.transform.localPosition.x;
		Run("wait 2");
		Assert.True(troop.transform.localPosition.x > x);

		for (int i = 0; i < 3; i++)
			Run("drag club_man(Clone)001 SpawnTroop0" + (i < 2 ? i : 3), "drag bow_man(Clone)001 SpawnTroop0" + (i + 2));
		Assert.True(Until(() => Host.Find("_PopupFinish") != null || Host.Find("_PopupLose") != null, 200), Run("show"));
	}

	// Escape in a level pauses it: the popup's music and sound buttons toggle and save those
	// settings, play resumes, restart loads the level anew and menu goes to the map.
	[Fact]
	public void PausePopupTogglesSoundAndResumesRestartsOrLeavesTheLevel()
	{
		GameManager game = StartLevel(2);

		Run("key escape");
		Assert.Equal(0f, Time.timeScale);
		Run("tap btnMusic", "tap btnSound");
		Assert.True(PriraDor.SoundManager.IsMusicMute);
		Assert.True(PriraDor.SoundManager.IsSoundMute);
		Assert.NotNull(Host.Find("deactiveMusic"));
		Run("tap btnMusic");
		Assert.False(PriraDor.SoundManager.IsMusicMute);
		Assert.Null(Host.Find("deactiveMusic"));

		Run("tap btnPlay");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Host.Find("_PopupPauseGame"));

		Run("key escape", "tap btnRestart", "wait 1");
		Assert.Equal("MainGameScene", Application.loadedLevelName);
		Assert.NotSame(game, GameManager.GetInstance);

		Run("wait 6", "tap buttonPlay", "wait 1", "key escape", "tap btnMenu", "wait 1");
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	// A spell dragged onto the battlefield is cast, paid with coins when there is no stock, and
	// cools down before it can be cast again; a drag of the map scrolls it.
	[Fact]
	public void SpellDraggedOntoTheFieldIsCastAndCoolsDownAndTheMapScrolls()
	{
		GameSharePref.SaveCurrentCoins(2500);
		GameManager game = StartLevel(2);

		// The gold mine's slot lies on the field between the castles.
		Run("drag _MagicFire nav_gold(Clone)");
		Assert.Equal(1500, GameSharePref.GetCurrentCoins());
		Run("drag _MagicFire nav_gold(Clone)");
		Assert.Equal(1500, GameSharePref.GetCurrentCoins());
		Run("wait 10", "drag _MagicFire nav_gold(Clone)");
		Assert.Equal(500, GameSharePref.GetCurrentCoins());

		Run("drag _Map _Item01", "wait 1");
		Assert.True(game.mapHandler.transform.position.x < -1);
	}

	[Fact]
	public void WonLevelLightsItsStarsOnTheMap()
	{
		// As a win of level 1 with two stars leaves them (Castle) for the map.
		GameSharePref.SaveCurrentLevel(1);
		GameSharePref.SaveLevelStar(1, 2);
		GameSharePref.SaveMapState(MapState.PASS_LEVEL, false);
		StartAtHome();

		Run("tap playButton", "wait 3");
		Assert.Equal("MapScene", Application.loadedLevelName);
		string[] shown = UnityEngine.Object.FindObjectsOfType<UIGame.StarManager>().Where(s => s.gameObject.activeInHierarchy)
			.Select(s => string.Join(" ", s.stars.Select(star => star.spriteName))).ToArray();
		Assert.Contains("star star star_disable", shown);
	}

	[Fact]
	public void BookShowsCoinsGemsAndTroopsAndAnUpgradeSpendsCoins()
	{
		StartAtHome();
		GameSharePref.SaveCurrentCoins(100);

		Run("tap bookButton", "wait 1");
		Assert.Equal("BookScene", Application.loadedLevelName);
		string shown = Run("show");
		Assert.Contains("coins: 100", shown);
		Assert.Contains("gems: 0", shown);
		Assert.Contains("  club_man" + Environment.NewLine, shown);
		Assert.Contains("  bow_man" + Environment.NewLine, shown);

		int level = GameSharePref.GetTroopUpgradeLevel("club_man");
		Run("tap club_man", "tap UpgradeButton", "wait 2");
		Assert.Equal(level + 1, GameSharePref.GetTroopUpgradeLevel("club_man"));
		Assert.True(GameSharePref.GetCurrentCoins() < 100);
	}

	[Fact]
	public void BookTutorialAfterLevel2PaysItsRewardAndThenLetsEscapeOut()
	{
		// As a win of level 2 leaves them (Castle sets the update tutorial).
		GameSharePref.SaveMaxCurrentLevel(2);
		GameSharePref.SaveCurrentLevel(2);
		GameSharePref.SaveLevelStar(2, 3);
		GameSharePref.SaveMapState(MapState.PASS_LEVEL, false);
		GameSharePref.SetUpdateTutorial(true);
		GameSharePref.SaveCurrentCoins(100);
		StartAtHome();

		string shown = Run("tap bookButton", "wait 2", "key escape", "show");
		Assert.Equal("BookScene", Application.loadedLevelName);
		Assert.Contains("coins: 700", shown);
		Assert.Contains("  arrow" + Environment.NewLine, shown);

		Run("tap club_man", "tap UpgradeButton", "wait 2");
		Assert.True(GameSharePref.IsPassTutorial());
		Assert.Null(Host.Find("arrow"));
		Run("key escape", "key escape", "wait 1");
		Assert.Equal("HomeScene", Application.loadedLevelName);
	}

	[Fact]
	public void BoostBoughtWithGemsShowsItsDaysAndTooFewGemsOfferTheShop()
	{
		StartAtHome();
		GameSharePref.SaveCurrentGem(15);

		string shown = Run("tap bookButton", "wait 1", "tap buyGOLD_PRODUCTION", "tap yesButton", "wait 2", "show");
		Assert.Contains("dayLeft: 7 day left", shown);
		Assert.Equal(5, GameSharePref.GetCurrentGems());
		Assert.Equal(7, GameSharePref.GetMagicTimeLeft(IMagicType.GOLD_PRODUCTION));

		shown = Run("tap buyHP_BASE_BONUS", "tap yesButton", "show");
		Assert.Contains("currentGems: 5", shown);
		Assert.Equal(0, GameSharePref.GetMagicTimeLeft(IMagicType.HP_BASE_BONUS));
	}

	// Offline the server sends no top-up URL, so the shop hides its top-up button.
	[Fact]
	public void ShopShowsCoinsAndGemsAndNoTopupOffline()
	{
		StartAtHome();
		GameSharePref.SaveCurrentCoins(70);

		string shown = Run("tap shopButton", "show");
		Assert.Contains("currentCoins: 70", shown);
		Assert.Contains("currentGems: 0", shown);
		Assert.DoesNotContain("buttonTopup", shown);
	}

	[Fact]
	public void DownloadSceneReportsNoNetworkAndLoadsHomeOnceAnObbIsThere()
	{
		Host.Start("DownloadScene");
		Host.RunFrames(1);
		Assert.Contains("GUI: Download Error. Network not connected", Run("show"));

		Directory.CreateDirectory(GooglePlayDownloader.GetExpansionFilePath());
		File.WriteAllText(Path.Combine(GooglePlayDownloader.GetExpansionFilePath(), "main.21.test.obb"), "data");
		Engine.Reset();
		Host.Start("DownloadScene");
		Host.RunFrames(1);
		Assert.Equal("HomeScene", Application.loadedLevelName);
	}
}
