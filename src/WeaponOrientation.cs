/*
 * Turns the object each frame to face its Rigidbody2D velocity plus offset degrees, where zero
 * degrees means travelling along +Y.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class WeaponOrientation : MonoBehaviour {
	
	[Range(0,359)] public float offset;
	public bool shouldRotate = true;

	private float lastRotation;
	private Rigidbody2D rb;

	private void Start() {
		this.rb = GetComponent<Rigidbody2D>();
		// NaN equals no angle, so the first Update always applies the rotation.
		lastRotation = float.NaN;
	}

	private void Update() {
		if( this.shouldRotate) this.Rotate();
	}

	public void Rotate() {
		float angle = vector3ToAngle(rb.velocity);
		// Skips reassigning the rotation when the angle is unchanged.
		if(angle == lastRotation) return;
		lastRotation = angle;
		transform.rotation = Quaternion.AngleAxis(angle + offset, Vector3.forward);
	}
	public static Vector3 angleToVector3(float angle) {
		float rad = (angle + 90) * Mathf.Deg2Rad;
		return ( new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) ).normalized;
	}
	public static float vector3ToAngle(Vector3 vect) {
		// Atan2(-x, y) measures counterclockwise from +Y, so velocity (1,0) gives -90 and (0,1)
		// gives 0. angleToVector3 reverses this by adding 90 before taking cos and sin.
		return Mathf.Atan2(-vect.x, vect.y) * Mathf.Rad2Deg ;
	}
}
