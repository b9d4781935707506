using System;
using UnityEngine;
using Xunit;

// Popups, counters, timers and avatars: the finish-now price, the counting labels of the end popup,
// the shared dialog, the progress bars and the text entry popup.
public class PopupTests : IDisposable
{
	public PopupTests()
	{
		TestClient.NewPrefs("popups");
		TestClient.Quit();
		TestClient.PointAt();
		Host.Setup();
	}

	public void Dispose()
	{
		TestClient.Quit();
	}

	// With no gems the queued troops' price shows the button disabled; once the queue has run out,
	// the price is worked out again (nothing to pay) and the button shows enabled.
	[Fact]
	public void FinishNowPriceFollowsTheQueueAfterThePlayerCouldNotPay()
	{
		GameSharePref.SaveMaxCurrentLevel(2);
		Host.Start();
		TestClient.Run("wait 1", "tap playButton", "wait 1", "tap level2", "wait 6", "tap buttonPlay");
		Assert.True(TestClient.UntilGameTime(() => GameManager.GetInstance.gameTimer > 0, 10));
		GameManager.GetInstance.totalGems = 0;
		ButtonFinishNow button = Host.Find("_ButtonFinishNow").GetComponent<ButtonFinishNow>();
		tk2dSprite sprite = button.GetComponent<tk2dSprite>();
		int enabled = sprite.spriteId;
		TroopIconHandler bow = Host.Find("bow_man(Clone)001").GetComponent<TroopIconHandler>();

		TestClient.Run("tap bow_man(Clone)001", "tap _ButtonAdd", "tap _ButtonAdd", "wait 1");
		Assert.True(bow.numberBuyTroop > 0);
		Assert.NotEqual("0", button.textGems.text);
		Assert.NotEqual(enabled, sprite.spriteId);

		Assert.True(TestClient.UntilGameTime(() => bow.numberBuyTroop == 0, 60));
		TestClient.Run("wait 1");
		Assert.Equal("0", button.textGems.text);
		Assert.Equal(enabled, sprite.spriteId);
	}

	static NumberWheel Counter(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent == null ? null : parent.transform;
		go.AddComponent<UILabel>();
		return go.AddComponent<NumberWheel>();
	}

	// A target with a fraction counts up to its whole part, stops there and calls back.
	[Fact]
	public void CounterWithAFractionalTargetStopsAndCallsBack()
	{
		NumberWheel counter = Counter("txtCoin", null);
		bool done = false;

		counter.UpdateText(12.5f, () => done = true);
		Engine.Run(5f);

		Assert.True(done);
		Assert.Equal("12", counter.GetComponent<UILabel>().text);
	}

	// The finish popup of a fight played again from the history counts the morale, then lets a tap
	// through and says so.
	[Fact]
	public void FinishPopupOfAHistoryFightLetsATapThrough()
	{
		GameObject go = new GameObject("_PopupFinish");
		PopupFinish finish = go.AddComponent<PopupFinish>();
		finish.txtCoin = Counter("txtCoin", go);
		finish.txtMorale = Counter("txtMorale", go);
		Engine.FillPlaceholders(go);
		finish.txtInfoTouch.SetActive(false);
		BattleFight.IsFightOnline = true;
		BattleFight.IsPlayHistory = true;
		BattleUtils.enemyInfo = new BattleUserInfo { morale = 7 };

		finish.Show();
		Engine.Run(4f);

		Assert.Equal("7", finish.txtMorale.GetComponent<UILabel>().text);
		Assert.True(finish.isTouch);
		Assert.True(finish.txtInfoTouch.activeSelf);
	}

	// A dialog shown again just before its close tween ends stays open with the new message.
	[Fact]
	public void DialogShownAsItsCloseTweenEndsStaysOpen()
	{
		PriraDor.PopupSystem popup = PriraDor.PopupSystem.Instance;
		popup.ShowPopupInform("Inform", "first");
		Engine.Run(1f);
		popup.HidePopup();
		Engine.Run(0.22f);

		popup.ShowPopupInform("Inform", "second");
		Engine.Run(1f);

		Assert.True(popup.gameObject.activeSelf);
		Assert.True(popup.IsShow());
		Assert.Equal("second", popup.message.text);
	}

	// Run again while a cycle runs: the bar still takes its whole time to fill before the callback.
	[Fact]
	public void ProgressBarRunAgainStillTakesItsTime()
	{
		GameObject go = new GameObject("progressBar");
		go.SetActive(false);
		ProgressBarTimer bar = go.AddComponent<ProgressBarTimer>();
		bar.energyBar = go.AddComponent<tk2dClippedSprite>();
		go.SetActive(true);
		int ends = 0;

		bar.Run(1f, callback => { ends++; callback.Stop(); });
		bar.Run(1f);
		Engine.Run(0.75f);
		Assert.Equal(0, ends);
		Engine.Run(0.5f);
		Assert.Equal(1, ends);
	}

	// The text entry popup, once shown and hidden, is the one used again, not a new copy.
	[Fact]
	public void TextInputHiddenOnceIsUsedAgain()
	{
		TextInput input = TextInput.Instance;
		input.ShowTextBox("Input Name", null);
		Engine.Step();
		input.HideTextBox();

		Assert.Same(input, TextInput.Instance);
		Assert.Single(Engine.SceneObjects, go => go.GetComponent<TextInput>() != null);
	}
}
