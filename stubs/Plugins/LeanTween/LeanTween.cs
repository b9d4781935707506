// Stand-in for LeanTween (LeanTween, LTDescr, LeanTweenType): the tweens and delayed calls that src starts.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeSpring }

/// <summary>
/// Tweens run on scaled game time: after delay plus duration the transform holds the end value
/// and onComplete runs. Values move linearly on the way; easing is not applied. A looping tween
/// (clamp or ping-pong) never completes. Tweens of a destroyed object are dropped.
/// </summary>
public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LTDescr Start(GameObject gameObject, LTDescr.Kind kind, Vector3 to, float time)
	{
		tweens.RemoveAll(t => t.done);
		// Each call makes a new LTDescr that is never reused. LeanTween recycles its descriptors
		// from a fixed pool, so a reference kept there can later come to describe another tween.
		LTDescr tween = new LTDescr(gameObject, kind, to, time);
		tweens.Add(tween);
		PluginRunner.Add(tween.Step);
		return tween;
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr t in tweens)
			if (t.gameObject == gameObject && (object)t.gameObject != null)
				t.done = true;
		tweens.RemoveAll(t => t.done);
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Start(null, LTDescr.Kind.Call, Vector3.zero, delayTime).setOnComplete(callback);
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Start(gameObject, LTDescr.Kind.Move, to, time);
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		return Start(gameObject, LTDescr.Kind.MoveX, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		return Start(gameObject, LTDescr.Kind.MoveY, new Vector3(0f, to, 0f), time);
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		return Start(gameObject, LTDescr.Kind.MoveLocalX, new Vector3(to, 0f, 0f), time);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return Start(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(0f, to, 0f), time);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Start(gameObject, LTDescr.Kind.Scale, to, time);
	}
}

public class LTDescr
{
	internal enum Kind { Call, Move, MoveX, MoveY, MoveLocalX, MoveLocalY, Scale }

	internal readonly GameObject gameObject;
	internal bool done;
	readonly Kind kind;
	readonly float time;
	readonly Vector3 to;
	Vector3 from;
	float delay;
	float passed;
	bool started;
	int loop; // 0 none, 1 clamp, 2 ping-pong
	Action onComplete;

	internal LTDescr(GameObject gameObject, Kind kind, Vector3 to, float time)
	{
		this.gameObject = gameObject;
		this.kind = kind;
		this.to = to;
		this.time = time;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		return this;
	}

	public LTDescr setLoopClamp()
	{
		loop = 1;
		return this;
	}

	public LTDescr setLoopPingPong()
	{
		loop = 2;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	internal bool Step(float dt)
	{
		if (done || (kind != Kind.Call && gameObject == null)) {
			done = true;
			return true;
		}
		passed += dt;
		if (kind == Kind.Call) {
			if (passed < time)
				return false;
			done = true;
			if (onComplete != null)
				onComplete();
			return true;
		}
		if (passed < delay)
			return false;
		Transform tr = gameObject.transform;
		bool local = kind == Kind.MoveLocalX || kind == Kind.MoveLocalY;
		Vector3 now = kind == Kind.Scale ? tr.localScale : local ? tr.localPosition : tr.position;
		if (!started) {
			started = true;
			from = now;
		}
		float r = time > 0f ? (passed - delay) / time : 1f;
		bool end = loop == 0 && r >= 1f;
		if (end) {
			r = 1f;
		} else if (r >= 1f) {
			int turn = (int)r;
			r -= turn;
			if (loop == 2 && turn % 2 == 1)
				r = 1f - r;
		}
		// A one-axis move sets only its axis.
		if (kind == Kind.MoveX || kind == Kind.MoveLocalX)
			now.x = from.x + (to.x - from.x) * r;
		else if (kind == Kind.MoveY || kind == Kind.MoveLocalY)
			now.y = from.y + (to.y - from.y) * r;
		else
			now = new Vector3(from.x + (to.x - from.x) * r, from.y + (to.y - from.y) * r, from.z + (to.z - from.z) * r);
		if (kind == Kind.Scale)
			tr.localScale = now;
		else if (local)
			tr.localPosition = now;
		else
			tr.position = now;
		if (!end)
			return false;
		done = true;
		if (onComplete != null)
			onComplete();
		return true;
	}
}
