/*
 * Drives a sword bullet sideways at speed, right or left by bulletType, by setting its 2D
 * rigidbody velocity each fixed step while enabled. Vertical velocity stays zero.
 */
using UnityEngine;
using System.Collections;

public class SwordBullet : Bullet {
	private Transform bulletTransform;
	private Rigidbody2D rigid;

	private Vector2 velocity = Vector2.zero;
	private WaitForFixedUpdate wait = new WaitForFixedUpdate();

	void Start () {
		rigid = rigidbody2D;
		bulletTransform = transform;
	}
	
	void OnEnable () {
		StartCoroutine(Move());
	}

	void OnDisable () {
		StopAllCoroutines();
	}

	IEnumerator Move() 
	{
		while(true) {
			// Waiting first means Start has already set rigid before it is used.
			yield return wait;

			if(bulletType == BulletType.RIGHT) {
				velocity.x = speed;
				rigid.velocity = velocity; 
			} else {
				velocity.x = -speed;
				rigid.velocity = velocity;
				
			}
		}
	}

}
