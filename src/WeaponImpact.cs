/*
 * Knocks a body away from what it hits on qualifying collisions and, when autoDestruct is set,
 * releases child projectiles and despawns after waitTime. A collision only records the hit
 * position and sets impact; the impulse is applied on the next FixedUpdate. timerStarted allows
 * one timer per activation, and OnDisable resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class WeaponImpact :MonoBehaviour
{
    private bool impact;
    private Vector2 directionImpact;
    private Rigidbody2D rb;
    public bool collidesWithPlayer;

    public bool collidesAll;
    private Rigidbody2D rbAlien;
    public float speed;
    public float sensibleShake;

    public float waitTime;
    private Vector3 hitPosition;
    public GameObject[] projectiles;

    public bool autoDestruct;
    private bool timerStarted;


    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate()
    {
        if(impact)
        {
            Impact();
        }
        // One timer a spawn, not one every physics step.
        if(autoDestruct && !timerStarted)
        {
            timerStarted = true;
            StartCoroutine(DestroyAfterTimer());
        }
    }

    void OnDisable()
    {
        // Deactivation stops the timer; the next spawn starts a new one.
        timerStarted = false;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // If collidesAll is set, every collision qualifies whatever its tag.
        if((coll.gameObject.tag == "ShootPlayer")||(collidesWithPlayer && coll.gameObject.tag == "Player" )|| collidesAll)
        {
            // This takes the other object's position, not the contact point.
            hitPosition = coll.transform.position;
            impact =true;
            // The check uses the velocity at the moment of collision, before the knockback impulse
            // is added.
            if(rb.velocity.magnitude > sensibleShake)
            {
                ProCamera2DShake.Instance.ShakeUsingPreset(3);
            }
        }
    }

    void Impact()
    {
        directionImpact = transform.position - hitPosition;
        // The vector is not normalized, so the impulse grows with the distance between centers;
        // 0.5 apart with speed 4 gives an impulse of length 2.
        rb.AddForce(directionImpact*speed,ForceMode2D.Impulse);
        // Cleared so each recorded hit gives exactly one impulse.
        impact = false;
    }


    IEnumerator DestroyAfterTimer()
    {
        yield return new WaitForSeconds(waitTime);
        foreach(GameObject projectile in projectiles)
        {
            projectile.SetActive(true);
            // The projectiles are unparented so they stay in the scene when this object despawns.
            projectile.transform.parent = null;
        }
        GetComponent<MissileController>().Despawn();
    }
}
