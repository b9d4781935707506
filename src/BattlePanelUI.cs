/*
 * Keeps the battle HUD in step with stored values: the coin and stamina labels, plus two clipped
 * bars and a label for castle HP. The HP values come either from the saved battle data or from a
 * passed BaseHP. Coin and gem changes are written to GameSharePref before any label is refreshed.
 */
using UnityEngine;
using JsonFx.Json;

public class BattlePanelUI : MonoBehaviour
{
	private static BattlePanelUI instance;

	public tk2dTextMesh txtCoin;
	public tk2dTextMesh txtStamina;
	public tk2dClippedSprite hpBar;
	public tk2dClippedSprite htBarUp;
	public tk2dTextMesh txtCastleHp;

	public static BattlePanelUI GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<BattlePanelUI>();
			}
			return instance;
		}
	}

	public int totalCoin { get; set; }
	public int totalStamina { get; set; }

	/// <summary>
	/// Saved battle data must exist, since CalBaseHP dereferences the result of GetBattleData.
	/// </summary>
	public void Init()
	{
		txtCoin.text = GameSharePref.GetCurrentCoins().ToString();
		txtStamina.text = BattleUtils.currentStamina.ToString();

		CalBaseHP();
	}

	private void CalLevel()
	{

	}

	private void CalBaseHP()
	{
		var battle = BattleUtils.GetInstance.GetBattleData();
		int current = battle.base_hp.current;
		int max = battle.base_hp.max;

		// Width is the visible fraction of the bar: current 50 of max 200 clips the lower bar to
		// 0.25, and with added 30 the upper bar shows (50+30)/200 = 0.4.
		Rect rect = new Rect(0, 0, 0, 1);
		rect.width = (float)current / max;
		hpBar.ClipRect = rect;

		Rect rectUp = new Rect(0, 0, 0, 1);
		rectUp.width = ((float)current + battle.base_hp.added) / max;
		htBarUp.ClipRect = rectUp;

		txtCastleHp.text = current.ToString();
	}

	public void UpdateCalBaseHP(BattleData.BaseHP baseHP)
	{
		int current = baseHP.current;
		int max = baseHP.max;

		Rect rect = new Rect(0, 0, 0, 1);
		rect.width = (float)current / max;
		hpBar.ClipRect = rect;

		Rect rectUp = new Rect(0, 0, 0, 1);
		rectUp.width = ((float)current + baseHP.added) / max;
		htBarUp.ClipRect = rectUp;

		txtCastleHp.text = current.ToString();
	}

	public void UpdateStamina()
	{
		txtStamina.text = BattleUtils.currentStamina.ToString();
	}

	/// <summary>
	/// coin is a delta added to the stored total; the label is then reread from storage rather than
	/// computed locally.
	/// </summary>
	public void UpdateCoins(int coin)
	{
		GameSharePref.SaveCurrentCoins(GameSharePref.GetCurrentCoins() + coin);
		txtCoin.text = GameSharePref.GetCurrentCoins().ToString();
	}

	public void UpdateTextCoin()
	{
		txtCoin.text = GameSharePref.GetCurrentCoins().ToString();
	}

	public void UpdateGems(int gem)
	{
		GameSharePref.SaveCurrentGem(GameSharePref.GetCurrentGems() + gem);
	}
}
