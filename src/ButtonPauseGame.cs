/*
 * Opens the pause popup through the game manager when pressed.
 */
using UnityEngine;

public class ButtonPauseGame : ButtonBase {
	
	public override void OnClick (tk2dButton source)
	{
		GameManager.GetInstance.ShowPoupPause();
	}
}
