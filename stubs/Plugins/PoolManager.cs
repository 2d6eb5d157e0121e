// Stand-in for PoolManager (PathologicalGames): pools by name; Spawn reuses a despawned copy or instantiates one, activates it and broadcasts OnSpawned; Despawn broadcasts OnDespawned and deactivates it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	/// <summary>
	/// Only this indexer is public, unlike PoolManager's SpawnPoolsDict, which also offers
	/// ContainsKey, TryGetValue and Create.
	/// </summary>
	public class SpawnPoolsDict
	{
		private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool;
				if (!_pools.TryGetValue(key, out pool) || pool == null)
					throw new KeyNotFoundException(string.Format("A Pool with the name '{0}' not found.", key));
				return pool;
			}
		}

		internal void Clear() { _pools.Clear(); }

		internal void Add(SpawnPool pool) { _pools[pool.poolName] = pool; }

		internal void Remove(SpawnPool pool)
		{
			SpawnPool current;
			if (_pools.TryGetValue(pool.poolName, out current) && ReferenceEquals(current, pool)) _pools.Remove(pool.poolName);
		}
	}

	/// <summary>
	/// Only the prefab and its spawned and despawned lists are kept; PoolManager's PrefabPool also
	/// has preload, instance-limit and culling settings, none of which exist here, so a pool grows
	/// without bound.
	/// </summary>
	public class PrefabPool
	{
		public Transform prefab;
		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab) { this.prefab = prefab; }
	}

	// The pool's own children at Awake stand for the prefab list set in the inspector: each becomes a prefab and is switched off.
	public sealed class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		private readonly List<PrefabPool> _prefabPools = new List<PrefabPool>();

		public Transform group { get; private set; }

		private void Awake()
		{
			group = transform;
			if (poolName == "") poolName = group.name.Replace("Pool", "").Replace("(Clone)", "");
			List<Transform> children = new List<Transform>();
			for (int i = 0; i < group.childCount; i++) children.Add(group.GetChild(i));
			foreach (Transform child in children)
			{
				CreatePrefabPool(new PrefabPool(child));
				child.gameObject.SetActive(false);
			}
			PoolManager.Pools.Add(this);
		}

		private void OnDestroy() { PoolManager.Pools.Remove(this); }

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (_prefabPools.Exists(p => p.prefab == prefabPool.prefab))
				throw new System.Exception(string.Format("Prefab '{0}' is already in SpawnPool '{1}'.", prefabPool.prefab.name, poolName));
			_prefabPools.Add(prefabPool);
		}

		public Transform Spawn(string prefabName)
		{
			PrefabPool prefabPool = _prefabPools.FindLast(p => p.prefab != null && p.prefab.name == prefabName);
			if (prefabPool == null)
			{
				Debug.LogError(string.Format("SpawnPool {0}: a prefab with the name '{1}' does not exist.", poolName, prefabName));
				return null;
			}
			return Spawn(prefabPool.prefab);
		}

		public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity, null); }

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			PrefabPool prefabPool = _prefabPools.Find(p => p.prefab == prefab);
			if (prefabPool == null)
			{
				prefabPool = new PrefabPool(prefab);
				CreatePrefabPool(prefabPool);
			}
			prefabPool.despawned.RemoveAll(t => t == null);
			Transform inst;
			if (prefabPool.despawned.Count > 0)
			{
				inst = prefabPool.despawned[0];
				prefabPool.despawned.RemoveAt(0);
				inst.position = pos;
				inst.rotation = rot;
			}
			else
			{
				int count = prefabPool.spawned.Count + prefabPool.despawned.Count;
				GameObject go = (GameObject)Instantiate(prefab.gameObject, pos == Vector3.zero ? group.position : pos,
					rot == Quaternion.identity ? group.rotation : rot);
				inst = go.transform;
				inst.name += (count + 1).ToString("#000");
			}
			prefabPool.spawned.Add(inst);
			inst.parent = parent != null ? parent : group;
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public bool IsSpawned(Transform instance)
		{
			return _prefabPools.Exists(p => p.spawned.Contains(instance));
		}

		public void Despawn(Transform instance)
		{
			PrefabPool prefabPool = _prefabPools.Find(p => p.spawned.Contains(instance));
			if (prefabPool == null)
			{
				Debug.LogError(string.Format("SpawnPool {0}: {1} is not a spawned instance of this pool.", poolName, instance));
				return;
			}
			prefabPool.spawned.Remove(instance);
			prefabPool.despawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.parent = group;
		}
	}
}
