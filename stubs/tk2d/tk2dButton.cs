// Stand-in for 2D Toolkit's tk2dButton: a press raises ButtonDownEvent (the only event the game subscribes).
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public event ButtonHandlerDelegate ButtonDownEvent;

	// Stand-in only: what a press of the button does; a disabled button or collider takes no presses.
	public void Tap()
	{
		Collider c = collider;
		if (!enabled || (c != null && !c.enabled)) return;
		if (ButtonDownEvent != null) ButtonDownEvent(this);
	}
}
