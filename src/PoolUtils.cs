/*
 * Thin static wrappers over PathologicalGames pools chosen by key: Spawn takes an instance of the
 * given prefab and can reparent it, and DeSpawn can move it under a pool parent before handing it
 * back. The key must name a pool that exists in PoolManager.Pools.
 */
using UnityEngine;
using PathologicalGames;

public class PoolUtils : MonoBehaviour {

	public static Transform Spawn(string key, Transform transform, Vector3 position, Quaternion rotation) {
        return Spawn(key, transform, position, rotation, null);
	}

	public static Transform Spawn(string key, Transform transform, Vector3 position, Quaternion rotation, Transform parent) {
		Transform instance = PoolManager.Pools [key].Spawn (transform, position, rotation);
		if (parent != null) {
			instance.parent = parent;
		} 
		return instance;
	}

	public static void DeSpawn(string key, Transform transform) {
		DeSpawn (key, transform, null);
	}

	public static void DeSpawn(string key, Transform transform, Transform parentPool) {
		if (parentPool != null) {
			transform.parent = parentPool;
		}
		PoolManager.Pools [key].Despawn (transform);
	}
}
