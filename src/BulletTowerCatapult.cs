/*
 * Throws a tower catapult bullet along a two-second curved tween, from the shot point over an apex
 * to distanceX and distanceY divided by 100. When the tween ends it applies the explosion hit,
 * shakes the camera and recycles itself.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BulletTowerCatapult : Bullet {
	Vector3 path0;
	Vector3 path1;
	Vector3 path2;
	
	[HideInInspector] public Vector3[] paths;
	[HideInInspector] public float distanceX;
	[HideInInspector] public float distanceY;
	
	public void Move() {
		HOTween.Kill(transform);
		paths = new Vector3[3];
		// Both branches send the bullet the same x direction; only the apex height differs, 220
		// for troops and 200 otherwise. For example, a troop at y 80 gives an apex y of 3.
		if(troopAI.myTag == Tags.TROOPS)
		{
			path0.x = troopAI.shot.transform.localPosition.x;
			path0.y = troopAI.shot.transform.localPosition.y;
			path1.x = (distanceX/2)/100;
			path1.y = (troopAI.troopTransform.localPosition.y + 220)/100;
			path2.x = distanceX/100;
			path2.y = distanceY/100;
		}
		else
		{
			path0.x = troopAI.shot.transform.localPosition.x;
			path0.y = troopAI.shot.transform.localPosition.y;
			path1.x = (distanceX/2)/100;
			path1.y = (troopAI.troopTransform.localPosition.y + 200)/100;
			path2.x = distanceX/100;
			path2.y = distanceY/100;
		}
		
		paths[0] = path0;
		paths[1] = path1;
		paths[2] = path2;
		
		HOTween.To(transform, 2.0f, new TweenParms().Prop("localPosition", new PlugVector3Path(paths, false, PathType.Curved).Is2D(false)).
			Ease(EaseType.Linear).OnComplete(delegate(TweenEvent callback) {
			
			HOTween.Kill(transform);
			
			BulletAffectExplosion();
			GameManager.GetInstance.shake.PlayShake();
			if(gameObject.activeSelf) RecycleBullet();
			
		}));
	}
}
