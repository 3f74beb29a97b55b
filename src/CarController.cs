/*
 * Drives a 2D rigidbody sideways with a speed-capped push, reverses it at trigger zones, and arms
 * a wall-impact camera shake once the car has gone fast enough. Update reads the body's speed each
 * frame and sets the two flags that FixedUpdate and OnCollisionEnter2D use. carDirection is the
 * shared sign for both the force and the sprite flip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;


public class CarController : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rb;
    private PointEffector2D pe;
    public float velocityMax;
    private bool canAccelerate;
    public float acceleration;
    /// <summary>
    /// Sign of the push, 1 or -1; it is multiplied by -1 at each ChangeDir trigger.
    /// </summary>
    private int  carDirection;
    private bool canExplose;

    [Range(0, 10)]
    public float velocityBeforeExplose;
    public float timeBeforeExplose;
    

    // Start is called before the first frame update
    void Start()
    {
         // Left = -1
        // Right = 1
        carDirection = 1;
        pe = GetComponent<PointEffector2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Acceleration stays on only while speed is below velocityMax.
        if(rb.velocity.magnitude < velocityMax)
        {
            canAccelerate = true;
        }
        else
            canAccelerate = false;
        // canExplose is only set here and only cleared after a wall hit, so slowing down again
        // does not disarm it.
        if(rb.velocity.magnitude >velocityBeforeExplose)
        {
            canExplose = true;
        }
    }

    void FixedUpdate()
    {
        if(canAccelerate)
            rb.AddForce(Vector2.right * acceleration * carDirection);
    }

   

    void OnTriggerEnter2D(Collider2D coll)
    {
        
        if(coll.gameObject.tag == "ChangeDir")
        {
            carDirection *= -1;
            // The x scale is negated together with the direction so the sprite faces the way the
            // force now points.
            transform.localScale = new Vector2(transform.localScale.x*-1, transform.localScale.y);
        }

        if(coll.gameObject.tag == "Player")
        {
            // With acceleration at 0, the force FixedUpdate adds is zero from then on.
            acceleration = 0;
        }

    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag == "Wall" && canExplose)
        {
            
            ProCamera2DShake.Instance.ShakeUsingPreset(0);
            StartCoroutine(ExploCar());
            // Cleared so further wall contacts do nothing until Update sees the speed above
            // velocityBeforeExplose again.
            canExplose = false;
        }
    }

    IEnumerator ExploCar()
    {
        yield return new WaitForSeconds(timeBeforeExplose);
    }
}
