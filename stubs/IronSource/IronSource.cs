// Stand-in for the IronSource ads SDK (IronSource.Agent and IronSourceEvents): an interstitial and
// a rewarded video are always ready; showing one prints what was asked for and reports it at once,
// shown and closed (a rewarded video: rewarded, then closed). Events are raised
// synchronously, inside the call that causes them.
using System;

public class IronSource
{
    private static readonly IronSource agent = new IronSource();

    public static IronSource Agent
    {
        get { return agent; }
    }

    /// <summary>Prints the key; then reports the rewarded video available.</summary>
    public void init(string appKey)
    {
        Console.Error.WriteLine("[IronSource] init " + appKey);
        IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(true);
    }

    public bool isInterstitialReady()
    {
        return true;
    }

    public bool isRewardedVideoAvailable()
    {
        return true;
    }

    public void loadInterstitial()
    {
        Console.Error.WriteLine("[IronSource] load interstitial");
    }

    public void showInterstitial()
    {
        Console.Error.WriteLine("[IronSource] show interstitial");
        IronSourceEvents.RaiseInterstitialShown();
    }

    public void showRewardedVideo()
    {
        Console.Error.WriteLine("[IronSource] show rewarded video");
        IronSourceEvents.RaiseRewardedVideoShown();
    }
}

public static class IronSourceEvents
{
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;

    internal static void RaiseRewardedVideoAvailabilityChanged(bool available)
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    internal static void RaiseInterstitialShown()
    {
        onInterstitialAdShowSucceededEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }

    internal static void RaiseRewardedVideoShown()
    {
        onRewardedVideoAdRewardedEvent?.Invoke();
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}
