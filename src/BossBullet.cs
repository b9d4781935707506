/*
 * Moves the object along its local right axis at 2 units per second, stepping each FixedUpdate.
 */
using UnityEngine;

public class BossBullet : BaseGameObject {
	private Vector3 moveVector;
	
	private Transform thisTrans;
	
	private float speed = 2.0f;
	
	
	void Start ()
	{
		this.moveVector = Vector3.right * this.speed;
		this.thisTrans = transform;
	}
	void FixedUpdate ()
	{
		this.thisTrans.Translate(this.moveVector * Time.deltaTime);
	}
}
