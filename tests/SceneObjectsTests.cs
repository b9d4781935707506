using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using RenbeDor;
using UnityEngine;
using Xunit;

// The jobs that need the scene objects the scripts expect: the map's stars, the book's tutorial and
// boosts, the download scene; through the host's commands, with no game server.
public class SceneObjectsTests : IDisposable
{
	static readonly FieldInfo serverPort = typeof(RenbeDorSettings).GetField("serverPort", BindingFlags.NonPublic | BindingFlags.Instance);

	readonly int settingsPort = RenbeDorSettings.ServerPort;

	public SceneObjectsTests()
	{
		string folder = Path.Combine(Path.GetTempPath(), "sceneobjects-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		// The client is pointed at a port where nothing listens.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		serverPort.SetValue(RenbeDorSettings.Instance, ((IPEndPoint)listener.LocalEndpoint).Port);
		listener.Stop();
		ConnectionManager.Instance.isOnline = false;
		if (ConnectionManager.Instance.isStarted)
			ConnectionManager.Instance.Start(RenbeDorSettings.ServerIP, RenbeDorSettings.ServerPort);
	}

	// The settings get their port back; the connection thread stays on the closed port.
	public void Dispose()
	{
		Engine.Reset();
		serverPort.SetValue(RenbeDorSettings.Instance, settingsPort);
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

// Ranks against the game server's stand-in: each tab shows its own table.
public class RankTabsTests : IClassFixture<OnlineServer>, IDisposable
{
	static readonly FieldInfo portField = typeof(RenbeDorSettings).GetField("serverPort", BindingFlags.NonPublic | BindingFlags.Instance);
	static readonly FieldInfo streamField = typeof(ConnectionManager).GetField("stream", BindingFlags.NonPublic | BindingFlags.Instance);

	readonly int settingsPort = RenbeDorSettings.ServerPort;

	public RankTabsTests(OnlineServer server)
	{
		string folder = Path.Combine(server.Folder, "ranks");
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetString("username", "tabs");
		portField.SetValue(RenbeDorSettings.Instance, server.Port);
	}

	// Ends the client as OnlineTests does: its connection, its statics, the threads pointed at a closed port.
	public void Dispose()
	{
		ConnectionManager.Instance.isOnline = false;
		ConnectionManager.Instance.isReceivedUserInfo = false;
		Stream stream = (Stream)streamField.GetValue(ConnectionManager.Instance);
		if (stream != null)
			stream.Close();
		Engine.Reset();
		RenbeDorContext.listMI.Clear();
		BattleUtils.userInfo = null;
		if (RenbeDorContext.pingT != null)
			RenbeDorContext.pingT.Exit();
		RenbeDorContext.pingT = null;
		portField.SetValue(RenbeDorSettings.Instance, settingsPort);
		ConnectionManager.Instance.Start("127.0.0.1", 1);
		ConnectionManager.Instance.lastPingReceivedTime = long.MaxValue / 2;
	}

	// Steps frames, giving the connection thread real time, until done or 15 s are up.
	static bool Until(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(15);
		while (!done() && DateTime.Now < end) {
			Engine.Step();
			Thread.Sleep(5);
		}
		return done();
	}

	static string Show()
	{
		StringWriter output = new StringWriter();
		Host.Execute("show", output);
		return output.ToString();
	}

	[Fact]
	public void SecondTabShowsTheOtherTable()
	{
		Host.Start();
		Assert.True(Until(() => BattleUtils.userInfo != null && Application.loadedLevelName == "HomeScene"), "no login");
		Host.Tap("rankButton");
		Assert.True(Until(() => Host.Find("RankManager") != null && Host.Find("rankItem(Clone)") != null), "no ranks");
		TabItem[] tabs = Host.Find("RankManager").GetComponent<RankManager>().tabItem;
		Assert.Contains("description: " + tabs[0].description.text, Show());

		Host.Execute("tap tab2", new StringWriter());
		string shown = Show();
		Assert.Contains("description: " + tabs[1].description.text, shown);
		Assert.DoesNotContain("description: " + tabs[0].description.text, shown);
	}
}
