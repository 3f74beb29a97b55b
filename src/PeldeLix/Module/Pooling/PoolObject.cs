using UnityEngine;

namespace PeldeLix.Module.Pooling
{
	/// <summary>
	/// An object that PoolingManager spawns and takes back for reuse instead of destroying it.
	/// </summary>
	public class PoolObject : MonoBehaviour
	{
		/// <summary>
		/// The prefab this copy was made from (its pool); null for an object not spawned by the pool.
		/// </summary>
		internal PoolObject prefab;
		internal bool despawned;

		public virtual void AfterSpawn ()
		{
		}

		public virtual void BeforeDespawn ()
		{
		}

		/// <summary>
		/// Deactivates the object and gives it back to its pool; does nothing if it is already back.
		/// </summary>
		public void Despawn ()
		{
			if (despawned)
				return;

			BeforeDespawn ();
			gameObject.SetActive (false);
			despawned = true;
			if (prefab != null)
				PoolingManager.Instance.GiveBack (this);
		}
	}
}
