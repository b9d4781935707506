/*
 * On start, stretches the object's x scale and x position by the screen aspect relative to a 3:2
 * reference: (960 - 480) / (640 - 320) = 480 / 320.
 */
using UnityEngine;

public class Scale : MonoBehaviour {

	// Use this for initialization
	void Start () {

        float widthRatio = (float)((960 - 480) * Screen.width) / (float)((640-320) * Screen.height);
		
		// The new x scale comes from the y scale, so any x scale set before is discarded. For 1920
		// by 1080, widthRatio is about 2.67.
		float xScale = gameObject.transform.localScale.y * widthRatio;
		
		float posx = gameObject.transform.localPosition.x * widthRatio;
		
		// z scale is forced to 0.1 and z position to 0.
		gameObject.transform.localScale = new Vector3(xScale, gameObject.transform.localScale.y, 0.1f);
		
		gameObject.transform.localPosition = new Vector3(posx, gameObject.transform.localPosition.y, 0);
	
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
