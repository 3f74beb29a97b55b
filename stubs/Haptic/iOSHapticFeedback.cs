// Stand-in for the iOS haptic feedback plugin (iOSHapticFeedback): prints each feedback
// asked for; there is no device to vibrate.
using System;
using UnityEngine;

public class iOSHapticFeedback : MonoBehaviour
{
    public enum iOSFeedbackType
    {
        ImpactHeavy,
        Failure
    }

    private static iOSHapticFeedback instance;

    /// <summary>The one in the scene, or a new one (kept across scenes) if there is none.</summary>
    public static iOSHapticFeedback Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<iOSHapticFeedback>();
            if (instance == null)
            {
                var go = new GameObject("iOSHapticFeedback");
                instance = go.AddComponent<iOSHapticFeedback>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public void Trigger(iOSFeedbackType feedbackType)
    {
        Console.Error.WriteLine("[iOSHapticFeedback] " + feedbackType);
    }
}
