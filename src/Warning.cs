/*
 * Shows a label at a given local position and floats it 150 units up over 0.8 seconds, then snaps
 * it back to its position at Awake.
 */
using UnityEngine;

public class Warning : MonoBehaviour {
	
	private static Warning instance;
	
	public static Warning GetInstance {
		get {
			if (instance == null)
				instance = GameObject.FindObjectOfType (typeof(Warning)) as Warning;
			return instance;
		}
	}
	
	private UILabel txtWarning;
	
	private Vector3 pos;
	
	void Awake()
	{
		// Saved once as the resting spot that each Show returns to.
		pos = transform.localPosition;
		txtWarning = GetComponent<UILabel>();
	}
	
	public void Show(string txt, Vector3 position)
	{
		transform.localPosition = position;
		txtWarning.text = txt;
		LeanTween.moveLocalY(gameObject,transform.localPosition.y + 150,0.8f).setOnComplete(() => {
			transform.localPosition = pos;
		});
	}
}
