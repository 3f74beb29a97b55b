// Stand-in for the MoPub SDK's consent parts (MoPubAndroid, MoPubManager): no consent dialog is
// needed here; loading or showing one only prints.
using System;
using UnityEngine;

public static class MoPubAndroid
{
    public static bool ShouldShowConsentDialog
    {
        get { return false; }
    }

    public static void LoadConsentDialog()
    {
        Console.Error.WriteLine("[MoPub] load consent dialog");
    }

    public static void ShowConsentDialog()
    {
        Console.Error.WriteLine("[MoPub] show consent dialog");
    }
}

public class MoPubManager : MonoBehaviour
{
#pragma warning disable CS0067 // never raised: no dialog is loaded here
    public static event Action OnConsentDialogLoadedEvent;
    public static event Action<string> OnConsentDialogFailedEvent;
#pragma warning restore CS0067
}
