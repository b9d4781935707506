/*
 * Toggles between automatic and manual troop deployment; clicks are ignored while a history replay
 * is playing.
 */
using UnityEngine;

public class ButtonAutoDeploy : ButtonBase
{
	public tk2dTextMesh txtLabel;
	private bool IsChange;
	private ButtonSpeed buttonSpeed;

	private void Start()
	{
		buttonSpeed = FindObjectOfType<ButtonSpeed>();
	}

	public override void OnClick(tk2dButton source)
	{
		if (BattleFight.IsPlayHistory)
		{
			return;
		}

		// The first click stops auto deploy, resets game speed to 1 and, after 0.016 s, hides both
		// this button and the speed button.
		IsChange = !IsChange;
		if (IsChange)
		{
			BattleFight.GetInstance.StopTroopAuto();
			buttonSpeed.UpdateSpeed(1);
			BattleFight.GetInstance.IsAutoDeploy = false;

			Invoke("Deactive", 0.016f);
		}
		else
		{
			txtLabel.text = "Manual";
			BattleFight.GetInstance.IsAutoDeploy = true;
		}
	}

	private void Deactive()
	{
		buttonSpeed.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}
}
