/*
 * Connects an enemy's animator to its behaviour components. It exposes the Shoot, Afraid and Hit
 * triggers and passes Fire on to the shoot controller, which is how EnemyShootController.Fire is
 * reached. When a player bullet hits, it stops movement and shooting, arms MaydayExplosion, makes
 * the body fall freely, and knocks it away from the bullet.
 */
using PeldeLix.Module.Invoke;
using UnityEngine;
using UnityEngine.UI;

public class UFOAnimationController : MonoBehaviour
{
    public Animator animator;
    public UFOMover mover;
    public EnemyShootController shootcontroller;
    public Rigidbody2D rb;
    [HideInInspector]public float delayForAnimation;

    void OnEnable()
    {
        // A positive delayForAnimation holds the animator off for a random time in [0,
        // delayForAnimation], so identical enemies do not animate in step. The later null check
        // covers the object being destroyed during the wait.
        if(delayForAnimation > 0)
        {
            animator.enabled = false;
            Sequence.Create().AddDelay(Random.Range(0, delayForAnimation)).AddMethod(() => {
                if(animator != null)
                    animator.enabled = true;
            }).Run();
        }
    }

    public void Fire()
    {
        if (shootcontroller != null)
        {
            shootcontroller.Fire();
        }
    }

    public void Shoot()
    {
        animator.SetTrigger("Shoot");
    }

    public void MarkAfraid()
    {
        animator.SetTrigger("Afraid");
    }

    public void MarkHit()
    {
        animator.SetTrigger("Hit");
    }

    public void resetTriggers()
    {
        animator.ResetTrigger("Hit");
        animator.ResetTrigger("Shoot");
        animator.ResetTrigger("Afraid");
    }



    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("PlayerBullet"))
        {
            MarkHit();
            if (mover != null)
                mover.enabled = false;
            if (shootcontroller != null)
            {
                // Clearing isShooting ends the shootRoutine loop even before the component is
                // disabled.
                shootcontroller.isShooting = false;
                shootcontroller.enabled = false;
            }

            var me = GetComponent<MaydayExplosion>();
            if (me != null)
                me.enabled = true;

            // Without an assigned body, the hit stops after arming the explosion, and no fall or
            // knockback is applied.
            if (rb == null)
                return;
            if (rb.bodyType != RigidbodyType2D.Dynamic)
                rb.bodyType = RigidbodyType2D.Dynamic;
            // Only a zero gravity scale is replaced; any other custom scale is kept.
            if (rb.gravityScale == 0)
                rb.gravityScale = 1;
            rb.constraints = RigidbodyConstraints2D.None;

            MissileController mC = other.gameObject.GetComponent<MissileController>();
            if (mC == null)
                return;
            // The direction runs from the bullet to the UFO and is not normalised, so distance and
            // damage both scale it. An offset of (1,0) with damage 5 gives (5,0). It is stored for
            // MaydayExplosion, which uses it when that has no delay.
            Vector3 force = (transform.position - other.gameObject.transform.position) * mC.damage;
            if (me != null)
                me.explosionForce = force;
            rb.AddForce(force, ForceMode2D.Impulse);

        }
    }
}
