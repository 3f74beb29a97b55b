/*
 * A pooled missile that also acts as an IShooter, so the shrapnel FireType stored in fireShrapnel
 * can fire from the missile's own position and heading when it despawns. AfterSpawn switches the
 * object and its particle, line and trail effects back on and plays a launch sound. BeforeDespawn
 * reverses that, fires shrapnel, stops the sound and strips the behaviour components FireType
 * attached. A contact on any layer outside doNotExplodeOnLayers despawns it.
 */
using System.Collections.Generic;
using System.Linq;
using PeldeLix.Module.Pooling;
using UnityEngine;
using UnityEngine.UI;

public class MissileController : PoolObject, IShooter {
	[HideInInspector]
	public Rigidbody2D           rb;
	[HideInInspector]
	public SpriteRenderer        renderer;
	[HideInInspector]
	public BoxCollider2D         collider;
	/// <summary>
	/// Set by FireType for each shot from its damage value.
	/// </summary>
	[HideInInspector]
	public float                 damage = 10;
	/// <summary>
	/// Assigned per shot by FireType when its explosion type is Shrapnel, and fired from
	/// BeforeDespawn.
	/// </summary>
	[HideInInspector]
	public FireType              fireShrapnel;
	public LayerMask             doNotExplodeOnLayers;

	[Header("Sounds")]
	public AudioClip[]           sounds;
	public bool                  useCustomVolume;
	[Range(0f, 1f)]
	public float                 customVolume = 0.5f;
	private AudioSourcePlayer    audioSourcePlayer;
	private AudioSource          currentAudioSource;

	public void Start() {
		rb       = GetComponent<Rigidbody2D>();
		renderer = GetComponent<SpriteRenderer>();
		collider = GetComponent<BoxCollider2D>();
	}

    public override void AfterSpawn() {
		EnableParticles(true);
		gameObject.SetActive(true);
		if (sounds.Length > 0) {
			// The scene audio player is looked up by name once, then kept across reuses of this
			// pooled object.
			if (audioSourcePlayer == null) {
				audioSourcePlayer = GameObject.Find("MissileFireAudioSource").GetComponent<AudioSourcePlayer>();
			}

			// -1 is passed as the volume when useCustomVolume is off. The returned source is kept
			// so BeforeDespawn can stop a sound that is still playing.
			currentAudioSource = audioSourcePlayer.Play(transform.position, sounds.Random(), useCustomVolume ? customVolume : -1f);
		}
    }

    public override void BeforeDespawn() {
	    EnableParticles(false);
	    gameObject.SetActive(false);
	    if (fireShrapnel != null) {
            // The missile is the shooter here, so the shrapnel FireType tracks cooldown under this
            // missile's instance ID and aims from its current rotation via GetShooterDirection.
            fireShrapnel.Fire(gameObject, this);
        }
        if (currentAudioSource != null && currentAudioSource.isPlaying) {
            currentAudioSource.Stop();
        }
        cleanScripts();
    }

    /// <summary>
    /// Only components present at call time are collected. The ones FireType adds right after
    /// calling this therefore survive, even though Destroy takes effect at the end of the frame.
    /// </summary>
    public void cleanScripts() {
	    var comps = new List<System.Type> {
			typeof(WeaponMover),
			typeof(WeaponImpact),
			typeof(WeaponImpulse),
			typeof(WeaponLifeTime),
			typeof(WeaponAcceleration),
			typeof(WeaponOrientation),
	    };
	    foreach (var to_destroy in comps) {
	        var comp = GetComponents(to_destroy);
	        if (comp != null && comp.Length > 0) {
	            foreach (var c in comp) {
		            // don't do that at home ;)
		            UnityEngine.Object.Destroy(c);
	            }
	        }
	    }
    }

    public Vector3 GetMissileStartingPosition() {
		return transform.position;
	}

	public Vector3 GetShooterDirection() {
		// This is the inverse of the vector3ToAngle rotation applied at spawn: z 0 gives up and z
		// 270 gives right.
		var angle = transform.rotation.eulerAngles.z;
		return FireType.angleToVector3(angle);
    }

    public Vector3 GetShooterMovementDirection() {
        return rb.velocity.normalized;
    }

    public Image GetCoolDownFeedbackImg() {
        // With no cooldown image, FireType never starts its feedback coroutine for shrapnel.
        return null;
    }

    void OnCollisionEnter2D(Collision2D other) {
        if ((doNotExplodeOnLayers.value & (1 << other.gameObject.layer)) != 0) {
            return;
        }

        Despawn();
    }
    
    /// <summary>
    /// Turning on clears old particles and resets line renderers to zero points, so nothing from
    /// the previous flight shows. Turning off stops emission and hides line and trail renderers.
    /// </summary>
    void EnableParticles(bool b) {
        var ps = GetComponentsInChildren<ParticleSystem>().ToList();
        var ownParticleSystems = GetComponents<ParticleSystem>().ToList();
        if (ownParticleSystems.Count > 0) {
            foreach (var p in ownParticleSystems) {
                ps.Add(p);
            }
        }

        foreach (var p in ps) {
            if (b) {
                p.Clear();
                p.enableEmission = true;
            }
            else {
                p.enableEmission = false;
            }
        }

        var listOfLr = GetComponentsInChildren<LineRenderer>().ToList();

        var ownLineRenderers = GetComponents<LineRenderer>().ToList();
        if (ownLineRenderers.Count > 0) {
            foreach (var lr in ownLineRenderers) {
                listOfLr.Add(lr);
            }
        }

        foreach (var lr in listOfLr) {
            if (b) {
                lr.positionCount = 0;
                lr.enabled       = true;
            }
            else {
                lr.enabled = false;
            }
        }

        var listOfTrails = GetComponentsInChildren<TrailRenderer>().ToList();

        var ownTrails = GetComponents<TrailRenderer>().ToList();
        if (ownTrails.Count > 0) {
            foreach (var tr in ownTrails) {
                listOfTrails.Add(tr);
            }
        }

        foreach (var tr in listOfTrails) {
            tr.enabled = b;
        }
    }
}
