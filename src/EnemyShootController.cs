/*
 * Runs an enemy's firing cycle while it is on screen and answers the IShooter queries that its
 * FireType uses to aim shots. Becoming visible starts shootRoutine, unless a ProCamera2D cinematic
 * is playing. Becoming invisible stops it. The routine never fires directly: it only sets the
 * animator's Shoot trigger, and the actual shot arrives later through UFOAnimationController.Fire
 * calling Fire here. Awake caches the sprite, body and animation controller. Start checks the
 * required references and, after a short delay, picks the copter as the target.
 */
using System.Collections;
using PeldeLix.Module.Invoke;
using UnityEngine;
using UnityEngine.UI;

public class EnemyShootController : MonoBehaviour, IShooter
{   
    public Transform weaponSpawnPosition;
    public FireType fire;
    public Transform target;
    [HideInInspector] public bool isShooting = false;
    private SpriteRenderer sr;
    private UFOAnimationController animController;
    private Rigidbody2D rb;

    public Vector3 GetMissileStartingPosition()
    {
        return weaponSpawnPosition.position;
    }

    /// <summary>
    /// When flipX is true the sprite faces right (UFOMover sets it when the target is to the
    /// right), so the shot goes along +right; otherwise it goes left.
    /// </summary>
    public virtual Vector3 GetShooterDirection()
    {
        return sr.flipX ? transform.right : -transform.right;
    }

    /// <summary>
    /// Without a Rigidbody2D this falls back to the object's up axis. A body at rest gives a zero
    /// vector.
    /// </summary>
    public Vector3 GetShooterMovementDirection()
    {
        if (rb == null)
            return transform.up;
        return rb.velocity.normalized;
    }

    public Image GetCoolDownFeedbackImg()
    {
        return null;
    }

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
        animController = GetComponent<UFOAnimationController>();
    }

    public void Start()
    {
        if (fire == null || weaponSpawnPosition == null)
        {
            Debug.LogError((fire == null ? "FireType" : "WeaponSpawnPosition") + "is null on " + gameObject.name);
            Destroy(gameObject);
        }
        float delay = GameManager.Instance.levelManager.inArena ? 0 : 1;
        // The target is only filled in after a delay of 1 via Sequence. Until then, target keeps
        // its inspector value, and if no copter exists it is left unchanged.
        Sequence.Create().AddDelay(1).AddMethod(() =>
        {
            var c = FindObjectOfType<CopterController>();
            if (c != null)
            {
                target = c.transform;
            }
        }).Run();
    }

    void OnBecameVisible()
    {
        if (isShooting)
            return;

        var cin = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DCinematics>();
        if (cin != null && cin.IsPlaying) return;
        isShooting = true;
        StartCoroutine(shootRoutine());
    }

    void OnBecameInvisible()
    {
        StopAllCoroutines();
        isShooting = false;
    }

    /// <summary>
    /// The first wait is random, between 0 and half the cooldown, so enemies that appear together
    /// do not fire in step. After that, each trigger is followed by a full cooldown wait.
    /// </summary>
    IEnumerator shootRoutine()
    {
        if (fire.cooldown > 0)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0, fire.cooldown / 2));
        }
        while (isShooting)
        {
            if (fire.IsReady(this.gameObject))
            {
                animController.Shoot();
                yield return new WaitForSeconds(fire.cooldown);
            }
            else
            {
                // Polls once per frame until the FireType reports ready. A hit can clear
                // isShooting in the meantime, so the flag is checked again before triggering.
                while (!fire.IsReady(this.gameObject))
                    yield return new WaitForEndOfFrame();
                if (!isShooting)
                    continue;
                animController.Shoot();
            }
        }
    }

    public void Fire()
    {
        fire.Fire(gameObject, this, target);
    }
}
