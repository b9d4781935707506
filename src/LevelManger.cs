/*
 * Empty MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class LevelManger : MonoBehaviour{
	
	void Start (){
	}
		
	void Update () {	
	}
}
