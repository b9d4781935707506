/*
 * Base class for panels that bind NGUI handler components to overridable event methods. A subclass
 * passes its handler arrays and a UIType to RegisterDelegate, usually in OnEnable, and to
 * RemoveDelegate in OnDisable. Every BUTTON handler is wired to OnBackClick, so an override tells
 * buttons apart by the GameObject it receives.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
    public enum UIType
    {
        BUTTON = 0,
        SLIDER,
        TAB
    }

    /*--------------------------------------
	-----  Utility Function------
	--------------------------------------*/
    protected void RegisterDelegate(UIHandler[] handler, UIType targetType)
    {
        // Null slots in the array are skipped. Assigning with = replaces any delegate another
        // listener had put on the same handler.
        for (int i = 0; i < handler.Length; i++)
        {
            if(handler[i] != null)
            {
                if (targetType == UIType.BUTTON )
                    handler[i].mButtonDelegate = OnBackClick;
                else if (targetType == UIType.SLIDER)
                    handler[i].mSliderDelegate = OnSlideValueChange;
                else if (targetType == UIType.TAB)
                    handler[i].mTabDelegate = OnTabChange;
            }
        }
    }
    /// <summary>
    /// Clears the delegate field for the given type on each non-null handler, whoever set it.
    /// </summary>
    protected void RemoveDelegate(UIHandler[] handler,UIType targetType)
    {
        for(int i =0; i< handler.Length; i++)
        {
            if (handler[i] != null )
            {
                if (targetType == UIType.BUTTON)
                    handler[i].mButtonDelegate = null;
                else if (targetType == UIType.SLIDER)
                    handler[i].mSliderDelegate = null;
                else if (targetType == UIType.TAB)
                    handler[i].mTabDelegate = null;
            }
        }
    }

    /*-------------------------------------
	----- Event Function------
	---------------------------------------*/
    virtual public void OnBackClick(GameObject go){}
    /// <summary>
    /// The empty bodies let a subclass override only the events it uses.
    /// </summary>
    virtual public void OnSlideValueChange(GameObject go, float value) { }
    virtual public void OnTabChange(GameObject go) { }

}
