/*
 * On press, ends history playback, stops the battle's coroutines and reloads the battle scene.
 */
using UnityEngine;

public class ButtonBackHome : ButtonBase {
	public override void OnClick (tk2dButton source)
	{
		BattleFight.IsPlayHistory = false;
		BattleFight.GetInstance.StopAllCoroutines();
		Application.LoadLevel("BattleScene");
	}
}
