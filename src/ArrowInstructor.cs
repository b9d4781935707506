/*
 * Places this object at a given local position and activates it, or deactivates it; Start and
 * Update do nothing.
 */
using UnityEngine;

public class ArrowInstructor  : MonoBehaviour {

	public ArrowInstructor(){

	}

	void Start () {
	
	}



    // Update is called once per frame
    void Update() {
	
	}

    public void ShowAt(Vector2 position) {
        gameObject.transform.localPosition = position;
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
