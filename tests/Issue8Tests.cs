using System;
using System.IO;
using System.Reflection;
using RenbeDor;
using UnityEngine;
using Xunit;

// Issue 8: the mended rules, through the project's own code.
public class Issue8Tests : IDisposable
{
	static readonly FieldInfo streamField = typeof(ConnectionManager).GetField("stream", BindingFlags.NonPublic | BindingFlags.Instance);

	public Issue8Tests()
	{
		if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null)
		{
			string folder = Path.Combine(Path.GetTempPath(), "issue8-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
		}
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		RenbeDorContext.listMI.Clear();
	}

	public void Dispose()
	{
		ConnectionManager.Instance.isOnline = false;
		ConnectionManager.Instance.isReceivedUserInfo = false;
		streamField.SetValue(ConnectionManager.Instance, null);
		RenbeDorContext.listMI.Clear();
		Engine.Reset();
	}

	static byte[] UserInfo(string country)
	{
		ServerPacket packet = new ServerPacket(MessageTags.SC_USER_INFO, 1);
		packet.writeUTF(country);
		return packet.toBytes();
	}

	[Fact]
	public void QueuedServerMessagesRunInArrivalOrder()
	{
		ConnectionManager.Instance.validationCode = 0;
		ByteBuffer buffer = new ByteBuffer(65000);
		buffer.add(UserInfo("VN"));
		buffer.add(UserInfo("US"));
		new GameObject("main").AddComponent<RenbeDorMain>();

		// One message a frame: the first that arrived runs first.
		Engine.Step();
		Assert.Equal("VN", RenbeDorContext.country);
		Engine.Step();
		Assert.Equal("US", RenbeDorContext.country);
	}

	[Fact]
	public void OfflineQueueIsSentOnceAfterLogin()
	{
		CSEUseGemCoinsReq.SaveJson(0, 40, "upgrade troop: archer");
		MemoryStream sent = new MemoryStream();
		streamField.SetValue(ConnectionManager.Instance, sent);
		ConnectionManager.Instance.isOnline = true;

		// The user info logs the client in, and the queued request goes to the server.
		new SCUserInfo(UserInfo("US")).execute();
		long first = sent.Length;
		Assert.True(first > 0);
		Assert.Empty(GameSharePref.GetQueueFromPreference().queueList);

		// A second login sends nothing again.
		new SCUserInfo(UserInfo("US")).execute();
		Assert.Equal(first, sent.Length);
	}
}
