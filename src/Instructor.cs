/*
 * Slides this object along local X to one of four stored positions and runs a callback when the
 * tween completes. ShowMessage only stores the text it is given.
 */
using UnityEngine;

public class Instructor : MonoBehaviour {

    private string message;

    private float showLeftPosition;
    private float showRightPosition;

    private float hideLeftPosition;
    private float hideRightPosition;

	Transform trans;
	public Instructor(){

	}
	/// <summary>
	/// The speed is in units per second, so each tween's duration equals its distance at the
	/// default of 1.
	/// </summary>
	float moveSpeed = 1f;

	void Awake(){
		trans = transform;
	}

	public void HideToLeft (System.Action callback){
		// The duration is the signed distance divided by moveSpeed: starting at x = 50 with a
		// target of 300, the tween runs 250 seconds.
		LeanTween.moveLocalX(this.gameObject,hideLeftPosition,(hideLeftPosition - trans.localPosition.x)/moveSpeed).setOnComplete(callback);
	}

	public void HideToRight (System.Action callback){
		LeanTween.moveLocalX(this.gameObject,hideRightPosition,(hideRightPosition - trans.localPosition.x)/moveSpeed).setOnComplete(callback);
	}

	public void MoveInFromLeft (System.Action callback){
		LeanTween.moveLocalX(this.gameObject,showLeftPosition,(showLeftPosition - trans.localPosition.x)/moveSpeed).setOnComplete(callback);
	}

	public void MoveInFromRight (System.Action callback){
		LeanTween.moveLocalX(this.gameObject,showRightPosition,(showRightPosition - trans.localPosition.x)/moveSpeed).setOnComplete(callback);
	}

    public void ShowMessage(string message ) {
        this.message = message;
    }

    public void HideMessage() {
    }
}
