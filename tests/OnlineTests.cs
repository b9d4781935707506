using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using RenbeDor;
using UnityEngine;
using Xunit;

// The game server's stand-in (stubs/GameServer), started on a free loopback port for the online tests and killed after them.
public class OnlineServer : IDisposable
{
	public readonly int Port;
	public readonly string Folder;
	private readonly Process process;

	public OnlineServer()
	{
		DirectoryInfo root = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(root.FullName, "stubs", "GameServer", "GameServer.csproj")))
			root = root.Parent;
		// Built beside the tests (Tests.csproj references it); the configuration of this test build first.
		string bin = Path.Combine(root.FullName, "stubs", "GameServer", "bin");
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Parent.Name;
		string dll = Path.Combine(bin, config, "net10.0", "GameServer.dll");
		if (!File.Exists(dll))
			dll = Directory.GetFiles(bin, "GameServer.dll", SearchOption.AllDirectories).OrderByDescending(File.GetLastWriteTimeUtc).First();

		Folder = Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid().ToString("N"));
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		info.ArgumentList.Add(dll);
		info.ArgumentList.Add("0");
		info.ArgumentList.Add(Path.Combine(Folder, "server"));
		process = Process.Start(info);
		string first = process.StandardOutput.ReadLine();
		Port = int.Parse(first.Substring(first.LastIndexOf(':') + 1));
		// Keeps reading the server's log so that it never blocks on a full pipe.
		new Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
	}

	public void Dispose()
	{
		process.Kill(true);
		process.WaitForExit(5000);
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}

// The online jobs from the home screen, the client's own code as the host joins it, against the server stand-in.
public class OnlineTests : IClassFixture<OnlineServer>, IDisposable
{
	private readonly OnlineServer server;
	// The server that Launch points the client at: the class's, or a test's own.
	private int port;

