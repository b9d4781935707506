using UnityEngine;

/*
 * Base of the NGUI wrappers (UISlideHandler, UITabHandler): a screen registers its delegates and
 * the handler forwards the widget's events to them. A plain UIHandler forwards button clicks.
 */
public class UIHandler : MonoBehaviour
{
	public delegate void ButtonDelegate(GameObject go);
	public delegate void SliderDelegate(GameObject go, float value);
	public delegate void TabDelegate(GameObject go);

	public ButtonDelegate mButtonDelegate;
	public SliderDelegate mSliderDelegate;
	public TabDelegate mTabDelegate;

	protected EventDelegate mNGUIEventDelegate;

	// The NGUI event calls the named method of this handler.
	protected void initEventDelegate(string methodName)
	{
		mNGUIEventDelegate = new EventDelegate(this, methodName);
	}

	// NGUI sends OnClick to the clicked button.
	void OnClick()
	{
		if (mButtonDelegate != null)
		{
			mButtonDelegate(gameObject);
		}
	}

	public virtual void OnSliderChangeEvent()
	{
	}

	public virtual void OnTabChangeEvent()
	{
	}
}
