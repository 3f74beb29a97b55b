using System;
using PeldeLix.Module.Notification;
using RSG;

namespace PeldeLix.Module.AdsCenter
{
	/// <summary>
	/// Interstitials and rewarded videos through IronSource; a promise settles when the ad is closed.
	/// </summary>
	internal class IronSourceAdsProvider : IAdsProvider
	{
		private Promise<bool> interstitialPromise;
		private bool interstitialShown;
		private Promise<bool> rewardedPromise;
		private bool rewardedEarned;

		public void Init (string appleId, string androidId)
		{
			IronSourceEvents.onInterstitialAdShowSucceededEvent += () => { interstitialShown = true; };
			IronSourceEvents.onInterstitialAdClosedEvent += OnInterstitialClosed;
			IronSourceEvents.onRewardedVideoAdRewardedEvent += () => { rewardedEarned = true; };
			IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedClosed;
			IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedAvailabilityChanged;

#if UNITY_IOS
			IronSource.Agent.init (appleId);
#else
			IronSource.Agent.init (androidId);
#endif
			IronSource.Agent.loadInterstitial ();
		}

		public bool IsInterstitialReady
		{
			get { return IronSource.Agent.isInterstitialReady (); }
		}

		public bool IsRewardedReady
		{
			get { return IronSource.Agent.isRewardedVideoAvailable (); }
		}

		/// <summary>
		/// Resolves whether the interstitial was shown; false at once when none is ready.
		/// </summary>
		public IPromise<bool> DisplayInterstitial ()
		{
			if (!IsInterstitialReady)
				return Promise<bool>.Resolved (false);

			Promise<bool> promise = new Promise<bool> ();
			interstitialPromise = promise;
			interstitialShown = false;
			IronSource.Agent.showInterstitial ();
			return promise;
		}

		/// <summary>
		/// Resolves whether the video was watched to its reward; false at once when none is ready.
		/// </summary>
		public IPromise<bool> DisplayRewarded ()
		{
			if (!IsRewardedReady)
				return Promise<bool>.Resolved (false);

			Promise<bool> promise = new Promise<bool> ();
			rewardedPromise = promise;
			rewardedEarned = false;
			IronSource.Agent.showRewardedVideo ();
			return promise;
		}

		public void DisplayBanner ()
		{
		}

		public void RefreshAds ()
		{
			IronSource.Agent.loadInterstitial ();
		}

		public void HideBanner ()
		{
		}

		private void OnInterstitialClosed ()
		{
			Promise<bool> promise = interstitialPromise;
			interstitialPromise = null;
			IronSource.Agent.loadInterstitial ();
			if (promise != null)
				promise.Resolve (interstitialShown);
		}

		private void OnRewardedClosed ()
		{
			Promise<bool> promise = rewardedPromise;
			rewardedPromise = null;
			if (promise != null)
				promise.Resolve (rewardedEarned);
		}

		private void OnRewardedAvailabilityChanged (bool available)
		{
			if (available)
				NotificationCenter.Default.SetValueAndForceNotify<bool> (AdsCenter.rewardedVideoFetchedNotification, true);
		}
	}
}
