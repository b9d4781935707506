/*
 * Cycles the game speed through 1, 2 and 3 by setting Time.timeScale and a static speed that other
 * code can read.
 */
using UnityEngine;

public class ButtonSpeed : ButtonBase
{
	public tk2dTextMesh txtLabel;

	private int index;
	public static int speed = 1;
	int[] speeds = { 1, 2, 3 };

	private void Start()
	{
		speed = 1;
	}

	public override void OnClick(tk2dButton source)
	{
		// The index wraps from 2 back to 0, so clicks go 2, 3, 1, 2 from the start.
		index++;
		if (index >= speeds.Length)
		{
			index = 0;
		}
		txtLabel.text = "X" + ((speeds[index] == 3) ? 4 : speeds[index]);
		speed = speeds[index];
		Time.timeScale = speeds[index];
	}

	public void UpdateSpeed(int newSpeed)
	{
		speed = newSpeed;
		Time.timeScale = newSpeed;
		txtLabel.text = "X" + newSpeed;
	}
}
