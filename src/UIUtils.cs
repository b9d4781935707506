/*
 * Extends PriraDor.UIUtils with a helper that subscribes a listener to a tk2d button's press
 * event.
 */
using UnityEngine;

public class UIUtils : PriraDor.UIUtils
{
	public UIUtils()
  {
  }

  public static void RegisterButtonListener(tk2dButton button, tk2dButton.ButtonHandlerDelegate listener) {
    // Each call adds another subscription, so registering twice fires the listener twice.
    button.ButtonDownEvent += listener;
  }
}
