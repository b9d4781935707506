/*
 * Shows remaining health as a sprite clipped in width to the ratio of current to starting HP, and
 * calls a supplied action once that ratio reaches zero or below.
 */
using System;
using UnityEngine;

public class ProgressHpBar : MonoBehaviour { 

    public tk2dClippedSprite hpBar;
    Rect rect;

    float ratio;
    float hpRatio; 

    void Awake() {
        rect = new Rect(0, 0, 1, 1);
    }

    public void RunOnUpdateHp(float hpBegin, float hpEnd, Action action) {        
        // Example: hpBegin 200 and hpEnd 50 give a width of 0.25, and hpEnd 0 gives 0 and runs the
        // action.
        hpRatio = hpEnd / hpBegin; 
        rect.width = hpRatio; 
        hpBar.ClipRect = rect;

        if (hpRatio <= 0) {
            if (action != null) action.Invoke();
        }
    }

    public void Deactive() {
        gameObject.SetActive(false);
    }

    public void Active() {
        gameObject.SetActive(true);
    }
}
