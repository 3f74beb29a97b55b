/*
 * Internal contract for an ad provider. Init takes an Apple ID and an Android ID, two flags report
 * readiness, and the two display calls return RSG promises of bool. Banner show, hide and refresh
 * calls return nothing.
 */
using RSG;

namespace PeldeLix.Module.AdsCenter
{
    internal interface IAdsProvider
    {
        void Init (string appleId, string androidId);

        bool IsInterstitialReady { get; }
        bool IsRewardedReady     { get; }

        IPromise<bool> DisplayInterstitial();
        IPromise<bool> DisplayRewarded();

        void DisplayBanner();
        void RefreshAds();
        void HideBanner();
    }
}
