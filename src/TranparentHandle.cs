/*
 * Hides the parent object when this object's UIButton is clicked, and listens for clicks only
 * while enabled.
 */
using UnityEngine;
using PriraDor;

public class TranparentHandle : MonoBehaviour {

	public GameObject parent;
	UIButton button;

	void Awake(){
		button = GetComponent<UIButton> ();		
	}

	void Update () {
	}

	void OnEnable(){
		
		UIUtils.RegisterButtonListener(button, OnClick );
	}
	
	void OnDisable(){
		
		UIUtils.UnRegisterButtonListener(button, OnClick );
	}

	private void OnClick(){
		parent.SetActive (false);
	}
}
