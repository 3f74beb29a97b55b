// Stand-in for the iOS haptic feedback plugin (iOSHapticFeedback): records and prints each
// feedback asked for; there is no device to vibrate.
using System;
using UnityEngine;

public class iOSHapticFeedback : MonoBehaviour
{
    public enum iOSFeedbackType
    {
        SelectionChange,
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success,
        Warning,
        Failure,
        None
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

    /// <summary>Not plugin API: the last feedback triggered, None before any.</summary>
    public iOSFeedbackType LastTriggered { get; private set; } = iOSFeedbackType.None;

    public void Trigger(iOSFeedbackType feedbackType)
    {
        LastTriggered = feedbackType;
        Console.Error.WriteLine("[iOSHapticFeedback] " + feedbackType);
    }
}
