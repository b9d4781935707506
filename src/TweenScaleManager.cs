using UnityEngine;

/// <summary>
/// Pops a popup in or out: plays the TweenScales on this object forward to show it and in reverse
/// to hide it.
/// </summary>
public class TweenScaleManager : MonoBehaviour {

	public void StartShowAnimation()
	{
		foreach (TweenScale tween in GetComponents<TweenScale>()) {
			tween.PlayForward();
		}
	}

	public void StartHideAnimation()
	{
		foreach (TweenScale tween in GetComponents<TweenScale>()) {
			tween.PlayReverse();
		}
	}
}
