using UnityEngine;

/// <summary>
/// Holds the normal and the flipped message backgrounds.
/// </summary>
public class Messager : MonoBehaviour {
   
    public GameObject messageBg;
    public GameObject messageBgFlip;
    public Messager() {
    }

    void Start() {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

     
    public void Show(int direction) {
    }
}
