using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using RenbeDor;
using UnityEngine;
using Xunit;

// Home's Facebook invite and share, offline: each ends in a notice of the Facebook stand-in's answer.
public class FacebookInviteAndShareTests : IDisposable
{
	static readonly FieldInfo serverPort = typeof(RenbeDorSettings).GetField("serverPort", BindingFlags.NonPublic | BindingFlags.Instance);

	int settingsPort;

	public FacebookInviteAndShareTests()
	{
		string folder = Path.Combine(Path.GetTempPath(), "facebook-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		// No game server: a port where nothing listens.
		settingsPort = RenbeDorSettings.ServerPort;
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		serverPort.SetValue(RenbeDorSettings.Instance, port);
		ConnectionManager.Instance.isOnline = false;
		if (ConnectionManager.Instance.isStarted)
			ConnectionManager.Instance.Start(RenbeDorSettings.ServerIP, port);
		Host.Start();
		Host.RunFrames(Host.SECONDS_PER_COMMAND);
	}

	public void Dispose()
	{
		Engine.Reset();
		serverPort.SetValue(RenbeDorSettings.Instance, settingsPort);
		if (ConnectionManager.Instance.isStarted)
			ConnectionManager.Instance.Start(RenbeDorSettings.ServerIP, settingsPort);
	}

	static string Run(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
			Host.Execute(line, output);
		return output.ToString();
	}

	[Fact]
	public void InviteEndsInNotAvailableNotice()
	{
		Assert.Contains("NotificationText: Network is not available", Run("tap inviteButton", "show"));
	}

	[Fact]
	public void ShareEndsInFacebookNotAvailableNotice()
	{
		Assert.Contains("NotificationText: Facebook is not available", Run("tap shareButton", "show"));
	}
}

// The game state that the client uploads to the server stand-in, and its restore.
public class CloudSaveTests : IClassFixture<OnlineServer>, IDisposable
{
	static readonly FieldInfo streamField = typeof(ConnectionManager).GetField("stream", BindingFlags.NonPublic | BindingFlags.Instance);
	static readonly FieldInfo portField = typeof(RenbeDorSettings).GetField("serverPort", BindingFlags.NonPublic | BindingFlags.Instance);

	private readonly OnlineServer server;

	public CloudSaveTests(OnlineServer server)
	{
		this.server = server;
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(server.Folder, "client"));
		Directory.CreateDirectory(Path.Combine(server.Folder, "client"));
		Quit();
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		Quit();
		if (RenbeDorContext.pingT != null)
			RenbeDorContext.pingT.Exit();
		RenbeDorContext.pingT = null;
		ConnectionManager.Instance.Start("127.0.0.1", 1);
		ConnectionManager.Instance.lastPingReceivedTime = long.MaxValue / 2;
	}

	// Ends the client as a closed app would: its objects, its connection and its queued messages.
	static void Quit()
	{
		ConnectionManager.Instance.isOnline = false;
		ConnectionManager.Instance.isReceivedUserInfo = false;
		Stream stream = (Stream)streamField.GetValue(ConnectionManager.Instance);
		if (stream != null)
			stream.Close();
		Engine.Reset();
		RenbeDorContext.listMI.Clear();
		BattleUtils.userInfo = null;
	}

	// A fresh install on this device (no saved data, so the server knows it by its imei) up to the state the server sends back.
	void Install()
	{
		Quit();
		PlayerPrefs.DeleteAll();
		portField.SetValue(RenbeDorSettings.Instance, server.Port);
		Host.Start();
		Assert.True(Until(() => GameSharePref.GetGameStateInfo() != string.Empty), "no game state");
	}

	static bool Until(Func<bool> done, double seconds = 15)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done()) {
			if (watch.Elapsed.TotalSeconds > seconds)
				return false;
			Engine.Step();
			Thread.Sleep(5);
		}
		return true;
	}

	[Fact]
	public void ReinstallGetsBackUploadedStarsCoinsAndTroopLevels()
	{
		Install();
		GameSharePref.SaveLevelStar(1, 3);
		GameSharePref.SaveLevelStar(2, 2);
		GameSharePref.SaveMaxCurrentLevel(2);
		GameSharePref.SaveCurrentCoins(345);
		GameSharePref.SetTroopUpgradeLevel("bow_man", 3);
		Until(() => false, 1);

		Install();
		Assert.True(Until(() => GameSharePref.GetCurrentCoins() == 345), "not restored");
		Assert.Equal(3, GameSharePref.GetLevelStar(1));
		Assert.Equal(2, GameSharePref.GetLevelStar(2));
		Assert.Equal(5, GameSharePref.GetTotalStar());
		Assert.Equal(3, GameSharePref.GetTroopUpgradeLevel("bow_man"));
	}

	[Fact]
	public void RestoreKeepsTheLevelOfTroopsItDoesNotList()
	{
		GameSharePref.ParseFromJsonAndSaveToPref("{\"version\":4,\"currentMaxLevel\":1,\"levelStar\":{\"starLevel1\":1},\"oldLevelStar\":{},\"updatedTroops\":{\"upgradeTroopclub_man\":2}}");
		Assert.Equal(2, GameSharePref.GetTroopUpgradeLevel("club_man"));
		Assert.Equal(1, GameSharePref.GetTroopUpgradeLevel("axe_man"));
	}
}
