/*
 * Counts a UILabel up from the last value it reached toward a running target total, one step per
 * frame, and runs the stored callback once the count reaches the target.
 */
using UnityEngine;

public class NumberWheel : MonoBehaviour 
{
	private UILabel txtScore;
	private float score;
	private bool isUpdate;
	private float total;
	private float timerTotal;
	private float currentScore;
	private System.Action action;

	void Start()
	{
		txtScore = this.GetComponent<UILabel>();
	}

	void Update () 
	{
		if (isUpdate) {
			// The lerp factor grows by 0.01 each frame, so a count takes about 100 frames however
			// large the gap is.
			timerTotal += 0.01f;
			total = (int)Mathf.Lerp(currentScore, score, timerTotal);
			txtScore.text = total.ToString();

			if (total >= (int)score) {
				timerTotal = 0;
				isUpdate = false;
				currentScore = score;	

				if (action != null) {
					action();
				}
			}
		}
	}

	public void UpdateText(float score)
	{
		UpdateText(score, null);
	}

	public void UpdateText(float score, System.Action action)
	{
		this.score += score;
		isUpdate = true;

		if (action != null) {
			this.action = action;
		}
	}
}
