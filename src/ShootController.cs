/*
 * Lets the player fire the copter's weapon: each press of the FireCopter button hides a visible
 * tutorial arrow, then hands this object, as shooter, to the configured fire type along with the
 * target. The shooter queries report the spawn position, facing and movement direction.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;

public class ShootController : MonoBehaviour, IShooter {
    public Image cooldownFeedBackImg;
    public Transform weaponSpawnPosition;

    public FireType fire;
    public Transform target;

    private InGameUIManager uiManager;

    // Start is called before the first frame update
    void Start() {
        uiManager = GameManager.Instance.levelManager.currentLevel.inGameUiManager;
    }

    public Vector3 GetMissileStartingPosition() {
        return weaponSpawnPosition.position;
    }

    public Vector3 GetShooterDirection() {
        // A negative x scale mirrors the object, so its facing flips to -right.
        return transform.localScale.x < 0 ? -transform.right : transform.right;
    }

    public Vector3 GetShooterMovementDirection() {
        CopterController copterController = GetComponent<CopterController>();
        // Without a copter or a feedback target the local up axis is used; otherwise the result is
        // the unit vector toward that target.
        if (copterController == null || copterController.feedbackTarget == null) {
            return transform.up;
        }

        return (copterController.feedbackTarget.transform.position - transform.position).normalized;
    }

    public Image GetCoolDownFeedbackImg() {
        return cooldownFeedBackImg;
    }

    void Update() {
        if (CnInputManager.GetButtonDown("FireCopter")) {
            if (uiManager.tutoArrows != null && uiManager.tutoArrows.activeSelf) {
                uiManager.HideTutoArrow();
            }

            fire.Fire(gameObject, this, target);
        }
    }
}
