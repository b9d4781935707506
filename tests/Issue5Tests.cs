using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 5: entering the home screen ends the arena's online-fight state, so a campaign level then
// loads its own level file instead of level_online.
public class Issue5Tests : IDisposable
{
	public Issue5Tests()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "issue5-" + Guid.NewGuid()));
		PlayerPrefs.DeleteAll();
		Engine.Reset();
		// HomeScene as the host builds it: the HomeManager (its buttons become placeholders).
		Engine.SceneBuilder = name => {
			if (name == "HomeScene")
				new GameObject("HomeManager").AddComponent<HomeManager>();
		};
	}

	public void Dispose()
	{
		Engine.SceneBuilder = null;
		BattleFight.IsFightOnline = false;
		Engine.Reset();
	}

	[Fact]
	public void HomeAfterArenaMakesTheCampaignLevelLoadItsOwnFile()
	{
		GameSharePref.SaveCurrentLevel(3);

		// The arena starts an online fight (BattleManager calls BattleFight.Init).
		BattleFight.GetInstance.Init();
		Assert.Equal("Arena", CampaignLevel().levelName);

		Application.LoadLevel("HomeScene");
		Engine.Step();
		Engine.Step();
		Assert.Equal("HomeScene", Application.loadedLevelName);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<HomeManager>());
		Assert.False(BattleFight.IsFightOnline);

		LevelData level = CampaignLevel();
		Assert.Equal(3, level.level);
		Assert.Equal("Level 3", level.levelName);
	}

	// The level file GameManager loads on Awake (its LoadLevel; the rest of Awake needs the game world).
	static LevelData CampaignLevel()
	{
		var go = new GameObject("GameManager");
		go.SetActive(false);
		GameManager game = go.AddComponent<GameManager>();
		typeof(GameManager).GetMethod("LoadLevel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null);
		UnityEngine.Object.Destroy(go);
		return game.levelData;
	}
}
