/*
 * An alien thrown out of the boss, which can be shot for combo rewards before it explodes. Every
 * player bullet plays a hit sound and is despawned. If combos are enabled and at least
 * delayBetweenCombos seconds have passed since the last counted hit, the bullet also pushes the
 * alien and spawns collectibles. Explode spawns collectibles when spawnDiamondsOnDeath is set,
 * then replaces the alien with the explosion prefab.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.Pooling;
using UnityEngine;

public class EjectedAlienExplosion : MaydayExplosion
{
    [Header("Collectibles to spawn")]
    public PoolObject collectiblePrefab;
    public int nbOfCollectiblesToSpawn = 5;
    public float collectibleMaxForce = 20f;
    public float collectibleMinForce = 5f;
    public float delayForMagnet = 1f;
    public float explosionForceMultiplier = 0.5f;
    public bool spawnDiamondsOnDeath;
    public float delayBetweenCombos = 0.3f;
    public bool canShootForCombos = true;

    [Header("Sounds")]
    public AudioSourcePlayer bouncePlayer;
    public AudioSourcePlayer hitPlayer;

    /// <summary>
    /// Starts far in the past so the first bullet always passes the combo cooldown.
    /// </summary>
    float lastTimeHit = -1000f;

    public override void Explode()
    {
        if (spawnDiamondsOnDeath)
            spawnCollectibles();

        Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("PlayerBullet"))
        {
            hitPlayer.Play();

            if (canShootForCombos && Time.time - lastTimeHit >= delayBetweenCombos)
            {
                lastTimeHit = Time.time;
                var m = other.gameObject.GetComponent<MissileController>();
                if (m != null)
                {
                    var rb = GetComponent<Rigidbody2D>();
                    // The impulse is the current velocity plus the bullet-to-alien offset scaled
                    // by damage and the multiplier; the offset is not normalized, so distance
                    // changes the push.
                    rb.AddForce(rb.velocity + ((Vector2)transform.position - (Vector2)other.transform.position) * m.damage * explosionForceMultiplier, ForceMode2D.Impulse);
                }

                spawnCollectibles();
            }
            other.gameObject.GetComponent<MissileController>().Despawn();
        }
        else
        {
            bouncePlayer.Play();
        }
    }

    private void spawnCollectibles()
    {
        // The count is added to the level before spawning, even if the loop below stops early.
        GameManager.Instance.levelManager.currentLevel.AddComboCollectibles(nbOfCollectiblesToSpawn);

        var pos = transform.position;
        var copter = GameManager.Instance.levelManager.currentLevel.currentCopter.transform;
        
        for (int i = 0; i < nbOfCollectiblesToSpawn; i++)
        {
            var c = PoolingManager.Instance.Spawn<PoolObject>(collectiblePrefab, pos, Quaternion.identity, string.Empty, false);
            var magnet = c.GetComponent<CollectibleMagnet>();
            // A collectible without CollectibleMagnet ends the whole loop, so no later
            // collectibles are spawned in this call. One without a Rigidbody2D is left unpushed
            // and never gets its magnet set.
            if (magnet == null)
            {
                Debug.LogWarning("Collectible must have a CollectibleMagnet script !");
                c.Despawn();
                return;
            }
            var rb = c.GetComponent<Rigidbody2D>();
            if (rb == null)
                continue;
            var dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
            rb.AddForce(dir * Random.Range(collectibleMinForce, collectibleMaxForce), ForceMode2D.Impulse);

            // After delayForMagnet, the magnet pulls the collectible toward the copter transform
            // captured before the loop.
            Sequence.Create()
                .AddDelay(delayForMagnet)
                .AddMethod(() =>
            {
                magnet.target = copter;
                magnet.status = MagnetStatus.Velocity;
            }).Run();
        }
    }
}
