// Stand-in for NGUI's tweeners (UITweener, TweenPosition, TweenScale, TweenAlpha): linear, in game time; at the end they disable themselves and run onFinished.
using System.Collections.Generic;
using UnityEngine;

// An enabled tweener runs: after delay it moves its factor from 0 to 1 (forward) or back to 0 (reverse) over duration.
public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	bool mForward = true;
	bool mStarted;
	float mWait;

	protected abstract void OnUpdate(float factor);

	protected void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mWait = delay;
		}
		if (mWait > 0f)
		{
			mWait -= dt;
			if (mWait > 0f) return;
			dt = -mWait;
			mWait = 0f;
		}
		float step = duration > 0f ? dt / duration : 1f;
		mFactor = Mathf.Clamp01(mForward ? mFactor + step : mFactor - step);
		OnUpdate(mFactor);
		if (mForward ? mFactor >= 1f : mFactor <= 0f)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void Play()
	{
		Play(true);
	}

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	// Back to the start of the current direction, with its value applied; the delay counts again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

// Fades the widget or panel of its object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * factor;
	}
}
