/*
 * Coroutine helpers that invoke a callback after a delay, either once or repeatedly. The
 * TimerCallback object they pass in lets the callback stop the loop and reports the elapsed time.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimerCallback
{
	public TimerCallback() {}

	public bool stop { get; set; }
	public float timeTick { get; set; }

	public void Stop() {
		this.stop = true;
	}
}

public static class TimerUtils
{
  public static IEnumerator TimerHandle(float time, Action<TimerCallback> callback)
  {
		return TimerHandle(time, false, callback);
  }

  public static IEnumerator TimerHandle(float time, bool loop, Action<TimerCallback> callback)
  {
	TimerCallback timerCallback = new TimerCallback();
	if (loop) {
		while (true) {
			yield return new WaitForSeconds (time);
			// Stop is checked only after each wait, so a stop request ends the loop at the next
			// tick without another callback. With time 2, timeTick holds 6 after three ticks.
			timerCallback.timeTick += time;
			if (timerCallback.stop) {
				timerCallback.timeTick = 0;
				yield break;              
			}
			callback (timerCallback);
		}
	} else {
		// The one-shot path fires once and ignores stop.
		yield return new WaitForSeconds(time);  
		callback (timerCallback);
	}
  }
}
