using UnityEngine;

/// <summary>
/// Attaching this script to a collider will set the target object's active state when it gets clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;		// Target game object to be activated
	public bool state = true;		// Whether to set the object active or inactive

	/// <summary>
	/// Click handler that sets the target's active state.
	/// </summary>

	void OnClick ()
	{
		// A null target is ignored. The same state is applied on every click, so repeated clicks
		// do not toggle it.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
