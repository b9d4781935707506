using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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
