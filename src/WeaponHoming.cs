/*
 * Steers a Rigidbody2D toward target by turning its transform at most rotationSpeed degrees per
 * second and thrusting along transform.up, with speed clamped between startSpeed and maxSpeed.
 * Gravity is off from Start, and without a target it keeps flying along its current heading.
 */
using UnityEngine;

public class WeaponHoming : MonoBehaviour {
	public Transform target;
	public float     startSpeed;
	public float     maxSpeed;
	public float     acceleration;
	public float     rotationSpeed;

	public Vector2 dir;

	private Rigidbody2D rb;

	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody2D>();
		rb.gravityScale = 0f;
	}

	void FixedUpdate () {
		if (target != null) {
			float angle = WeaponOrientation.vector3ToAngle(target.position - this.transform.position);

			this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * rotationSpeed);
		}

		rb.AddForce(this.transform.up * acceleration, ForceMode2D.Force);

		float speed = rb.velocity.magnitude;
		if (speed < startSpeed) {
			rb.velocity = rb.velocity.normalized*startSpeed;
		} else if (speed > maxSpeed) {
			rb.velocity = rb.velocity.normalized*maxSpeed;
		}
	}
}
