/*
 * Flies a catapult bullet along a one-second curved tween, from the shooter's shot point over an
 * apex to a point one distance away, then explodes it. Move needs troopAI and distance set first,
 * and the troop's tag picks the throw direction. On completion the bullet applies its hit, shakes
 * the camera, is recycled and leaves a pooled explosion effect.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BulletCatapult : Bullet {
	Vector3 path0;
	Vector3 path1;
	Vector3 path2;

	[HideInInspector]
	public Vector3[] paths;
	[HideInInspector]
	public float distance;
	
	public Transform explo;

	public void Move() {
		HOTween.Kill(transform);
	 paths = new Vector3[3];
	 if(BattleFight.IsFightOnline && troopAI.myTag == Tags.ENEMIES)
	 {
		// The negated value is stored back, so the sign flips again on every call for such a
		// bullet.
		distance = -distance;
	 }
	 	if(troopAI.myTag == Tags.TROOPS)
		{
			path0.x = troopAI.shot.transform.localPosition.x;
			path0.y = troopAI.shot.transform.localPosition.y;
			// Distances are divided by 100 into local units: a distance of 500 puts the apex at x
			// 2.5 and the end at x 5.
			path1.x = (distance/2)/100;
			path1.y = (troopAI.troopTransform.localPosition.y + 220)/100;
			path2.x = distance/100;
			path2.y = troopAI.troopTransform.localPosition.y + 0.2f;
		}
		else
		{
			path0.x = troopAI.shot.transform.localPosition.x;
			path0.y = troopAI.shot.transform.localPosition.y;
			path1.x = -(distance/2)/100;
			path1.y = (troopAI.troopTransform.localPosition.y + 200)/100;
			path2.x = -distance/100;
			path2.y = troopAI.troopTransform.localPosition.y + 0.2f;
		}

		paths[0] = path0;
		paths[1] = path1;
		paths[2] = path2;

		// Scaled back up, so an end at x 5 gives 500.
		distanceCatapult = path2.x * 100;
		if(BattleFight.IsFightOnline && troopAI.myTag == Tags.ENEMIES)
		{
			distanceCatapult = -distanceCatapult;
		}
		
		HOTween.To(transform, 1.0f, new TweenParms().Prop("localPosition", new PlugVector3Path(paths, false, PathType.Curved).Is2D(false)).
			Ease(EaseType.Linear).OnComplete(delegate(TweenEvent callback) {

				HOTween.Kill(transform);
				BulletAffectExplosion();
				GameManager.GetInstance.shake.PlayShake();
				if(gameObject.activeSelf) RecycleBullet();

				SoundTrackManager.GetInstance.PlayExplodeCatapult();
				PoolUtils.Spawn(Constants.Pool.EXPLOSIONS, explo, transform.position, 
				                Quaternion.identity, GameManager.GetInstance.parentAnchor.transform);
			}));
	}
}
