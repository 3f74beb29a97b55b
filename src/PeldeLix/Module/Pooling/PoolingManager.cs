using System.Collections.Generic;
using UnityEngine;

namespace PeldeLix.Module.Pooling
{
	/// <summary>
	/// Keeps the despawned copies of each prefab and hands them out again before making new ones.
	/// One object, created on first use and kept across scene loads.
	/// </summary>
	public class PoolingManager : MonoBehaviour
	{
		private static PoolingManager _instance;

		private Dictionary<PoolObject, List<PoolObject>> pools = new Dictionary<PoolObject, List<PoolObject>> ();

		public static PoolingManager Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject ("PoolingManager");
					DontDestroyOnLoad (go);
					_instance = go.AddComponent<PoolingManager> ();
				}
				return _instance;
			}
		}

		public T Spawn<T> (T prefab, Vector3 position) where T : PoolObject
		{
			return Spawn (prefab, position, prefab.transform.rotation);
		}

		/// <summary>
		/// copyName: when not empty, the name given to the copy.
		/// dontDestroyOnLoad: when true, the copy is kept across scene loads.
		/// </summary>
		public T Spawn<T> (T prefab, Vector3 position, Quaternion rotation, string copyName = "", bool dontDestroyOnLoad = false) where T : PoolObject
		{
			T copy = TakeDespawned (prefab);
			if (copy == null)
			{
				copy = Object.Instantiate (prefab, position, rotation);
				copy.prefab = prefab;
			}
			else
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}

			if (!string.IsNullOrEmpty (copyName))
				copy.name = copyName;
			if (dontDestroyOnLoad)
				DontDestroyOnLoad (copy.gameObject);

			copy.despawned = false;
			copy.gameObject.SetActive (true);
			copy.AfterSpawn ();
			return copy;
		}

		internal void GiveBack (PoolObject copy)
		{
			List<PoolObject> pool;
			if (!pools.TryGetValue (copy.prefab, out pool))
			{
				pool = new List<PoolObject> ();
				pools.Add (copy.prefab, pool);
			}
			pool.Add (copy);
		}

		/// <summary>
		/// A despawned copy of the prefab, or null; copies destroyed since (with their scene) are
		/// forgotten.
		/// </summary>
		private T TakeDespawned<T> (T prefab) where T : PoolObject
		{
			List<PoolObject> pool;
			if (!pools.TryGetValue (prefab, out pool))
				return null;

			pool.RemoveAll (p => p == null);
			if (pool.Count == 0)
				return null;

			PoolObject copy = pool[pool.Count - 1];
			pool.RemoveAt (pool.Count - 1);
			return (T)copy;
		}
	}
}
