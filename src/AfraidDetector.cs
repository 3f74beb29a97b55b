/*
 * Trigger on a child object that tells the parent's UFOAnimationController to act afraid when a
 * player bullet or exploded enemy enters it.
 */
using UnityEngine;

public class AfraidDetector : MonoBehaviour
{
    public UFOAnimationController animController;

    private void Start()
    {
        animController = transform.parent.gameObject.GetComponent<UFOAnimationController>();
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("PlayerBullet") || other.gameObject.CompareTag("ExplodedEnemy"))
        {
            animController.MarkAfraid();
        }
    }
}
