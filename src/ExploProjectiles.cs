/*
 * On the first physics step after Awake, activates each listed projectile and throws it outward
 * from center with a random impulse and a fixed torque. The explosion flag keeps this from
 * happening again.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class ExploProjectiles : MonoBehaviour
{
    public GameObject[] projectiles;
    public GameObject center;
    private float forceProjection;
    public float torqueProjectile;
    public float minForceProjection;
    public float maxForceProjection;
    private bool explosion;

   
    
    

    void Awake()
    {
        explosion = true;
    }

    void FixedUpdate()
    {
        if(explosion)
        {
            PropulseProjectiles();
        }
    }


    public void PropulseProjectiles()
    {

        foreach(GameObject wp in projectiles)
    {

        Debug.Log("BAoom");
        wp.SetActive(true);
        Vector2 direction;
        // Only the normalized direction is used, so a piece's distance from center does not change
        // its force.
        direction = wp.transform.position-center.transform.position;
        // A new value is drawn for each projectile, so the pieces fly with different strengths.
        forceProjection = Random.Range(minForceProjection,maxForceProjection);
        
        Rigidbody2D rb;
        rb = wp.GetComponent<Rigidbody2D>();
        rb.WakeUp();
        rb.AddForce(direction.normalized*forceProjection,ForceMode2D.Impulse);
        rb.AddTorque(torqueProjectile);
        // Although cleared inside the loop, the flag is only read in FixedUpdate, so every piece
        // is still thrown; with an empty array it stays true.
        explosion = false;
        
    }
        
    }
}
