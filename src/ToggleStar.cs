/*
 * Shows starAct when the toggle is active and starDis otherwise.
 */
using UnityEngine;

public class ToggleStar : MonoBehaviour {

	public GameObject starAct;
	public GameObject starDis;

	public void SetToggle(bool isActive){
		starAct.SetActive(isActive);
		starDis.SetActive(!isActive);
	}
}
