using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using RenbeDor;
using UnityEngine;

// The set-up that the tests share: PlayerPrefs in a folder of their own, the client's server port
// and stream, and the client's end as a closed app's.
static class TestClient
{
	public static readonly FieldInfo Stream = typeof(ConnectionManager).GetField("stream", BindingFlags.NonPublic | BindingFlags.Instance);
	public static readonly FieldInfo ServerPort = typeof(RenbeDorSettings).GetField("serverPort", BindingFlags.NonPublic | BindingFlags.Instance);

	// A new, empty PlayerPrefs folder under the temp folder, named after the tests that use it; no objects.
	public static string NewPrefs(string name)
	{
		string folder = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		return folder;
	}

	// The settings' server port, and the connection thread's when it runs; with no port, a free
	// loopback port where nothing listens, so that no game server takes part. The thread's silence
	// timer is put off until a connection sets it.
	public static void PointAt(int port = 0)
	{
		if (port == 0) {
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
		}
		ServerPort.SetValue(RenbeDorSettings.Instance, port);
		ConnectionManager.Instance.lastPingReceivedTime = long.MaxValue / 2;
		ConnectionManager.Instance.isOnline = false;
		if (ConnectionManager.Instance.isStarted)
			ConnectionManager.Instance.Start(RenbeDorSettings.ServerIP, port);
	}

	// Ends the client as a closed app would: its connection, its objects, its queued messages and the
	// statics it started with.
	public static void Quit()
	{
		ConnectionManager connection = ConnectionManager.Instance;
		connection.isOnline = false;
		connection.isReceivedUserInfo = false;
		connection.validationCode = 0;
		Stream stream = (Stream)Stream.GetValue(connection);
		if (stream != null)
			stream.Close();
		Stream.SetValue(connection, null);
		Engine.Reset();
		Time.timeScale = 1f;
		RenbeDorContext.incomingMessages.Clear();
		BattleUtils.userInfo = null;
		BattleUtils.matchInfo = null;
		BattleFight.IsFightOnline = false;
		BattleFight.IsPlayHistory = false;
		BattleHistoryFight.IsRevenge = false;
		TutorialGameManager.isRun = false;
		TutorialGameManager.battleTypeTut = 0;
		GameContext.topupUrl = null;
	}

	// After the online tests, the threads live on in the process: the ping thread stops, the
	// connection thread waits on a closed port.
	public static void EndConnection()
	{
		Quit();
		if (RenbeDorContext.pingThread != null)
			RenbeDorContext.pingThread.Exit();
		RenbeDorContext.pingThread = null;
		PointAt();
	}

	// Steps frames, giving the connection thread real time, until done or the time is up.
	public static bool Until(Func<bool> done, double seconds = 15, int sleep = 5)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done()) {
			if (watch.Elapsed.TotalSeconds > seconds)
				return false;
			Engine.Step();
			Thread.Sleep(sleep);
		}
		return true;
	}

	// Steps frames until done, or false when that many seconds of frames have passed.
	public static bool UntilGameTime(Func<bool> done, float seconds)
	{
		for (int i = 0; i * Engine.FrameTime < seconds; i++) {
			if (done())
				return true;
			Engine.Step();
		}
		return done();
	}

	// The host's commands, one a line, and what they printed.
	public static string Run(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
			Host.Execute(line, output);
		return output.ToString();
	}
}
