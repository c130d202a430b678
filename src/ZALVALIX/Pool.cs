using System.Collections.Generic;
using UnityEngine;

namespace ZALVALIX
{
	/// <summary>
	/// Hands out an inactive instance of a kind's prefab, else a new one; prefabs are in PoolList's
	/// order.
	/// </summary>
	public class Pool : Singleton<Pool>
	{
		[SerializeField] private List<GameObject> prefabs;

		private readonly Dictionary<PoolList, List<GameObject>> pools = new Dictionary<PoolList, List<GameObject>>();

		public static GameObject GetPool(PoolList kind, Vector3 position, Quaternion rotation)
		{
			var obj = Get(kind, true);
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			return obj;
		}

		public static T GetPool<T>(PoolList kind, bool active) where T : Component
		{
			return Get(kind, active).GetComponent<T>();
		}

		private static GameObject Get(PoolList kind, bool active)
		{
			if (!instance.pools.TryGetValue(kind, out var pool))
			{
				instance.pools[kind] = pool = new List<GameObject>();
			}
			pool.RemoveAll(o => o == null);
			var obj = pool.Find(o => !o.activeSelf);
			if (obj == null)
			{
				obj = Instantiate(instance.prefabs[(int)kind], instance.transform);
				pool.Add(obj);
			}
			obj.SetActive(active);
			return obj;
		}
	}
}
