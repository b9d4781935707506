// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame): named clips of blank art that run in game time and raise their frame events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public string eventInfo = "";
}

// There is no art library, so a clip is made from its name alone: 5 frames at 10 fps (0.5 s).
// "_idle" and "_walk" clips loop; the others play once. A "_fire" clip has the event "Fire" on
// frame 2 and "StopIdle" on its last frame; a "_die" clip has "Die" on its last frame.
public class tk2dSpriteAnimationClip
{
	internal const int FrameCount = 5;
	internal const float Fps = 10f;

	public string name;
	internal bool loop;
	tk2dSpriteAnimationFrame[] frames;

	static Dictionary<string, tk2dSpriteAnimationClip> clips = new Dictionary<string, tk2dSpriteAnimationClip>();

	tk2dSpriteAnimationClip(string clipName)
	{
		name = clipName;
		string n = (clipName ?? "").ToLowerInvariant();
		loop = n.Contains("_idle") || n.Contains("_walk");
		frames = new tk2dSpriteAnimationFrame[FrameCount];
		for (int i = 0; i < FrameCount; i++) frames[i] = new tk2dSpriteAnimationFrame();
		if (n.Contains("_fire"))
		{
			frames[2].eventInfo = "Fire";
			frames[FrameCount - 1].eventInfo = "StopIdle";
		}
		else if (n.Contains("_die"))
		{
			frames[FrameCount - 1].eventInfo = "Die";
		}
	}

	internal static tk2dSpriteAnimationClip Get(string clipName)
	{
		string key = clipName ?? "";
		tk2dSpriteAnimationClip clip;
		if (!clips.TryGetValue(key, out clip))
		{
			clip = new tk2dSpriteAnimationClip(clipName);
			clips[key] = clip;
		}
		return clip;
	}

	public tk2dSpriteAnimationFrame GetFrame(int frame)
	{
		return frames[frame];
	}
}

// Play(name) starts the clip unless it is already playing; each frame entered that has an event raises AnimationEventTriggered.
public class tk2dSpriteAnimator : MonoBehaviour
{
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	// Before any Play the animator shows its default clip, a blank one that does not play.
	tk2dSpriteAnimationClip mClip = tk2dSpriteAnimationClip.Get("");
	bool mPlaying;
	float mTime;
	int mFrame;

	public tk2dSpriteAnimationClip CurrentClip { get { return mClip; } }

	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = tk2dSpriteAnimationClip.Get(name);
		if (clip == mClip && mPlaying) return;
		mClip = clip;
		mPlaying = true;
		mTime = 0f;
		mFrame = 0;
	}

	void Update()
	{
		if (!mPlaying) return;
		tk2dSpriteAnimationClip clip = mClip;
		mTime += Time.deltaTime;
		int target = (int)(mTime * tk2dSpriteAnimationClip.Fps);
		if (!clip.loop && target >= tk2dSpriteAnimationClip.FrameCount)
		{
			target = tk2dSpriteAnimationClip.FrameCount - 1;
			mPlaying = false;
		}
		while (mFrame < target)
		{
			mFrame++;
			int index = mFrame % tk2dSpriteAnimationClip.FrameCount;
			if (clip.GetFrame(index).eventInfo.Length > 0 && AnimationEventTriggered != null)
			{
				AnimationEventTriggered(this, clip, index);
				// A handler that plays another clip ends this one.
				if (mClip != clip || mFrame == 0) return;
			}
		}
	}
}
