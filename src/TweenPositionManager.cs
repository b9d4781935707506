using UnityEngine;

/// <summary>
/// Slides a panel in or out: plays the TweenPositions on this object forward to show it and in
/// reverse to hide it.
/// </summary>
public class TweenPositionManager : MonoBehaviour {

	public void StartShowAnimation()
	{
		foreach (TweenPosition tween in GetComponents<TweenPosition>()) {
			tween.PlayForward();
		}
	}

	public void StartHideAnimation()
	{
		foreach (TweenPosition tween in GetComponents<TweenPosition>()) {
			tween.PlayReverse();
		}
	}
}
