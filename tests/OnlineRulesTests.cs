using System;
using System.Globalization;
using System.IO;
using RenbeDor;
using UnityEngine;
using Xunit;

// The online rules that need no server: the board's answer to a search that found nobody, the
// stamina timer beside the wait for the network, and the expansion download's progress.
public class OnlineRulesTests : IDisposable
{
	public OnlineRulesTests()
	{
		TestClient.NewPrefs("onlinerules");
		TestClient.Quit();
		TestClient.PointAt();
	}

	public void Dispose()
	{
		TestClient.Quit();
	}

	// The server finds nobody: the board lets the player pay for another search, and stays.
	[Fact]
	public void BoardWithNoOpponentFoundSearchesAgainAndStays()
	{
		Host.Setup();
		// An army with no troop placed, as the arena saves it.
		string ages = "{\"age\":1,\"current\":30},{\"age\":2,\"current\":30},{\"age\":3,\"current\":30},{\"age\":4,\"current\":30}";
		BattleUtils.GetInstance.SaveBattle("{\"elements\":[],\"min_upgrade_age_time\":[" + ages + "],\"find_cost\":50,\"pass_tutorial\":1}");
		BattleUtils.userInfo = new BattleUserInfo();
		GameSharePref.SaveCurrentCoins(200);
		MemoryStream sent = new MemoryStream();
		TestClient.Stream.SetValue(ConnectionManager.Instance, sent);
		ConnectionManager.Instance.isOnline = true;
		ConnectionManager.Instance.isReceivedUserInfo = true;
		Application.LoadLevel("BoardScene");
		Host.RunFrames(1);
		long searched = sent.Length;
		Assert.True(searched > 0);

		ServerPacket packet = new ServerPacket(MessageExtTags.SCE_HOL_FIND_MATCH_NOT_FOUND_RSP, 0);
		packet.writeInt(MessageExtTags.CSE_HOL_FIND_MATCH_REQ);
		new SCEFindMatchNotFoundRsp(packet.toBytes()).execute();
		Assert.True(Host.Tap("ButtonNext"));
		Assert.Equal(150, GameSharePref.GetCurrentCoins());
		Assert.True(sent.Length > searched);

		Host.RunFrames(21);
		Assert.Equal("BoardScene", Application.loadedLevelName);
	}

	// Stamina that fills up while the client waits for the network leaves the wait running: with no
	// answer, online play still ends at home.
	[Fact]
	public void StaminaFullKeepsTheWaitForTheNetwork()
	{
		Host.Setup();
		StaminaTimer.stamina = new BattleData.Stamina { max_stamina = 2, stamina_refresh = 1 };
		BattleUtils.currentStamina = 1;
		BattleFight.IsFightOnline = true;
		StaminaTimer.GetInstance.StartTimer();
		StaminaTimer.GetInstance.AwaitNetwork();

		Host.RunFrames(21);
		Assert.Equal(2, BattleUtils.currentStamina);
		Assert.False(BattleFight.IsFightOnline);
		Assert.Equal("HomeScene", Application.loadedLevelName);
	}

	// The plug-in's progress has a dot, also on a device whose decimal mark is a comma.
	[Fact]
	public void DownloadProgressWithADotFillsTheBarUnderACommaCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try {
			Host.Setup();
			Application.LoadLevel("DownloadScene");
			Host.RunFrames(1);
			DownloadObb download = UnityEngine.Object.FindObjectOfType<DownloadObb>();
			download.onDownloadProgress("45.4");
			Assert.Equal(0.45f, download.LoadingBar.fillAmount, 3);
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}
}
