/*
 * Crash-and-explode behaviour for a hit enemy. UFOAnimationController enables it when a player
 * bullet hits. From then on, Update counts up to delayBeforeExplosion, and a hard enough crash
 * into a building or wall can explode it sooner. Explode counts a kill, plays the shared sound,
 * launches a random exploded-alien object and an explosion effect, and destroys this object.
 */
using System.Collections.Generic;
using PeldeLix.Module.ShopLocal;
using UnityEngine;

public class MaydayExplosion : MonoBehaviour
{
    public GameObject explosionPrefab;
    public List<GameObject> alienExplodedList;
    public Transform explodedAlienSpawnPosition;

    public float delayBeforeExplosion = 2;
    public bool explosionOnCollision = true;
    public int minVelocityOnCollisionToExplode = 100;

    [HideInInspector] public Vector3 explosionForce;

    private float currentDelay = 0;
    private Rigidbody2D rb;
    private AudioSourcePlayer audioPlayer;

    private void OnEnable()
    {
        rb = GetComponent<Rigidbody2D>();
        currentDelay = 0;
        // OnEnable resets the timer, so each enabling restarts the full delay. The audio player is
        // looked up by object name, so a scene without that object fails here.
        audioPlayer = GameObject.Find("EnemyExplosionAudioSource").GetComponent<AudioSourcePlayer>();
    }

    void Update()
    {
        if (!enabled)
            return;

        currentDelay += Time.deltaTime;
        if (currentDelay >= delayBeforeExplosion)
        {
            Explode();
        }
    }

    public virtual void Explode()
    {
        if (GameManager.Instance != null)
            GameManager.Instance.levelManager.currentLevel.kill(1);
        audioPlayer.Play();
        var pos = explodedAlienSpawnPosition == null ? transform.position : explodedAlienSpawnPosition.position;
        // The upper bound is exclusive, so any list entry can be picked. The list must not be
        // empty.
        var explodedAlien = Instantiate(alienExplodedList[UnityEngine.Random.Range(0, alienExplodedList.Count)], pos, Quaternion.identity);
        Rigidbody2D explodedAlienRb = explodedAlien.GetComponent<Rigidbody2D>();

        // With no delay, the debris uses the impulse stored by UFOAnimationController; otherwise
        // it uses the body's current velocity.
        Vector2 realExplosionForce = delayBeforeExplosion <= 0 ? explosionForce : rb.velocity;
        float intensity = realExplosionForce.magnitude;
        realExplosionForce.Normalize();
        // The vertical part is forced to 2 after normalising, so debris always flies upward. For
        // example, velocity (6,-8) has magnitude 10, becomes (0.6,2), and then times 10/5 gives
        // (1.2,4).
        realExplosionForce.y = 2;
        explodedAlienRb.velocity = realExplosionForce * intensity / 5;
        explodedAlienRb.AddTorque(UnityEngine.Random.Range(-3f, 3f), ForceMode2D.Impulse);

        Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    public void OnCollisionEnter2D(Collision2D other)
    {
        // Collisions reach a disabled component too; only a crash armed by the hit explodes.
        if (!enabled || !explosionOnCollision)
            return;
        // relativeVelocity is the closing speed of the two bodies, compared against the inspector
        // threshold.
        if (other.relativeVelocity.magnitude < minVelocityOnCollisionToExplode)
            return;
        if (other.gameObject.CompareTag("Building") || other.gameObject.CompareTag("Wall"))
        {
            Explode();
        }
    }
}
