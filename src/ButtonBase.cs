/*
 * Base for tk2d buttons: Awake hooks the tk2dButton on the same object so its button-down event
 * calls the subclass's OnClick.
 */
using UnityEngine;

public abstract class ButtonBase : MonoBehaviour {
	private tk2dButton button;
	
	void Awake () {
		button = GetComponent<tk2dButton>();
		button.ButtonDownEvent += OnClick;
	}

	public abstract void OnClick(tk2dButton source);

}
