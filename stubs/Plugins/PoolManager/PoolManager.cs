// Stand-in for PathologicalGames PoolManager (PoolManager.Pools, SpawnPool, PrefabPool): keeps clones and reuses the despawned ones.
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

// src uses these names both with and without `using PathologicalGames;`, so they live in the
// global namespace; the namespace itself holds the pool table's type.

public static class PoolManager
{
	public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class PrefabPool
{
	public Transform prefab;
	public int preloadAmount = 1; // kept for the callers; clones are made when spawned
	internal readonly List<Transform> despawned = new List<Transform>();

	public PrefabPool(Transform prefab)
	{
		this.prefab = prefab;
	}
}

/// <summary>
/// Registers itself in PoolManager.Pools on Awake under poolName, or under its object's name when
/// poolName is empty. Spawn reuses a despawned clone of the prefab or makes one with
/// Object.Instantiate, puts it under the pool's transform at the given place and activates it;
/// Despawn deactivates it and keeps it for reuse.
/// </summary>
public sealed class SpawnPool : MonoBehaviour
{
	public string poolName = "";
	readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
	readonly Dictionary<Transform, PrefabPool> owners = new Dictionary<Transform, PrefabPool>();

	internal string Key {
		get { return string.IsNullOrEmpty(poolName) ? gameObject.name : poolName; }
	}

	void Awake()
	{
		PoolManager.Pools.Add(this);
	}

	void OnDestroy()
	{
		PoolManager.Pools.Remove(this);
	}

	public void CreatePrefabPool(PrefabPool prefabPool)
	{
		if (PoolOf(prefabPool.prefab) == null)
			prefabPools.Add(prefabPool);
	}

	public Transform Spawn(Transform prefab)
	{
		return Spawn(prefab, Vector3.zero, Quaternion.identity);
	}

	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
	{
		PrefabPool pool = PoolOf(prefab);
		if (pool == null) {
			pool = new PrefabPool(prefab);
			prefabPools.Add(pool);
		}
		pool.despawned.RemoveAll(t => t == null);
		Transform inst;
		if (pool.despawned.Count > 0) {
			inst = pool.despawned[0];
			pool.despawned.RemoveAt(0);
		} else {
			inst = ((GameObject)Object.Instantiate(prefab.gameObject, pos, rot)).transform;
			owners[inst] = pool;
			// Clones are numbered per prefab: "bow_man(Clone)001", "bow_man(Clone)002", ...
			inst.name += owners.Values.Count(p => p == pool).ToString("000");
		}
		inst.parent = transform;
		inst.position = pos;
		inst.rotation = rot;
		inst.gameObject.SetActive(true);
		return inst;
	}

	public void Despawn(Transform instance)
	{
		PrefabPool pool;
		if (owners.TryGetValue(instance, out pool) && !pool.despawned.Contains(instance))
			pool.despawned.Add(instance);
		instance.gameObject.SetActive(false);
	}

	PrefabPool PoolOf(Transform prefab)
	{
		foreach (PrefabPool p in prefabPools)
			if (p.prefab == prefab)
				return p;
		return null;
	}
}

namespace PathologicalGames
{
	/// <summary>The live SpawnPools by name.</summary>
	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string key] {
			get {
				SpawnPool pool;
				if (!pools.TryGetValue(key, out pool) || pool == null)
					throw new KeyNotFoundException("PoolManager: no SpawnPool named " + key);
				return pool;
			}
		}

		internal void Add(SpawnPool pool)
		{
			pools[pool.Key] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool known;
			if (pools.TryGetValue(pool.Key, out known) && known == pool)
				pools.Remove(pool.Key);
		}
	}
}
