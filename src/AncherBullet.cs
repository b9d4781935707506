/*
 * Each physics step sets the body's velocity to speed rightward for ally bullets and leftward
 * otherwise; the loop restarts on every enable and stops on disable.
 */
using UnityEngine;
using System.Collections;

public class AncherBullet : Bullet {

	private Transform bulletTransform;
	
	private Rigidbody2D rigid;
	
	private Vector2 velocity= Vector2.zero;
	
	private WaitForFixedUpdate wait= new WaitForFixedUpdate();
	
	void Start () {
		rigid=rigidbody2D;		
		bulletTransform = transform;
	}
	void OnEnable(){		
		StartCoroutine(Move());
		
	}
	void OnDisable()
	{
		StopAllCoroutines();
	}
	IEnumerator  Move(){
		while( true){
			// Yielding first gives Start time to cache the body before it is used.
			yield return wait;		
			if(this.bulletType == BulletType.BulletAlly )
			{
				velocity.x =speed;			
				rigid.velocity= velocity;
			}else{
				velocity.x=-speed;			
				rigid.velocity= velocity;
			}
		}
	}

}
