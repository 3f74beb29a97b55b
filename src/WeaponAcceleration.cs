/*
 * Drives a Rigidbody2D along dir with constant force after an optional delay, clamping speed
 * between startSpeed and maxSpeed every physics step. During the delay the body moves freely. When
 * the delay ends and useGravity is false, velocity is halved and gravity switched off.
 */
using UnityEngine;

public class WeaponAcceleration : MonoBehaviour {
	public Vector3   dir;
	public float     startSpeed;
	public float     maxSpeed;
	public float     acceleration;

	public float     delayToStart = 0;
	public bool      useGravity;
	float currDelay = 0;

	Rigidbody2D rb;

	// Use this for initialization
	public void Start() {
		rb = GetComponent<Rigidbody2D>();
		if (rb == null) {
			Destroy(this);
		}

		dir.Normalize();
	}

	public void FixedUpdate() {
		if (currDelay < delayToStart) {
			currDelay += Time.deltaTime;
			
			if (currDelay >= delayToStart && !useGravity) {
				rb.velocity *= 0.5f;
				rb.gravityScale = 0;
			}
		} else {
			rb.AddForce(dir * acceleration, ForceMode2D.Force);
			float speed = rb.velocity.magnitude;
			if (speed < startSpeed) {
				rb.velocity = rb.velocity.normalized * startSpeed;
			}
			else if (speed > maxSpeed) {
				rb.velocity = rb.velocity.normalized * maxSpeed;
			}
		}
	}
}
