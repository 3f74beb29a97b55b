/*
 * Ends a projectile after lifeTime seconds via a Sequence, or when it leaves the view, despawning
 * it through its PoolObject or else destroying it. Timed expiry first triggers an ExplosionSpawner
 * explosion; leaving the window does not.
 */
using PeldeLix.Module.Invoke;
using PeldeLix.Module.Pooling;
using UnityEngine;

public class WeaponLifeTime : MonoBehaviour {
	public bool       destroyOutOfWindow;
	public float      lifeTime;
	SpriteRenderer    renderer;
	Sequence          sequence;
	private bool      destroyed = false;

	// Use this for initialization
	void Start() {
		renderer = GetComponent<SpriteRenderer>();
		// A lifeTime of zero or less, such as the -1 FireType sets, starts no timer.
		if (lifeTime > 0) {
			sequence = Sequence.Create().AddDelay(lifeTime).AddMethod(() => { Despawn(); });
			sequence.Run();
		}
	}

	void OnBecameInvisible() {
		if (destroyOutOfWindow) {
			Despawn(false); // don't explode if we just left the window
		}
	}

	void OnDestroy() {
		destroyed = true;
	}

	void Despawn(bool explode = true) {
		if (destroyed) {
			return;
		}

		if (explode) {
			ExplosionSpawner es = GetComponent<ExplosionSpawner>();
			if (es != null) {
				es.Explode();
			}
		}

		if (sequence != null) {
			sequence.StopNow();
		}

		PoolObject po = GetComponent<PoolObject>();
		if (po != null) {
			po.Despawn();
		} else {
			Destroy(gameObject);
		}
	}
}