	public OnlineTests(OnlineServer server)
	{
		this.server = server;
		port = server.Port;
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(server.Folder, "client"));
		Directory.CreateDirectory(Path.Combine(server.Folder, "client"));
	}

	public void Dispose()
	{
		TestClient.EndConnection();
	}

	// Starts the client for an account (the login it sends, or this device's when none), with no
	// saved data, and waits for the init information.
	void Launch(string login)
	{
		TestClient.Quit();
		PlayerPrefs.DeleteAll();
		if (login != null)
			PlayerPrefs.SetString("username", login);
		TestClient.PointAt(port);
		Host.Start();
		Assert.True(Until(() => BattleUtils.userInfo != null && Application.loadedLevelName == "HomeScene"), "no login");
	}

	static bool Until(Func<bool> done, double seconds = 15, int sleep = 5)
	{
		return TestClient.Until(done, seconds, sleep);
	}

	static void Scene(string name)
	{
		Assert.True(Until(() => Application.loadedLevelName == name), "no " + name);
	}

	static string Text(string name)
	{
		GameObject go = Host.Find(name);
		return go.GetComponent<UILabel>() != null ? go.GetComponent<UILabel>().text : go.GetComponent<tk2dTextMesh>().text;
	}

	static void Tap(string name)
	{
		Assert.True(Host.Tap(name), "no " + name);
		Engine.Step();
	}

	static void Drag(string name, string target)
	{
		Assert.True(Host.Drag(name, target), "no " + name + " or " + target);
		Engine.Step();
	}

	// From the home screen to the arena, with coins earned before (the client keeps them).
	void Arena(string login)
	{
		Launch(login);
		GameSharePref.SaveCurrentCoins(1000);
		Tap("arenaButton");
		Scene("BattleScene");
		Assert.True(Until(() => Host.Find("1_2") != null), "no army grid");
	}

	// From the arena to the board, until the server's opponent is shown.
	static void Board()
	{
		Tap("ButtonFight");
		Scene("BoardScene");
		Assert.True(Until(() => BattleUtils.matchInfo != null), "no opponent");
	}

	[Fact]
	public void LoginSetsPlayerFromInitInformation()
	{
		Launch("login");
		// The new account of the server's data file.
		Assert.True(BattleUtils.userInfo.userId > 0);
		Assert.Equal(1000, BattleUtils.userInfo.coins);
		Assert.Equal(20, BattleUtils.userInfo.gems);
		Assert.Equal("", BattleUtils.userInfo.name);
	}

	// The server's init information carries the top-up URL: the shop shows its button, which opens it.
	[Fact]
	public void ShopTopupOpensTheServersUrl()
	{
		Launch("topup");
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try {
			TestClient.Run("tap shopButton", "tap buttonTopup");
		} finally {
			Console.SetOut(console);
		}
		Assert.Contains("Application.OpenURL: " + GameContext.topupUrl, log.ToString());
		Assert.NotEmpty(GameContext.topupUrl);
	}

	[Fact]
	public void ArenaBuysTroopAndUnlocksTileKeptByServer()
	{
		Arena("arena");
		// The server's army: 3 club men, a locked tile at row 0, column 2.
		Assert.Equal("3", Text("_TxtNumber"));
		Assert.NotNull(Host.Find("0_2"));
		Tap("club_man(Clone)_icon");
		Tap("ButtonBuyTroop");
		Tap("btnBuy");
		Tap("0_2");
		Tap("btnBuy");
		Assert.Equal("4", Text("_TxtNumber"));
		Assert.Null(Host.Find("0_2"));
		Assert.Equal("750", Text("txtCoin"));

		// A new start with no saved data: the army comes from the server again.
		Arena("arena");
		Assert.Equal("4", Text("_TxtNumber"));
		Assert.Null(Host.Find("0_2"));
	}

	// A troop dragged from the bar onto a free tile of its age is placed, and the server keeps it;
	// dragged onto the trash panel it goes back to the bar.
	[Fact]
	public void ArenaDragPlacesTroopKeptByServerAndTrashTakesItOff()
	{
		Arena("dragger");
		Assert.Equal("3", Text("_TxtNumber"));
		Drag("club_man(Clone)_icon", "1_0");
		Assert.Equal("2", Text("_TxtNumber"));
		BattleTroopDrag placed = UnityEngine.Object.FindObjectsOfType<BattleTroopDrag>().Single();
		Assert.Equal(new[] { 1, 0 }, new[] { placed.battlePos.row, placed.battlePos.col });
		Tap("ButtonBack");
		Scene("HomeScene");

		Arena("dragger");
		placed = UnityEngine.Object.FindObjectsOfType<BattleTroopDrag>().Single();
		Assert.Equal(new[] { 1, 0 }, new[] { placed.battlePos.row, placed.battlePos.col });
		Drag("troop_drag", "panelRemove");
		Until(() => false, 1);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<BattleTroopDrag>());
		Assert.Equal("3", Text("_TxtNumber"));
	}

	[Fact]
	public void FightAttackHistoryReplayAndRevenge()
	{
		Arena("fighter");
		Tap("ButtonAuto");
		Board();
		AvatarGame enemy = GameObject.Find("avatarEnemy").GetComponent<AvatarGame>();
		Assert.NotEqual("", enemy.txtUserName.text);
		Assert.Equal(BattleUtils.enemyInfo.name, enemy.txtUserName.text);
		Assert.True(BattleUtils.matchInfo.winCoins > 0);
		Assert.Equal(BattleUtils.matchInfo.winCoins.ToString(), Text("txtWinCoin"));
		string opponent = enemy.txtUserName.text;

		// Attack: the online fight runs at the game's top speed to its end, then a tap goes back to the arena.
		Tap("ButtonAttack");
		Scene("MainGameScene");
		Assert.True(Until(() => Host.Find("_ButtonSpeed") != null));
		Tap("_ButtonSpeed");
		Tap("_ButtonSpeed");
		Assert.True(Until(() => GameManager.GetInstance.popupWin.activeSelf || GameManager.GetInstance.popupLose.activeSelf, 40, 0), "fight did not end");
		bool won = GameManager.GetInstance.popupWin.activeSelf;
		if (won)
			Assert.True(Until(() => { Host.Tap("_PopupFinish"); return Application.loadedLevelName == "BattleScene"; }), "no way back");
		else
			Tap("btnContinue");
		Scene("BattleScene");

		// History lists the fight that the client sent; replay and revenge start.
		Assert.True(Until(() => Host.Find("ButtonHistory") != null && Host.Find("1_2") != null));
		Tap("ButtonHistory");
		Scene("HistoryScene");
		Assert.True(Until(() => Host.Find("itemHistory(Clone)") != null), "no history");
		BattleItemHistory row = Host.Find("itemHistory(Clone)").GetComponent<BattleItemHistory>();
		Assert.Equal(opponent, row.historyItem.oppName);
		Assert.Equal(won ? 1 : 0, row.historyItem.isWin);
		Tap("buttonReplay");
		Scene("MainGameScene");
		Assert.True(BattleFight.IsPlayHistory);

		Assert.True(Until(() => Host.Find("ButtonHome(Clone)") != null), "no replay");
		Tap("ButtonHome(Clone)");
		Scene("BattleScene");
		Assert.True(Until(() => Host.Find("1_2") != null));
		Tap("ButtonHistory");
		Scene("HistoryScene");
		Assert.True(Until(() => Host.Find("itemHistory(Clone)") != null), "no history");
		Tap("buttonRevenge");
		Scene("MainGameScene");
		Assert.True(BattleHistoryFight.IsRevenge);
		Assert.Equal(opponent, BattleUtils.enemyInfo.name);
	}

	static int ActiveEnemyBullets()
	{
		return Engine.SceneObjects.Count(go => go.activeInHierarchy && go.name.Contains("_enm_bullet"));
	}

	// With no troop of the player's placed, the opponent's troops walk up to the player's castle
	// and each bullet that hits it is taken back, until the castle falls and the fight is lost.
	[Fact]
	public void UndefendedFightEndsWhenTheOpponentsTakeTheCastle()
	{
		// A server of its own, whose only opponents are its data file's, each with troops placed.
		using OnlineServer own = new OnlineServer();
		port = own.Port;
		Arena("undefended");
		Board();
		Tap("ButtonAttack");
		Scene("MainGameScene");
		Assert.True(Until(() => GameManager.GetInstance != null && GameManager.GetInstance.castleTroop.hpCastle > 0));
		float full = GameManager.GetInstance.castleTroop.hpCastle;

		Assert.True(Until(() => GameManager.GetInstance.castleTroop.hpCastle < full, 60, 0), "the castle is never hit");
		Assert.True(ActiveEnemyBullets() <= Engine.SceneObjects.Count(go => go.activeInHierarchy && go.name.Contains("_enm(Clone)")));
		Assert.True(Until(() => GameManager.GetInstance.popupLose.activeSelf, 60, 0), "the fight did not end");
		Assert.Equal(0, ActiveEnemyBullets());
	}

	// Stone throwers placed in the arena (column 1, rows 0 and 2) lob their shots onto the
	// opponent's units, whose hp bars show the hit: the player has no other unit to hurt them.
	[Fact]
	public void PlacedStoneThrowersHurtTheOpponentsUnits()
	{
		using OnlineServer own = new OnlineServer();
		port = own.Port;
		PassedArena("thrower", army => {
			foreach (BattleData.Element cell in army.elements.Where(e => e.column == 1 && (e.row == 0 || e.row == 2)))
				cell.name = "stone_thrower";
		});
		Board();
		Tap("ButtonAttack");
		Scene("MainGameScene");

		Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<TroopAI>().Any(t => t.name.Contains("_enm(Clone)") && t.progressHp.hpBar.ClipRect.width < 1), 60, 0), "no opponent's unit is hurt");
	}

	// A new account meets the arena tutorial: the fight, then a troop of each age placed, the next
	// age between them, a placed troop taken off and the fight button; the server then keeps it as
	// passed, and the next visit shows no tutorial.
	[Fact]
	public void ArenaTutorialRunsFromTheNewAccountToItsEnd()
	{
		using OnlineServer own = new OnlineServer();
		port = own.Port;
		Arena("pupil");
		TutorialGameManager tutorial = null;
		Assert.True(Until(() => (tutorial = TutorialGameManager.GetInstance) != null && tutorial.txtDescription.text == "Welcome to battle arena"), "no welcome");
		Assert.True(Until(() => tutorial.arrow.gameObject.activeSelf), "no arrow");
		Tap("ButtonFight");
		Scene("BoardScene");
		Assert.True(Until(() => Host.Find("arrowNGUI(Clone)") != null && Host.Find("arrowNGUI(Clone)").transform.parent.name == "ButtonAttack"), "no arrow on the attack");
		Tap("ButtonAttack");
		Scene("MainGameScene");
		Assert.True(Until(() => Host.Find("btnContinue") != null, 150, 0), "the fight did not end");
		Tap("btnContinue");
		Scene("BattleScene");

		tutorial = null;
		Assert.True(Until(() => (tutorial = TutorialGameManager.GetInstance) != null && tutorial.handDrag.activeSelf), "no hand on the bow man");
		Drag("bow_man(Clone)_icon", "1_0");
		Assert.True(Until(() => tutorial.arrow.gameObject.activeSelf), "no arrow on the next age");
		Tap("ButtonNext");
		Assert.True(Until(() => tutorial.handDrag.activeSelf), "no hand on the axe man");
		Drag("axe_man(Clone)_icon", "1_3");
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BattleTroopDrag>().Length);
		Assert.True(Until(() => tutorial.handDrag.activeSelf), "no hand on the placed troop");
		Drag(UnityEngine.Object.FindObjectsOfType<BattleTroopDrag>()[0].name, "panelRemove");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<BattleTroopDrag>());
		Assert.True(Until(() => tutorial.arrow.gameObject.activeSelf), "no arrow on the fight");
		Assert.True(TutorialGameManager.GetPassTutorial(TutorialGameManager.TUTORIAL_BATTLE));
		Tap("ButtonFight");
		Scene("BoardScene");

		Arena("pupil");
		Until(() => false, 2);
		Assert.Equal(1, BattleManager.GetInstance.battleDataMain.pass_tutorial);
		Assert.Null(Host.Find("_Tutorial(Clone)"));
	}

	// An account past the arena tutorial, as its end leaves it: the army JSON marked as passed,
	// with the change given, kept and sent with the next search.
	void PassedArena(string login, Action<BattleData> change = null)
	{
		Arena(login);
		BattleManager.GetInstance.battleDataMain.pass_tutorial = 1;
		if (change != null)
			change(BattleManager.GetInstance.battleDataMain);
		BattleUtils.GetInstance.SaveChange(BattleManager.GetInstance.battleDataMain);
		ClientConnection.GetInstance.SaveBattle();
		Until(() => false, 1);
		Arena(login);
	}

	// On the board, the next button pays the search and shows the next opponent, or says there are
	// too few coins; the back button leaves the board for the arena.
	[Fact]
	public void BoardNextPaysForTheNextOpponentAndBackReturnsToTheArena()
	{
		PassedArena("searcher");
		Board();
		string first = BattleUtils.enemyInfo.name;
		int coins = GameSharePref.GetCurrentCoins();
		BattleUtils.matchInfo = null;

		Tap("ButtonNext");
		Assert.Equal(coins - BattleUtils.GetInstance.GetFindCost(), GameSharePref.GetCurrentCoins());
		Assert.True(Until(() => BattleUtils.matchInfo != null), "no next opponent");
		Assert.NotEqual(first, BattleUtils.enemyInfo.name);

		GameSharePref.SaveCurrentCoins(10);
		Assert.Contains(Language.NOT_ENOUGHT_COINS, TestClient.Run("tap ButtonNext", "show"));
		Assert.Equal(10, GameSharePref.GetCurrentCoins());

		Tap("ButtonBack");
		Scene("BattleScene");
	}

	[Fact]
	public void ProfileShowsAccountAndKeepsName()
	{
		Arena("profile");
		Tap("ButtonAvatar");
		PopupBattleAccInformation popup = null;
		Assert.True(Until(() => (popup = PopupBattleAccInformation.GetInstance) != null && popup.gameObject.activeInHierarchy), "no profile");
		Assert.Equal("100", popup.txtMorale.text);
		Assert.Equal("1", popup.txtLevel.text);
		Assert.Equal("0/0", popup.txtAttack.text);
		Assert.Equal("US", popup.txtLocation.text);

		// No name yet: the text box takes one typed and sent.
		Engine.Step();
		Tap("buttonInputName");
		Assert.True(TextInput.Instance.IsShowing());
		Host.Execute("type Tester", TextWriter.Null);
		Host.Execute("gui Send", TextWriter.Null);
		Assert.False(TextInput.Instance.IsShowing());
		Until(() => false, 1);

		Arena("profile");
		Assert.Equal("Tester", BattleUtils.userInfo.name);
		Tap("ButtonAvatar");
		Assert.True(Until(() => PopupBattleAccInformation.GetInstance != null && PopupBattleAccInformation.GetInstance.gameObject.activeInHierarchy), "no profile");
		Assert.Equal("Tester", PopupBattleAccInformation.GetInstance.txtUserName.text);
		Assert.False(PopupBattleAccInformation.GetInstance.buttonInputName.gameObject.activeSelf);
	}

	[Fact]
	public void RanksOpenWithStoredAccountsInOrder()
	{
		Launch("ranker");
		Tap("rankButton");
		Scene("RankScene");
		TabItem coins = GameObject.Find("RankManager").GetComponent<RankManager>().tabItem[0];
		Assert.True(Until(() => coins.grid.GetComponentsInChildren<DRankItem>().Length > 0), "no ranks");
		DRankItem[] rows = coins.grid.GetComponentsInChildren<DRankItem>();
		int[] figures = rows.Select(r => int.Parse(r.userCoin.text)).ToArray();
		Assert.Equal(figures.OrderByDescending(c => c), figures);
		Assert.Contains(rows, r => r.userName.text == "Player " + BattleUtils.userInfo.userId);
		Assert.Equal("Player " + BattleUtils.userInfo.userId, coins.myName.text);
	}

	// Each rank tab shows its own table.
	[Fact]
	public void SecondRankTabShowsTheOtherTable()
	{
		Launch("tabs");
		Tap("rankButton");
		Assert.True(Until(() => Host.Find("RankManager") != null && Host.Find("rankItem(Clone)") != null), "no ranks");
		TabItem[] tabs = Host.Find("RankManager").GetComponent<RankManager>().tabItem;
		Assert.Contains("description: " + tabs[0].description.text, TestClient.Run("show"));

		string shown = TestClient.Run("tap tab2", "show");
		Assert.Contains("description: " + tabs[1].description.text, shown);
		Assert.DoesNotContain("description: " + tabs[0].description.text, shown);
	}

	// A fresh install on this device (no saved data, so the server knows it by its imei) up to the
	// game state that the server sends back.
	void Reinstall()
	{
		Launch(null);
		Assert.True(Until(() => GameSharePref.GetGameStateInfo() != string.Empty), "no game state");
	}

	// The game state that the client uploads comes back to a new install on the same device.
	[Fact]
	public void ReinstallGetsBackUploadedStarsCoinsAndTroopLevels()
	{
		Reinstall();
		GameSharePref.SaveLevelStar(1, 3);
		GameSharePref.SaveLevelStar(2, 2);
		GameSharePref.SaveMaxCurrentLevel(2);
		GameSharePref.SaveCurrentCoins(345);
		GameSharePref.SetTroopUpgradeLevel("bow_man", 3);
		Until(() => false, 1);

		Reinstall();
		Assert.True(Until(() => GameSharePref.GetCurrentCoins() == 345), "not restored");
		Assert.Equal(3, GameSharePref.GetLevelStar(1));
		Assert.Equal(2, GameSharePref.GetLevelStar(2));
		Assert.Equal(5, GameSharePref.GetTotalStar());
		Assert.Equal(3, GameSharePref.GetTroopUpgradeLevel("bow_man"));
	}
}
