using System;
using System.IO;
using System.Reflection;
using JsonFx.Json;
using UnityEngine;
using Xunit;

// Issue 3: the troop stat table read from JSON and applied by TroopUtils, and the star rule of
// ItemTaskHandler.
public class Issue3Tests : IDisposable
{
	const string PowerJson = "{\"troop_power\":["
		+ "{\"name\":\"club_man\",\"hp\":250,\"attack\":12,\"armor\":1,\"range\":0,\"speed\":3.5,\"attack_time\":1.2,\"cooldown\":5},"
		+ "{\"name\":\"bow_man\",\"hp\":180,\"attack\":9,\"armor\":0,\"range\":4,\"speed\":3,\"attack_time\":1.5,\"cooldown\":6}]}";

	public Issue3Tests()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "issue3-" + Guid.NewGuid()));
		PlayerPrefs.DeleteAll();
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	[Fact]
	public void TroopPowerTableFromJsonIsAppliedByTroopUtils()
	{
		GameSharePref.SaveTroopPowerJson(PowerJson);

		// LoadLevelAsync's path: the prefs JSON through TroopUtils.
		var list = TroopUtils.GetAllTroopPower(GameSharePref.GetTroopPowerJson());
		TroopPower.Power club = TroopUtils.GetTroopPowerByName(list, "club_man");
		Assert.Equal(2, list.Count);
		Assert.Equal(250f, club.hp);
		Assert.Equal(1.2f, club.attack_time);
		Assert.Equal(5f, club.cooldown);
		Assert.Equal(4f, TroopUtils.GetTroopPowerByName(list, "bow_man").range);
		Assert.Null(TroopUtils.GetTroopPowerByName(list, "ninja"));
		Assert.Empty(TroopUtils.GetAllTroopPower(string.Empty));

		// As the book's upgrade does: read, raise a stat, write back with JsonWriter.
		TroopPower table = JsonReader.Deserialize<TroopPower>(GameSharePref.GetTroopPowerJson());
		table.troop_power[0].hp += 25;
		GameSharePref.SaveTroopPowerJson(JsonWriter.Serialize(table));
		list = TroopUtils.GetAllTroopPower(GameSharePref.GetTroopPowerJson());
		Assert.Equal(275f, TroopUtils.GetTroopPowerByName(list, "club_man").hp);
	}

	// A Success (RESTRICT) star is met when its condition happens; a Fail star then fails.
	[Theory]
	[InlineData(StarData.TaskType.Success, true)]
	[InlineData(StarData.TaskType.Fail, false)]
	public void StarRuleDecidesOnTaskType(StarData.TaskType type, bool met)
	{
		ItemTaskHandler handler = BossTask(type);

		Assert.Equal(met, handler.success.activeSelf);
		Assert.Equal(!met, handler.fail.activeSelf);
	}

	// A boss task (taskId 9) whose boss has died, polled once.
	static ItemTaskHandler BossTask(StarData.TaskType type)
	{
		// StarManager's Awake needs a loaded level, so it sits on an inactive object and is made
		// the singleton directly.
		var starObject = new GameObject("StarManager");
		starObject.SetActive(false);
		StarManager stars = starObject.AddComponent<StarManager>();
		typeof(StarManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, stars);
		stars.bossDie = true;

		var noticeObject = new GameObject("NoticeGame");
		noticeObject.SetActive(false);
		NoticeGame notice = noticeObject.AddComponent<NoticeGame>();
		Engine.FillPlaceholders(noticeObject);
		notice.panel01.AddComponent<tk2dSlicedSprite>();
		noticeObject.SetActive(true);

		var taskObject = new GameObject("Task");
		ItemTaskHandler handler = taskObject.AddComponent<ItemTaskHandler>();
		Engine.FillPlaceholders(taskObject);
		handler.success.SetActive(false);
		handler.fail.SetActive(false);

		handler.StartTask(new StarData { taskId = StarManager.KILL_BOSS, type = type, iconName = "boss", description = "Kill the boss" });
		Engine.Run(1.5f);
		return handler;
	}
}
