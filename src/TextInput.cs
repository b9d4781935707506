/*
 * A singleton modal text box drawn with immediate-mode GUI. Instance finds one in the scene or
 * loads the "Input" prefab. ShowTextBox activates the object, disables every BoxCollider in the
 * scene and stores the title and the callback. OnGUI then draws the dialog, and Send passes the
 * typed text to the callback. HideTextBox enables every BoxCollider again and deactivates the
 * object.
 */
using UnityEngine;
using System;

public class TextInput : MonoBehaviour {
	private static TextInput instance = null;

	public static TextInput Instance{
		get{
			if (instance == null)
				instance = FindObjectOfType<TextInput>();
			if (instance == null ){
				GameObject  inputObject = PriraDor.UIUtils.LoadPrefab ("Input", true, false);	
				instance = inputObject.GetComponent<TextInput>();
			}
			return instance;	
		}
	}

	public Texture bg;
	public Texture cancel;
	public GUIStyle styleGUI;
	public GUISkin skin;
	public GUISkin sendButtonSkin;

	Action<string> callback;
	string inputString = string.Empty;
	string title = string.Empty;

	private float ratioX = 1;
	private float ratioY = 1;
	private bool isButtonClick = false;
	
	private bool isShowing = false;

	void Awake(){

		// Scales against a 960x640 base times 1.5. For example, at 1920x1080, ratioX is 3 and
		// ratioY is 2.53125, so the label font size is (int)75.94 = 75.
		ratioX = 1.5f * Screen.width/960;
		ratioY = 1.5f * Screen.height/640;

		skin.label.fontSize = (int)(30*ratioY);
		skin.button.fontSize = (int)(20*ratioY);
		skin.textField.fontSize = (int) (30*ratioY);

		sendButtonSkin.label.fontSize = (int)(30*ratioY);
		sendButtonSkin.button.fontSize = (int) (22*ratioY);
		sendButtonSkin.textField.fontSize = (int) (30*ratioY);


	}

	public bool IsShowing(){
		return isShowing;	
	}

	public void ShowTextBox(string _title, Action<string> _callback){

		gameObject.SetActive (true);

		// All BoxColliders are turned off so nothing behind the dialog reacts to clicks;
		// HideTextBox turns all of them back on, including ones that were off before.
		BoxCollider[] colliders = FindObjectsOfType<BoxCollider> ();


		foreach (BoxCollider col in colliders) {

			col.enabled = false;		
		}
			
		title = _title;
		callback = _callback;
		isShowing =true;
	}

	void OnGUI(){
		

		if (isShowing == false)
						return;
		
		GUI.depth = 2;
		GUI.skin = skin;
		// An empty full-width button and a large box are drawn behind the dialog; the button's
		// click is ignored.
		if (GUI.Button (new Rect (Screen.width/2 - 1000* ratioX, Screen.height/2 - 1000* ratioY, 2000* ratioX, 200*ratioY), string.Empty)) {
		}

		GUI.Box (new Rect (Screen.width/2 - 1000* ratioX, Screen.height/2 - 1000* ratioY, 2000* ratioX, 2000*ratioY), string.Empty);

		GUI.DrawTexture (new Rect (Screen.width/2-200*ratioX, Screen.height/2-100*ratioY, 400*ratioX, 200*ratioY), bg);

		if (GUI.Button (new Rect (Screen.width/2+145*ratioX, Screen.height/2-110*ratioY,50*ratioX, 50*ratioY), cancel)){
			HideTextBox();
		}

		GUI.Label (new Rect(Screen.width/2-100*ratioX, Screen.height/2-70*ratioY, 200*ratioX, 40*ratioY), title);
		GUI.depth = 3;
		// inputString is never cleared, so the last text appears again the next time the box
		// opens.
		inputString = GUI.TextField (new Rect (Screen.width/2-160*ratioX, Screen.height/2, 220*ratioX, 40*ratioY), inputString);
		GUI.skin = sendButtonSkin;
		if (GUI.Button (new Rect (Screen.width/2+80*ratioX, Screen.height/2, 80*ratioX, 40*ratioY), "Send")) {
			PriraDor.SoundManager.Instance.playSfx("click");
			if (callback != null){
				callback(inputString);	
			}
			HideTextBox();
		}
		GUI.depth = 2;
	}

	public void HideTextBox(){
		PriraDor.SoundManager.Instance.playSfx("click1");
		isShowing = false;

		BoxCollider[] colliders = FindObjectsOfType<BoxCollider> ();
		
		
		foreach (BoxCollider col in colliders) {
			
			col.enabled = true;		
		}


		gameObject.SetActive (false);
	}

}
