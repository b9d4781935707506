using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One-shot UI effect (buy or upgrade): shows itself, replays the tweens on it, and calls back when
/// the effect has run for its duration.
/// </summary>
public class UIAnimation : MonoBehaviour {
	public float duration = 1f;

	public void Play(Action onFinish, bool hideOnFinish)
	{
		gameObject.SetActive(true);
		foreach (UITweener tween in GetComponentsInChildren<UITweener>()) {
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		StartCoroutine(WaitFinish(onFinish, hideOnFinish));
	}

	IEnumerator WaitFinish(Action onFinish, bool hideOnFinish)
	{
		yield return new WaitForSeconds(duration);
		if (hideOnFinish) {
			gameObject.SetActive(false);
		}
		if (onFinish != null) {
			onFinish();
		}
	}
}
