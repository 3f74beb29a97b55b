/*
 * String-valued enum: the private constructor limits instances to the static fields. The implicit
 * conversion lets each field be passed as a string event key, which is how GameAnalyticsProvider
 * compares keys.
 */
using UnityEngine;

namespace PeldeLix.Services.ExternalServices.Analytics
{
    public sealed class CommonEventName
    {
        private string _eventName;

        private CommonEventName(string eventName)
        {
            _eventName = eventName;
        }

        /// <summary>
        /// Lets string APIs such as string.Equals take these values directly.
        /// </summary>
        public static implicit operator string(CommonEventName e)
        {
            return e._eventName;
        }

        public override string ToString()
        {
            return _eventName;
        }

        public static CommonEventName StartGame = new CommonEventName("START_GAME");

        public static CommonEventName EndGame = new CommonEventName("END_GAME");

        public static CommonEventName ShowInterstitial = new CommonEventName("SHOW_INTERSTITIAL");

        public static CommonEventName ShowRewarded = new CommonEventName("SHOW_REWARDED");

        public static CommonEventName BuyProduct = new CommonEventName("BUY_PRODUCT");

        public static CommonEventName InAppTransactionLaunched = new CommonEventName("IAP_LAUNCHED");

        public static CommonEventName InAppTransactionSucceeded = new CommonEventName("IAP_SUCCEEDED");

        public static CommonEventName InAppTransactionFailed = new CommonEventName("IAP_FAILED");

        public static CommonEventName EarnedExperience = new CommonEventName("EARNED_EXPERIENCE");
    }
}
