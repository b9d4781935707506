/*
 * Returns a pooled explosion effect to the explosions pool endFrame seconds after each enable.
 * Disabling it early cancels the pending return.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {
	public float endFrame;

	private Transform expTrans;
	private Transform explosionPool;
	private WaitForSeconds wait;

	void Awake () {
		explosionPool = GameManager.GetInstance.explosionPool;
		// The wait is built once here, so changes to endFrame after Awake have no effect.
		wait = new WaitForSeconds(endFrame);
		expTrans = transform;
	}
	
	void OnEnable () {
		StartCoroutine("DestroyExplosion");
	}

	void OnDisable () {
		StopCoroutine("DestroyExplosion");
	}

	IEnumerator DestroyExplosion()
	{
		yield return wait;
		PoolUtils.DeSpawn(Constants.Pool.EXPLOSIONS, expTrans, explosionPool);
	}
}
