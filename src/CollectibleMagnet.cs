/*
 * Collectible with three movement modes. Entering a Magnet trigger sets the target and pulls the
 * item by force, and entering CollectPlayer switches to a fixed-speed velocity toward that target.
 * Any other trigger collects the item: it plays a sound, destroys the item, detaches and shows its
 * particles and adds one to the current level.
 */
using UnityEngine;

public class CollectibleMagnet : MonoBehaviour {

    public float force;
    public float speed;
    public GameObject particleSystem;
    [HideInInspector] public MagnetStatus status;
    [HideInInspector] public Transform target;
    private Rigidbody2D rb;
    private Transform t;
    AudioSourcePlayer audio;

	// Use this for initialization
	void Start () {
        rb = GetComponent<Rigidbody2D>();
        t = transform;
        // Needs a scene object with exactly this name that carries an AudioSourcePlayer.
        audio = GameObject.Find("CollectibleAudioSource").GetComponent<AudioSourcePlayer>();
    }
	
	// Update is called once per frame
	void FixedUpdate () {
	    if(target == null)
        {
            return;
        }

        if(status == MagnetStatus.Static)
        {
            return;
        }

        Vector3 directionToTarget = (target.position - t.position).normalized;

        if (status == MagnetStatus.Force)
        {
            rb.AddForce(directionToTarget * force);
        }else 
        {
            // Velocity mode overwrites the velocity instead of adding to it, so the item flies
            // straight in at speed.
            rb.velocity = directionToTarget * speed;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {

        if(other.CompareTag("Magnet"))
        {
            target = other.gameObject.transform;
            status = MagnetStatus.Force;         
        }else if(other.CompareTag("CollectPlayer"))
        {
            status = MagnetStatus.Velocity;
        }
        else
        {
            playSound();
            Destroy(gameObject);
            // The effect is detached so it outlives the item; Destroy takes effect at frame end,
            // so these lines still run.
            particleSystem.transform.parent = null;
            particleSystem.SetActive(true);
            if (GameManager.Instance != null) {
                GameManager.Instance.levelManager.currentLevel.Collect(1);
            }
        }
    }

    public void playSound() {
        audio.Play(transform.position);
    }
}
