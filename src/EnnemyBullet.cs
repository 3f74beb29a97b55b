/*
 * Pushes a projectile along dirBullet with a speed cap, then destroys it with an explosion after
 * its lifetime or just after its first collision. Both paths spawn the explosion prefab; the hit
 * flag stops a second collision from starting another destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class EnnemyBullet : MonoBehaviour
{
    [SerializeField]private Rigidbody2D rb;
    public float                        timeBeforeDie;
    public GameObject                   explosion;
    public float speed;
    public float maxSpeed;
    public Vector2 dirBullet;
    private bool hit;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(DestroyMissile());
    }

    void FixedUpdate()
    {
        rb.AddForce(dirBullet*speed, ForceMode2D.Force);
        // The clamp runs after the force so the velocity's length never passes maxSpeed; for
        // example (8,6) with maxSpeed 5 becomes (4,3).
        rb.velocity = Vector2.ClampMagnitude(rb.velocity, maxSpeed);
    }

    IEnumerator DestroyMissile()
    {
        // Whichever coroutine destroys the object first ends the other, since an object's
        // coroutines stop when it is destroyed.
        yield return new WaitForSeconds(timeBeforeDie);
        Instantiate(explosion, transform.position, Quaternion.identity);
        ProCamera2DShake.Instance.ShakeUsingPreset(1);
        Destroy(gameObject);
    }
    IEnumerator DestroyOnCollison()
    {
        yield return new WaitForSeconds(0.01f);
        Instantiate(explosion, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
    
    void OnCollisionEnter2D(Collision2D coll)
    {
        // Only the first contact explodes the bullet.
        if (hit)
            return;
        hit = true;
        Debug.Log("BIM");
        ProCamera2DShake.Instance.ShakeUsingPreset(1);
        StartCoroutine(DestroyOnCollison());
        
    }
}
