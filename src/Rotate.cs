/*
 * Spins the object about its local z axis by speed degrees per step, with a coroutine that steps
 * about sixty times a second while the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class Rotate : MonoBehaviour {

	public float speed;
	private Transform trans;
	private Vector3 rotation;

	private void Start () {
		trans = transform;
		rotation = trans.localRotation.eulerAngles;
	}

	private void OnEnable() {
    StartCoroutine("UpdateRotate");
  }

  private void OnDisable() {
    StopCoroutine("UpdateRotate");
  }

	private IEnumerator UpdateRotate() {
		while (true) { // 60 FPS
			yield return new WaitForSeconds(1f / 60f);
			// A positive speed lowers the z angle, and the stored angle keeps accumulating without
			// being wrapped.
			rotation.z -= speed;
			trans.localRotation = Quaternion.Euler(rotation);
		}
	}
}
