using UnityEngine;

/// <summary>
/// Flies the collected diamonds from the score to the XP bar on the end screens: the icon moves
/// from one transform's position to the other's over duration, then hides. The move runs on the
/// shared executor, so Animate returns at once.
/// </summary>
public class CollectedMoneyAnimator : MonoBehaviour
{
    public GameObject icon;
    public float duration = 0.5f;

    public void Animate(Transform from, Transform to)
    {
        icon.transform.position = from.position;
        icon.SetActive(true);
        // The icon may be destroyed mid-flight when the menu scene is left.
        from.position.CountTo(to.position, duration, (Vector3 position) =>
        {
            if (icon != null)
                icon.transform.position = position;
        }, () =>
        {
            if (icon != null)
                icon.SetActive(false);
        }, Easings.EasingFunctions.QuadraticEaseOut);
    }
}
