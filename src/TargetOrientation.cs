/*
 * After movement each frame, turns the object's x axis away from helico, then makes the sign of
 * its x scale match the parent's.
 */
using UnityEngine;

public class TargetOrientation : MonoBehaviour {

    public GameObject helico;
    float angle;

    private void LateUpdate()
    {
        Vector2 diff = transform.position - helico.transform.position;
        angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        float parentScaleX = transform.parent.localScale.x;
        float scaleX = transform.localScale.x;
        // A flip happens only when the signs differ; for example, parent -1 and own 1 give -1. Abs
        // keeps the size.
        bool needToFlip = (parentScaleX < 0f) != (scaleX < 0f);
        if(needToFlip)
        {
            transform.SetScaleX(parentScaleX < 0f ? -Mathf.Abs(scaleX) : Mathf.Abs(scaleX));
        }
    }
}
