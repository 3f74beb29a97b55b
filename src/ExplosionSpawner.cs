/*
 * Produces the visible and audible side of a missile hit. On a collision outside the missile's
 * no-explode layers, it instantiates an explosion effect. Depending on what was hit and the
 * missile's tag, it also scatters pooled debris pieces with an outward impulse. Start must run
 * before any collision, because it caches the two scene audio players by name and copies the layer
 * mask from the required MissileController. Contacts on those layers only play a bounce sound.
 */
using System.Collections.Generic;
using PeldeLix.Module.Pooling;
using UnityEngine;

[RequireComponent(typeof(MissileController))]
public class ExplosionSpawner : MonoBehaviour {
	public GameObject explosion;
	public Transform explosionPosition;

	[Header("Projectiles")]
	public List<PoolObject> enemyProjectilesPrefabs;

	public List<PoolObject> buildingProjectilesPrefabs;
	public float explosionProjectilesForce = 1;
	public float explosionRadius = 1;
	/// <summary>
	/// Both bounds are inclusive: 3 and 10 give anywhere from 3 to 10 pieces.
	/// </summary>
	public uint minNbOfProjectile = 3;
	public uint maxNbOfProjectile = 10;
	public float projectileLifeTime = 3;

	[Header("Sounds")]
	public AudioClip[] missileExplosionSounds;

	public AudioClip[] missileBounceSounds;
	private SpriteRenderer    renderer;
	private LayerMask         layerMask;
	private AudioSourcePlayer missileExplosionsPlayer;
	private AudioSourcePlayer buildingsExplosionsPlayer;

	// Use this for initialization
	void Start() {
		renderer = GetComponent<SpriteRenderer>();
		missileExplosionsPlayer = GameObject.Find("MissileExplosionsAudioSource").GetComponent<AudioSourcePlayer>();
		buildingsExplosionsPlayer = GameObject.Find("BuildingsExplosionsAudioSource").GetComponent<AudioSourcePlayer>();
		// This is the same mask MissileController checks, so both components agree on which
		// contacts are bounces.
		layerMask = GetComponent<MissileController>().doNotExplodeOnLayers;
	}

	public void Explode() {
		missileExplosionsPlayer.Play(missileExplosionSounds.Random());
		Vector3 pos;
		if (explosionPosition == null) {
			pos = transform.position;
			if (renderer != null) {
				// Without an explicit point, the explosion sits at the missile's nose: half the
				// sprite's world-space bounds height ahead along transform.up, e.g. 0.4 units for
				// a 0.8-unit-tall bounds.
				pos += transform.up * renderer.bounds.size.y / 2.0f;
			}
		}
		else {
			pos = explosionPosition.position;
		}
		// The effect is instantiated, not pooled, so each explosion is a new object.
		Instantiate(explosion, pos, Quaternion.identity);
	}

	public void SpawnProjectiles(bool killedEnemy) {
		var poolObjects = killedEnemy ? enemyProjectilesPrefabs : buildingProjectilesPrefabs;
		if (poolObjects == null || poolObjects.Count <= 0) {
			return;
		}

		var origin = transform.position;
		// The int overload excludes its upper bound, hence the +1, so maxNbOfProjectile itself can
		// occur.
		var nbOfProjectiles = Random.Range((int) minNbOfProjectile, (int) maxNbOfProjectile + 1);
		for (var i = 0; i < nbOfProjectiles; i++) {
			// x in [-1,1] and y in [0,1] keep every direction in the upper half-plane, so debris
			// never starts downward.
			var projectileDirection = new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 1f)).normalized;
			var explosionOffset = projectileDirection * Random.Range(0f, explosionRadius);
			var pos = origin + explosionOffset;
			var poolObject = PoolingManager.Instance.Spawn(poolObjects[Random.Range(0, poolObjects.Count)], pos, Quaternion.Euler(0, 0, Random.Range(0, 360)));
			// Every piece expires after projectileLifeTime or on leaving the view, whether or not
			// it has a Rigidbody2D, since this is added before that check.
			WeaponLifeTime wlt = poolObject.gameObject.AddComponent<WeaponLifeTime>();
			wlt.destroyOutOfWindow = true;
			wlt.lifeTime = projectileLifeTime;
			var rb = poolObject.GetComponent<Rigidbody2D>();
			if (rb == null) {
				continue;
			}

			// Impulse falls off linearly with distance from the center: with radius 1 and force 1,
			// a piece placed 0.25 out gets 0.75, and one at the rim gets none.
			var multiplier = (-explosionOffset.magnitude + explosionRadius) * explosionProjectilesForce;
			var force = projectileDirection * multiplier;
			rb.AddForce(force, ForceMode2D.Impulse);
			rb.AddTorque(Random.Range(-5f, 5f));
		}
	}

	void OnCollisionEnter2D(Collision2D other) {
		// Bit test of the other object's layer against the mask, e.g. layer 8 checks the bit worth
		// 256.
		if ((layerMask.value & (1 << other.gameObject.layer)) != 0) {
			missileExplosionsPlayer.Play(missileBounceSounds.Random(), 0.65f);
			return;
		}

		Explode();
		var t = gameObject.tag;

		// Buildings take priority over tags. Enemy debris spawns only when a PlayerBullet hits an
		// Enemy or an EnemyBullet hits the Player; any other hit explodes without debris.
		if (other.gameObject.CompareTag("Building")) {
			SpawnProjectiles(false);
			buildingsExplosionsPlayer.Play();
		}
		else if ((t == "PlayerBullet" && other.gameObject.CompareTag("Enemy"))
		         || (t == "EnemyBullet" && other.gameObject.CompareTag("Player"))) {
			SpawnProjectiles(true);
		}
	}
}
