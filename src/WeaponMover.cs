/*
 * After delayToStart seconds of free physics, drives the Rigidbody2D at a constant speed along
 * dir, flattened to the XY plane.
 */
using UnityEngine;

public class WeaponMover : MonoBehaviour
{
	public Vector3 dir;
	public float speed;
	public float delayToStart;
	public bool useGravity;
	
	private float currDelay;
	private Rigidbody2D rb;
	
	public void Start ()
	{
		this.rb = GetComponent<Rigidbody2D>();
		if (this.rb==null)
			Destroy(this);

		this.dir.z = 0;
		this.dir.Normalize ();
	}
	
	public void FixedUpdate ()
	{
		if (currDelay < delayToStart) {
			currDelay += Time.deltaTime;
			// Unless useGravity is set, the switch halves the velocity and turns gravity off.
			if(currDelay >= delayToStart && !useGravity)
			{
				rb.velocity *= 0.5f;
				rb.gravityScale=0;
			}
			return;
		}

		this.rb.velocity = dir * speed;
	}
}
