using System;
using System.IO;
using System.Linq;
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
		TutorialGameManager.isRun = false;
		BattleFight.IsFightOnline = false;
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
}
