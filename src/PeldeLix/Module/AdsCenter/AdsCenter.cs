using RSG;
using UnityEngine;

namespace PeldeLix.Module.AdsCenter
{
	/// <summary>
	/// Shows interstitials, paced between finished games, and rewarded videos.
	/// </summary>
	public class AdsCenter
	{
		/// <summary>
		/// Sent through NotificationCenter (with true) when a rewarded video becomes ready.
		/// </summary>
		public static string rewardedVideoFetchedNotification = "AdsCenterRewardedVideoFetched";

		public static AdsCenter Instance { get; private set; }

		public static bool IsInitialized
		{
			get { return Instance != null; }
		}

		private IAdsProvider provider;
		private int minDelayBetweenInterstitials;
		private int maxDelayBetweenInterstitials;
		private int nbGamesBetweenInterstitials;
		private bool adOnFirstGame;

		private int gamesPlayed;
		private int gamesSinceLastInterstitial;
		private float lastInterstitialTime;

		/// <summary>
		/// Only the first call does anything.
		/// </summary>
		public static void Init (int minDelayBetweenInterstitials = 0, int maxDelayBetweenInterstitials = 0, int nbGamesBetweenInterstitials = 0, bool adOnFirstGame = false, string appleAppKey = null, string androidAppKey = null)
		{
			if (IsInitialized)
				return;

			AdsCenter center = new AdsCenter ();
			center.minDelayBetweenInterstitials = minDelayBetweenInterstitials;
			center.maxDelayBetweenInterstitials = maxDelayBetweenInterstitials;
			center.nbGamesBetweenInterstitials = nbGamesBetweenInterstitials;
			center.adOnFirstGame = adOnFirstGame;
			center.lastInterstitialTime = Time.realtimeSinceStartup;
			center.provider = new IronSourceAdsProvider ();
			Instance = center;
			center.provider.Init (appleAppKey, androidAppKey);
		}

		public bool IsRewardedReady
		{
			get { return provider.IsRewardedReady; }
		}

		/// <summary>
		/// Resolves true when the video was watched to its reward.
		/// </summary>
		public IPromise<bool> DisplayRewarded ()
		{
			return provider.DisplayRewarded ();
		}

		/// <summary>
		/// Called once per finished game; resolves whether an interstitial was shown.
		/// The first game shows one only with adOnFirstGame. After that one is shown when at least
		/// minDelay seconds passed since the last one (or since Init) and either
		/// nbGamesBetweenInterstitials games were played since, or maxDelay seconds passed (a
		/// maxDelay of 0 or less sets no such limit).
		/// </summary>
		public IPromise<bool> DisplayEndGameInterstitial ()
		{
			gamesPlayed++;
			gamesSinceLastInterstitial++;

			float elapsed = Time.realtimeSinceStartup - lastInterstitialTime;
			bool show;
			if (gamesPlayed == 1)
			{
				show = adOnFirstGame;
			}
			else
			{
				bool enoughGames = gamesSinceLastInterstitial >= nbGamesBetweenInterstitials;
				bool maxDelayPassed = maxDelayBetweenInterstitials > 0 && elapsed >= maxDelayBetweenInterstitials;
				show = elapsed >= minDelayBetweenInterstitials && (enoughGames || maxDelayPassed);
			}

			if (!show)
				return Promise<bool>.Resolved (false);

			return provider.DisplayInterstitial ().Then (shown =>
			{
				if (shown)
				{
					gamesSinceLastInterstitial = 0;
					lastInterstitialTime = Time.realtimeSinceStartup;
				}
			});
		}
	}
}
