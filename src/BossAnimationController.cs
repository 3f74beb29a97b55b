/*
 * Boss enemy that loses life to player bullets and, on death, throws out aliens, plays an
 * explosion, slows time and then calls the copter's win. Awake must run before any hit, because it
 * builds the renderer list and gives every renderer the shared flicker material. Every hit
 * flickers the sprites and plays the hit sound. Only the first hit plays the scream and fires the
 * Hit triggers on the boss and its aliens. The alien animators stay off until the boss first
 * becomes visible.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.Notification;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BossAnimationController : MonoBehaviour
{
    [Header("References")]
    public Animator animator;
    public Rigidbody2D rb;
    public List<Animator> aliensAnimators;
    public Image lifeBar;
    public GameObject explosion;
    public Material flickerMaterial;

    [Header("Flicker")]
    public float flickerDuration = 0.016666668f;

    [Header("Aliens to spawn")]
    public List<GameObject> aliensToSpawn;
    public float explosionMinDuration = 2f;
    public float explosionMaxDuration = 4f;

    [Header("Explosion")]
    public float slowMotionDuration = 2f;
    public float slowMotionStrength = 0.3f;

    [Header("Misc")]
    public int life = 100;
    public float explosionForce = 75f;
    public float explosionTorque = 10f;
    public float maxDelayBetweenAliensAnimations = 0.5f;

    [Header("Sounds")]
    public AudioSource aliveAliensScreamSource;
    public AudioSourcePlayer hitAudioPlayer;
    public AudioSourcePlayer ambientAudioPlayer;

    public AudioSource explosionSource;

    /// <summary>
    /// Life at Awake time, used as the denominator for the life bar fill.
    /// </summary>
    private int startingLife;
    /// <summary>
    /// Set on the first hit so the scream and Hit triggers run only once.
    /// </summary>
    private bool hit = false;
    private bool animStarted = false;
    private Sequence hitFlickerSequence;

    /// <summary>
    /// The boss renderer comes first, then one per alien animator; all share flickerMaterial, so
    /// one SetFloat changes them all together.
    /// </summary>
    private List<SpriteRenderer> renderers;

    void Awake()
    {
        startingLife = life;

        renderers = new List<SpriteRenderer>();
        renderers.Add(GetComponent<SpriteRenderer>());

        // Reset the filter before assigning it, so the shared material starts without the white
        // flash.
        flickerMaterial.SetFloat("WhiteFilter", 0);
        renderers[0].material = flickerMaterial;
        foreach (Animator a in aliensAnimators)
        {
            // Enabled later by OnBecameVisible, each after a random delay.
            a.enabled = false;
            renderers.Add(a.GetComponent<SpriteRenderer>());
            renderers[renderers.Count - 1].material = flickerMaterial;
        }
    }

    public void MarkHit()
    {
        Flicker();
        hitAudioPlayer.Play();

        // The flicker and hit sound run on every call; everything below runs only on the first
        // hit.
        if (hit)
        {
            return;
        }

        aliveAliensScreamSource.Play();
        hit = true;
        if (animator != null) animator.SetTrigger("Hit");
        foreach (Animator anim in aliensAnimators)
        {
            // Each alien gets its own random delay between 0 and maxDelayBetweenAliensAnimations,
            // so they do not react in unison.
            this.ExecuteWithDelay(Random.Range(0, maxDelayBetweenAliensAnimations), () => { anim.SetTrigger("Hit"); }, false);
        }

    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Once the boss is dead, further collisions are ignored.
        if (life <= 0)
        {
            return;
        }

        if (other.gameObject.CompareTag("PlayerBullet"))
        {
            MarkHit();
            // Damage comes from the current copter's fire settings, truncated to int; for example,
            // damage 12.7 removes 12 life.
            life -= (int)GameManager.Instance.levelManager.currentLevel.currentCopter.GetComponent<ShootController>().fire.damage;
            // The fill is the remaining fraction: with startingLife 100 and life 40, the bar shows
            // 0.4.
            lifeBar.fillAmount = (float)life / startingLife;
            if (life <= 0)
            {
                if (GameManager.Instance != null)
                    GameManager.Instance.levelManager.currentLevel.kill();

                explosion.SetActive(true);

                GameManager.Instance.levelManager.currentLevel.inGameUiManager.pauseButton.interactable = false;

                for (int i = 0; i < aliensToSpawn.Count; i++)
                {
                    spawnAlien(i);
                }

                // Unparented before the boss is destroyed so the sound survives it, then destroyed
                // once its clip length has passed.
                explosionSource.transform.parent = null;
                explosionSource.gameObject.SetActive(true);
                Destroy(explosionSource.gameObject, explosionSource.clip.length);

                // Unity defers Destroy to the end of the frame, so startSlowMotion still runs
                // within this call.
                Destroy(gameObject);
                startSlowMotion();
            }
        }

    }

    void OnBecameVisible()
    {
        // Ensures the alien animators are enabled only the first time the boss becomes visible.
        if (animStarted)
            return;

        animStarted = true;
        foreach (Animator anim in aliensAnimators)
        {
            this.ExecuteWithDelay(Random.Range(0, maxDelayBetweenAliensAnimations), () => { anim.enabled = true; }, false);
        }
    }

    private void spawnAlien(int i)
    {
        // Aliens already exist as preplaced objects; they are activated, detached and thrown
        // rather than instantiated.
        var alien = aliensToSpawn[i];
        alien.SetActive(true);
        alien.transform.parent = null;
        var rb = alien.GetComponent<Rigidbody2D>();
        // The horizontal part normalizes to -1 or 1 (zero only if the random value is exactly 0),
        // then y is set to 2. With explosionForce 75 the velocity is (±75, 150), up and to one
        // side.
        var forceDir = new Vector3(Random.Range(-3f, 3f), 0);
        forceDir.Normalize();
        forceDir.y = 2;
        rb.velocity = forceDir * explosionForce;
        // The same delay drives both the alien's explosion script and when the camera stops
        // following the alien.
        var durationBeforeExplosion = Random.Range(explosionMinDuration, explosionMaxDuration);
        var scriptExplosion = alien.GetComponent<EjectedAlienExplosion>();
        scriptExplosion.delayBeforeExplosion = durationBeforeExplosion;
        scriptExplosion.explosionOnCollision = false;
        scriptExplosion.canShootForCombos = false;
        scriptExplosion.spawnDiamondsOnDeath = true;
        rb.AddTorque(Random.Range(-explosionTorque, explosionTorque), ForceMode2D.Impulse);

        // The camera follows the alien until 0.1 s before its explosion delay runs out.
        ProCamera2D.Instance.AddCameraTarget(alien.transform, 0.5f, 0.5f);

        Sequence.Create()
            .AddDelay(durationBeforeExplosion - 0.1f)
            .AddMethod(() =>
            {
                ProCamera2D.Instance.RemoveCameraTarget(alien.transform);
            })
            .Run();
    }

    private void startSlowMotion()
    {
        // After 0.1 s, the time scale eases from 1 to slowMotionStrength over 0.4, holds for
        // slowMotionDuration × slowMotionStrength (2 × 0.3 = 0.6 with defaults), eases back to 1
        // over 0.1, then waits 1 before calling win.
        Sequence.Create()
            .AddDelay(0.1f)
            .AddMethod(() =>
            {
                1f.CountTo(slowMotionStrength, 0.4f, value =>
            {
                Extensions.SetTimeScale(value);
            },
            () =>
            {
                Sequence.Create()
                    .AddDelay(slowMotionDuration * slowMotionStrength)
                    .AddMethod(() =>
                    {
                        slowMotionStrength.CountTo(1f, 0.1f, value =>
                            {
                                Extensions.SetTimeScale(value);
                            }, null, Easings.EasingFunctions.Linear);
                    })
                    .AddDelay(1f)
                    .AddMethod(() =>
                    {
                        GameManager.Instance.levelManager.currentLevel.currentCopter.GetComponent<CopterLifeController>().win(false);
                    }).Run();
            }, Easings.EasingFunctions.Linear);
            }).Run();
    }

    private void Flicker()
    {
        // A new flicker is skipped while one is still running, so rapid hits do not stack
        // sequences.
        if (hitFlickerSequence != null && hitFlickerSequence.IsRunning)
            return;

        hitFlickerSequence = Sequence.Create().AddMethod(() =>
        {
            // Step one: white filter on and red tint. Step two, after flickerDuration: tint back
            // to white. Step three, after another flickerDuration: filter off.
            flickerMaterial.SetFloat("WhiteFilter", 1);

            foreach (SpriteRenderer r in renderers)
            {
                r.color = Color.red;
            }
        }).AddDelay(flickerDuration).AddMethod(() =>
        {
            foreach (SpriteRenderer r in renderers)
            {
                r.color = Color.white;
            }
        }).AddDelay(flickerDuration).AddMethod(() =>
        {
            flickerMaterial.SetFloat("WhiteFilter", 0);
        });

        hitFlickerSequence.Run();
    }

    private void OnDestroy()
    {
        // Stops a running flicker so it does not keep changing the shared material and renderers
        // after destruction.
        if (hitFlickerSequence != null)
            hitFlickerSequence.StopNow();
    }
}
