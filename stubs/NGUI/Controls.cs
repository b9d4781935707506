// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIToggle, UIToggledObjects, UIProgressBar, UISlider, UIScrollBar, UIPopupList): they hold their state and run their EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Pressed, Disabled }

	protected State mState = State.Normal;

	public virtual void SetState(State state, bool immediate)
	{
		mState = state;
	}
}

// A button swaps the sprite of its UISprite to the one of its state.
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	string mNormalSprite;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) ShowSprite(value);
		}
	}

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		switch (state)
		{
			case State.Normal: ShowSprite(mNormalSprite); break;
			case State.Pressed: ShowSprite(pressedSprite); break;
			case State.Disabled: ShowSprite(disabledSprite); break;
		}
	}

	void ShowSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName)) return;
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null) sprite.spriteName = spriteName;
	}

	// Stand-in only: what a click on the button does (its onClick list, then the OnClick message to its object); a disabled collider takes no clicks.
	public void Tap()
	{
		Collider c = collider;
		if (c != null && !c.enabled) return;
		if (enabled) EventDelegate.Execute(onClick);
		gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

// A toggle flips on click; toggles of one group (not 0) let only one be on. At Start it takes its startsActive value and runs its onChange, as NGUI does.
public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			if (value && group != 0)
			{
				foreach (UIToggle other in FindObjectsOfType<UIToggle>())
					if (other != this && other.group == group) other.value = false;
			}
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	void Start()
	{
		mValue = !startsActive;
		value = startsActive;
	}

	void OnClick()
	{
		if (!enabled) return;
		if (group != 0 && mValue) return;
		value = !mValue;
	}
}

// Sets the objects of its activate list active as the toggle of its object turns on, and inactive as it turns off.
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();

	void Awake()
	{
		EventDelegate.Add(GetComponent<UIToggle>().onChange, Toggle);
	}

	public void Toggle()
	{
		bool val = UIToggle.current.value;
		foreach (GameObject go in activate) go.SetActive(val);
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue;

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIPopupList previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}
