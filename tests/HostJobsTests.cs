using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RenbeDor;
using UnityEngine;
using Xunit;

// Issue 6: each job reached through the host as the player joins it (the host's scene and prefab
// lists, its commands, frames stepped).
public class HostJobsTests : IDisposable
{
	static readonly FieldInfo serverPort = typeof(RenbeDorSettings).GetField("serverPort", BindingFlags.NonPublic | BindingFlags.Instance);
	static readonly string folder = Path.Combine(Path.GetTempPath(), "hostjobs-" + Guid.NewGuid().ToString("N"));

	int settingsPort;

	public HostJobsTests()
	{
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		BattleFight.IsFightOnline = false;
		TutorialGameManager.isRun = false;
		settingsPort = RenbeDorSettings.ServerPort;
		NoServer();
	}

	public void Dispose()
	{
		Engine.Reset();
		BattleFight.IsFightOnline = false;
		TutorialGameManager.isRun = false;
		// The settings and the connection thread go back to the settings' server.
		serverPort.SetValue(RenbeDorSettings.Instance, settingsPort);
		if (ConnectionManager.Instance.isStarted)
			ConnectionManager.Instance.Start(RenbeDorSettings.ServerIP, settingsPort);
	}

	// The client is pointed at a port where nothing listens, so no game server takes part.
	static void NoServer()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		serverPort.SetValue(RenbeDorSettings.Instance, port);
		ConnectionManager.Instance.isOnline = false;
		if (ConnectionManager.Instance.isStarted)
			ConnectionManager.Instance.Start(RenbeDorSettings.ServerIP, port);
	}

	static string Run(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
			Host.Execute(line, output);
		return output.ToString();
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

	// Level 1 from home: map, level file, briefing, start, then the battle to its popup.
	[Fact]
	public void PlayOpensLevel1WhoseBattleEndsInAPopup()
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

		Run("tap buttonPlay", "wait 12");
		Assert.True(game.gameTimer > 0);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<TroopAI>(), t => t.gameObject.activeInHierarchy && t.nickName == "e_01");

		// The battle runs on (at most 200 s of game time) until the finish or lose popup shows.
		for (int i = 0; i < 40 && Host.Find("_PopupFinish") == null && Host.Find("_PopupLose") == null; i++)
			Engine.Run(5);
		Assert.True(Host.Find("_PopupFinish") != null || Host.Find("_PopupLose") != null, Run("show"));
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
	public void ShopShowsCoinsAndGems()
	{
		StartAtHome();
		GameSharePref.SaveCurrentCoins(70);

		string shown = Run("tap shopButton", "show");
		Assert.Contains("currentCoins: 70", shown);
		Assert.Contains("currentGems: 0", shown);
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
}
