/*
 * A component with no behaviour: its constructor, Start and Update contain no statements.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
	public CameraFollower() {}
	void Start () {
		
	}
	
	void Update () {
		
		
	}
}
