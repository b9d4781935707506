/*
 * Animates a clipped sprite as a timed bar. Run starts a coroutine that every 0.1 s moves a ratio
 * toward 1, or toward 0 in load-timer mode, and writes it to the clip rect's width or height
 * according to progressBarType. When a cycle ends, the bar resets and the optional callback
 * receives the shared ProgressBarCallback. Unless the callback calls Stop, a new cycle starts, so
 * the bar repeats until stopped.
 */
using UnityEngine;
using System;
using System.Collections;

public class ProgressBarTimer : MonoBehaviour {

    public tk2dClippedSprite energyBar;
    public ProgressBarType progressBarType;

    public bool IsFill;
    public bool IsLoadTimer = false;

    float timeDelay;
    float ratio;
    Rect rect;
    Rect rectActive;
    
    private Action<ProgressBarCallback> callback;
    private ProgressBarCallback progressCallback;

    void Awake() {
        rectActive = new Rect(0,0,0,0);
        // The bar rests full along its axis when IsFill is set and empty otherwise; a load timer
        // always starts full.
        if (progressBarType == ProgressBarType.Y) {
            rect = new Rect(0, 0, 1, IsFill ? 1 : 0);
        } else {
            rect = new Rect(0, 0, IsFill ? 1 : 0, 1);
        }
        if (IsLoadTimer) {
            rect = new Rect(0,0,1,1);
        }
        progressCallback = new ProgressBarCallback();
        energyBar.ClipRect = rect;
    }

    public void Run(float timeDelay) {
        Run(timeDelay, null);
    }

    public void Run(float timeDelay, Action<ProgressBarCallback> callback) {
        // Passing a null callback keeps the one from an earlier Run, so Run(timeDelay) repeats
        // with the old callback if one was set.
        if (progressCallback == null) progressCallback = new ProgressBarCallback();
        if (IsLoadTimer) {
            ratio = 1f;
        }
        progressCallback.stop = false;
        if (callback != null) {
            this.callback = callback;
        }        
        this.timeDelay = timeDelay;
        // Coroutines cannot start on an inactive object, so Run does nothing while this object is
        // inactive. A cycle still running is ended, so only one moves the bar.
        StopCoroutine("RunProgressBar");
        if(gameObject.activeSelf)
            StartCoroutine("RunProgressBar");
    }

    IEnumerator RunProgressBar() {        
        while (true) {
            // Worked example: a timeDelay of 5 gives a step of 1 / 5 * 0.1 = 0.02 per tick, so
            // about 50 ticks, roughly 5 s, complete a cycle. A timeDelay of 0 makes the step
            // infinite and ends the cycle on the first tick.
            yield return new WaitForSeconds(0.1f);
            // StopAllCoroutines ends this loop only at its next yield, so the current tick still
            // moves and draws the bar.
            if (progressCallback.stop) { StopAllCoroutines(); }
            if (IsLoadTimer) {
                ratio -= 1f / timeDelay * 0.1f;
            } else {
                ratio += 1f / timeDelay * 0.1f;
            }
            if (progressBarType == ProgressBarType.Y) {
                rect.height = ratio;
            } else {
                rect.width = ratio;
            }

            energyBar.ClipRect = rect;
            if (IsLoadTimer) {
                if (ratio <= 0) {                        
                    // ResetProgressBar also calls StopAllCoroutines, which ends this coroutine at
                    // its next yield, so the restart below runs as a fresh coroutine. Without a
                    // callback, the bar stays reset and idle.
                    ResetProgressBar();
                    if (callback != null) {
                        callback.Invoke(progressCallback);
                        if (!progressCallback.stop)
                            StartCoroutine("RunProgressBar");
                    }
                }
            }
            else if (ratio >= 1f) {
                ResetProgressBar();
                if(callback != null) {
                    callback.Invoke(progressCallback);
                    if (!progressCallback.stop)
                        StartCoroutine("RunProgressBar");
                }
            }            
        }        
    }
    public enum ProgressBarType {
        Y,
        X
    }

    public void ResetProgressBar() {        
        // The ratio returns to 0 while the visible rect takes its resting size, so with IsFill set
        // the bar shows full until the first tick redraws it at one step.
        ratio = 0f;
        if (progressBarType == ProgressBarType.Y) {
            rect.height = IsFill ? 1 : 0;
        } else {
            rect.width = IsFill ? 1 : 0;
        }
        if (IsLoadTimer) {
            ratio = 1f;
            rect = new Rect(0,0,1,1);
        }
        energyBar.ClipRect = rect;
        StopAllCoroutines();
    }
    public void StopAll() {
        ResetProgressBar();        
        progressCallback.stop = false;
    }

    public void ActiveRect() {
        // Shows the whole sprite through a separate rect and leaves the progress rect alone; a
        // running cycle redraws the bar on its next tick.
        rectActive.width = 1;
        rectActive.height = 1;
        energyBar.ClipRect = rectActive;
    } 

    public void DeactiveRect() {
        rectActive.width = 0;
        rectActive.height = 0;
        energyBar.ClipRect = rectActive;
    }     

    public void Active() {
        gameObject.SetActive(true);
    }

    public void Deactive() {
        gameObject.SetActive(false);
    }
}
