/*
 * Shakes the ProCamera2D camera with the preset at shakePresetIndex every time this object is
 * enabled.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExplosionShakeCam : MonoBehaviour
{
    public int shakePresetIndex = 0;

    void OnEnable()
    {
        Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.ShakeUsingPreset(shakePresetIndex);
    }
}
