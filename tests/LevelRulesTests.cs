/*
 * Tests for level generation from a fixed template, for levels opened through the map, and for the
 * tutorials and spell stock. Each test starts from its own prefs store, and Dispose quits the
 * client. Generate varies only the mode, the troops per age, the enemy ratios and the series and
 * group arrays. OpenLevel drives the host from home through the map to a level's briefing, and the
 * level tests start from there.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Levels as they are generated and loaded, the campaign and book tutorials, and the spells' stock.
public class LevelRulesTests : IDisposable
{
	/// <summary>
	/// The prefs store is replaced before the quit, so each test starts the client without data
	/// saved by another test.
	/// </summary>
	public LevelRulesTests()
	{
		TestClient.NewPrefs("levelrules");
		TestClient.Quit();
		TestClient.PointAt();
	}

	public void Dispose()
	{
		TestClient.Quit();
	}

	// A level 1 template of LevelLoader.CreateLevel: four ages of troops, no defences, two tasks.
	static LevelData Generate(int mode, int[] ageTroops, float[] ratios, int[] seriesRows, int[] groupCols)
	{
		int[] none = new int[0];
		// One time per group column keeps these arrays the same length as groupCols; with
		// groupCols {3}, times is {1f} and the counts array is {2}.
		float[] times = groupCols.Select(c => 1f).ToArray();
		return LevelLoader.CreateLevel(1, 0, mode, 250, 20, 7, "Hill", false, true, 500, 600, 0f, 0f, 0f, 0f,
			new string[0], new float[0], none, none, none, none,
			ageTroops, new float[] { 4f, 4f, 4f, 4f }, ratios, new int[] { 1, 2 }, new int[] { 300, 3 },
			none, none, none, 0f, none, none, none, 0f, none, none, none, 0f, none, none, none, 0f,
			none, none, none, 0f, none, none, none, 0f, none, none, none, 0f, none, none, none, 0f,
			seriesRows, groupCols, groupCols.Select(c => 2).ToArray(), times, times);
	}

	[Fact]
	public void GeneratedDefenceLevelScalesEachAgeByItsOwnEnemyRatio()
	{
		LevelData level = Generate(LevelConfig.MODE_QUICK, new int[] { 4, 2, 2, 2 }, new float[] { 1f, 2f, 3f, 0.5f }, new int[0], new int[0]);

		// Each age's troops times its ratio: 4×1 + 2×2 + 2×3 + 2×0.5 = 4 + 4 + 6 + 1 = 15 enemies.
		Assert.Equal(4 + 4 + 6 + 1, level.enemies.Length);
	}

	[Fact]
	public void GeneratedWatchLevelKeepsEveryTroopBesideItsAgeMarkers()
	{
		LevelData level = Generate(LevelConfig.MODE_AUTO, new int[] { 2, 1, 1, 1 }, new float[] { 1f, 1f, 1f, 1f }, new int[0], new int[0]);

		// The troops per age, 2+1+1+1, give five buy traces that name a unit; the four ages give
		// three upgrade traces between them.
		Assert.Equal(5, level.recruitTraces.Count(r => r.action == AutoModeManager.BUY_TROOP && r.unitName != null));
		Assert.Equal(3, level.recruitTraces.Count(r => r.action == AutoModeManager.UPGRADE));
	}

	[Fact]
	public void GeneratedGroupLevelPlacesAGroupOnTheFiveSeriesRows()
	{
		LevelData level = Generate(LevelConfig.MODE_NORMAL, new int[] { 1, 1, 1, 1 }, new float[] { 1f, 1f, 1f, 1f }, new int[] { 0, 1, 2, 3, 4 }, new int[] { 3 });

		// The expected rows are the series rows 0 to 4, negated and in order; the assertion also
		// requires exactly five enemies.
		Assert.Equal(new int[] { 0, -1, -2, -3, -4 }, level.enemies.Select(e => e.spawnPos.row));
	}

	[Fact]
	public void InstructorSlidesOutAndCallsBack()
	{
		Instructor instructor = new GameObject("instructor").AddComponent<Instructor>();
		bool done = false;

		instructor.HideToLeft(() => done = true);
		// One second of engine time must be enough for the slide to finish and run the callback.
		Engine.Run(1);
		Assert.True(done);
	}

	[Fact]
	public void LiftedTutorialTargetKeepsItsColliderCentreInXAndY()
	{
		BoxCollider box = new GameObject("target").AddComponent<BoxCollider>();
		box.center = new Vector3(0.5f, 0.25f, 0f);
		TutorialGameManager tutorial = new GameObject("_Tutorial").AddComponent<TutorialGameManager>();

		tutorial.ChangeZBoxCollider("target");
		// Only z moves, to Z_INDEX_BOX_CHANGE; x and y keep the collider's centre.
		Assert.Equal(new Vector3(0.5f, 0.25f, TutorialGameManager.Z_INDEX_BOX_CHANGE), box.center);
	}

	// A book tutorial of three steps, the third with a line of the instructor, and no instructor
	// actions: each click highlights the next step's button, and the third comes with its line.
	[Fact]
	public void TutorialStepClickHighlightsTheNextButtonWithItsDialogue()
	{
		// Set before the first Engine.Run, so that the manager starts the tutorial when it first
		// runs.
		GameSharePref.SetUpdateTutorial(true);
		GameObject root = new GameObject("root");
		TutorialManager tutorial = Make.Add<TutorialManager>("TutorialManager", root);
		tutorial.buttons = new UIButton[3];
		for (int i = 0; i < 3; i++) {
			tutorial.buttons[i] = Make.Button("step" + i, root);
			Make.Add<UISprite>("sprite", tutorial.buttons[i].gameObject);
		}
		tutorial.MAX_STEP_TO_FINISH = 3;
		tutorial.delayTimeForButtonVisibles = new float[] { 0.5f, 0.5f, 0.5f, 0.5f };
		tutorial.arrowDirections = new ArrowDirection[3];
		// Only the third step carries a line, so the dialogue text is checked after the third
		// step.
		tutorial.messages = new string[] { "", "", "Third" };
		tutorial.instructorSide = new InstructorDirection[3];
		tutorial.instructorActions = new InstructorNextAction[0];
		tutorial.arrow = Make.Add<TweenPosition>("arrow", root).gameObject;
		tutorial.instructor = Make.Add<TweenPosition>("instructor", root);
		tutorial.transparent = Make.Obj("transparent", root);
		tutorial.messageBackground = Make.Obj("messageBackground", root);
		tutorial.conversationMessage = Make.Add<UILabel>("conversationMessage", root);
		Engine.Run(1);
		// A highlighted button is moved under the transparent object, and a click moves it back
		// under root.
		Assert.Same(tutorial.transparent.transform, tutorial.buttons[0].transform.parent);

		Assert.True(Host.Tap("step0"));
		Engine.Run(1);
		Assert.Same(root.transform, tutorial.buttons[0].transform.parent);
		Assert.Same(tutorial.transparent.transform, tutorial.buttons[1].transform.parent);

		Assert.True(Host.Tap("step1"));
		Engine.Run(2);
		Assert.Same(tutorial.transparent.transform, tutorial.buttons[2].transform.parent);
		Assert.Equal("Third", tutorial.conversationMessage.text);
	}

	// The map, then level n from it, up to its briefing.
	static void OpenLevel(int level)
	{
		// Max level 4 lets the map offer any level up to 4, so level 2 is opened as a replay.
		GameSharePref.SaveMaxCurrentLevel(4);
		Host.Start();
		Host.RunFrames(1);
		TestClient.Run("tap playButton", "wait 1", "tap level" + level, "wait 6");
		Assert.Equal("MainGameScene", Application.loadedLevelName);
	}

	[Fact]
	public void ReplayedLevelWithoutATutorialLoadsNone()
	{
		OpenLevel(2);

		Assert.False(TutorialGameManager.isRun);
		Assert.Null(Host.Find("_Tutorial"));
	}

	// Level 4's tutorial lends two fire spells to be dragged; casting one leaves the player's own.
	[Fact]
	public void Level4TutorialFireSpellLeavesThePlayersOwnStock()
	{
		// The player's own stock of 5 must still be there after the tutorial's lent spell is cast.
		GameSharePref.SaveCurrentFire(5);
		OpenLevel(4);
		TestClient.Run("tap buttonPlay");
		// Steps frame by frame, at most 2000 times, until the drag hand appears; the next
		// assertion fails if it never does.
		for (int i = 0; i < 2000 && Host.Find("handDrag") == null; i++)
			Engine.Step();
		Assert.NotNull(Host.Find("handDrag"));

		TestClient.Run("drag _MagicFire nav_gold(Clone)", "wait 1");
		// One of the two lent spells is left after the cast.
		Assert.Equal(1, Host.Find("_MagicFire").GetComponent<MagicEffectHandler>().number);
		Assert.Equal(5, GameSharePref.GetCurrentFires());
	}
}
