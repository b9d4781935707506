using UnityEngine;

using PriraDor;

/// <summary>
/// Settings panel with no behaviour yet.
/// </summary>
public class SmallSettingPanel : MonoBehaviour {
    	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
}
