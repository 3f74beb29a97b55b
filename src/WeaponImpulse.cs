/*
 * Applies one impulse of force along the normalized dir at Start, then removes itself.
 */
using UnityEngine;

public class WeaponImpulse : MonoBehaviour {
	public Vector3 dir;
	public float force;

	// Use this for initialization
	public void Start() {
		GetComponent<Rigidbody2D>().AddForce(dir.normalized * force, ForceMode2D.Impulse);
		Destroy(this);
	}
}
