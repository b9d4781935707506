/*
 * Moves a tower bullet in a straight line toward a point built from distanceX and distanceY, with
 * y lowered by 30, and recycles it 0.9 seconds after launch whether or not it arrived.
 */
using UnityEngine;
using System.Collections;

public class BulletTower : Bullet {
	
	public Transform enemy { get; set; }

	private Transform thisTrans;

	public float distanceY { get; set; }
	public float distanceX { get; set; }

	private Vector3 enemyPos;
	void Start() {
		thisTrans = transform;
	}

	public void MoveBullet() {
		enemyPos.x = distanceX;
		enemyPos.y = distanceY - 30;
		StartCoroutine("Move");
		StartCoroutine("DestroyBullet");
	}
	
	IEnumerator DestroyBullet() {
		yield return new WaitForSeconds(0.9f);
		RecycleBullet();
	}

	void OnDisable () {
		StopAllCoroutines();
		distanceY = 0;
	}

	IEnumerator Move() {
		while(true) {
			yield return new WaitForFixedUpdate();
			// Inside a fixed-step wait, Time.deltaTime reports the fixed step.
			thisTrans.localPosition = Vector3.MoveTowards(thisTrans.localPosition, enemyPos, speed * Time.deltaTime);
		}
	}
}
