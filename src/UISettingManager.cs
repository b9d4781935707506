/*
 * Settings panel built on UIManager. OnEnable binds its button and slider handlers to the
 * overridden event methods, and OnDisable unbinds them. Both handler kinds pick their action by
 * the GameObject's name.
 */
using UnityEngine;

public class UISettingManager : UIManager {
        
    public UIHandler[] UIButtonHandles;
    public UISlideHandler[] UISlideHandles;

    void OnEnable()
    {
        // Every button handler calls OnBackClick, so that method acts as the dispatcher for all
        // buttons.
        RegisterDelegate(UIButtonHandles, UIType.BUTTON);
        RegisterDelegate(UISlideHandles, UIType.SLIDER);
    }

    void OnDisable()
    {
        RemoveDelegate(UIButtonHandles, UIType.BUTTON);
        RemoveDelegate(UISlideHandles, UIType.SLIDER);
    }

    /*--------------------------------------
	-----  Utility Function------
	--------------------------------------*/
    public override void OnBackClick(GameObject go)
    {
        Debug.Log(go.name + "click");
        // Matching is on the exact GameObject name. Any other button is only logged.
        if (go.name == "Button_Exit")
        {
            HandleExitEvent();
        }
        else if (go.name == "Button_Restart")
        {
            HandleRestartEvent();
        }
        else if (go.name == "Button_Resume")
        {
            HandleResumeEvent();
        }
    }

    public override void OnSlideValueChange(GameObject go, float value)
    {
        Debug.Log(go.name + " Have change value: " + value);
        // The slider value is passed straight through to the volume handler chosen by name. Other
        // sliders are only logged.
        if(go.name == "Slider_Music")
        {
            HandleMusicVolum(value);
        }
        else if (go.name == "Slider_Sound")
        {
            HandleSoundVolum(value);
        }
    }

    void HandleSoundVolum(float value)
    {

    }
    void HandleMusicVolum(float value)
    {

    }
    void HandleExitEvent()
    {

    }
    void HandleResumeEvent()
    {

    }
    void HandleRestartEvent()
    {

    }
}
