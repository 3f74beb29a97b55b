/*
 * Item that, while inside a Magnet-tagged trigger, is pushed toward that object on each physics
 * step. On touching the Player, it hides its sprite, starts its particles and destroys itself
 * after their lifetime.
 */
using UnityEngine;

public class Collectible : MonoBehaviour {

    public int scoreValue;
    private bool isMagnetized;
    [SerializeField] private Rigidbody2D rb;
    private GameObject target;
    public float magnetForce; 

    public GameObject ps;

    private Vector2 targetDirection;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	    if(isMagnetized)
        {
            // The direction is normalized, so the force is always magnetForce whatever the
            // distance.
            targetDirection = target.transform.position - transform.position;
            targetDirection.Normalize();
            rb.AddForce(targetDirection * magnetForce);
        }
	}

    public void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.gameObject.tag == "Player")
        {
            ps.SetActive(true);
            float particleDuration = ps.GetComponent<ParticleSystem>().main.startLifetimeMultiplier;
            GetComponent<SpriteRenderer>().enabled = false;
            // Waits for the start-lifetime multiplier before destroying, so the particles can play
            // out first.
            Destroy(gameObject, particleDuration);
        }

        if(coll.gameObject.tag == "Magnet")
        {
            rb.WakeUp();
            target = coll.gameObject;
            isMagnetized = true;
        }
    }

    public void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Magnet")
        {
            isMagnetized = false;
        }
    }
}
