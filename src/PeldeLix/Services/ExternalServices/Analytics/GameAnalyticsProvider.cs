/*
 * Maps event keys onto GameAnalytics calls. Start and end keys become progression events, earned
 * experience becomes a resource source event and the IAP success key is ignored. Every other key
 * becomes a design event. The provider always reports ready, and Init adds the GameAnalytics
 * component before initializing.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using PeldeLix.Module.AnalyticsModule;
using UnityEngine;

namespace PeldeLix.Services.ExternalServices.Analytics
{
    public class GameAnalyticsProvider : IAnalyticsProvider
    {
        public bool IsReady
        {
            get { return true; }
        }

        public void Init()
        {
            new GameObject("GameAnalytics").AddComponent<GameAnalytics>();
            GameAnalytics.Initialize();
        }

        public void SendEvent(string key, Dictionary<string, object> parameters)
        {
            // Replaced so that the ContainsKey checks work; required keys such as progression01
            // must still be supplied.
            if (parameters == null)
            {
                parameters = new Dictionary<string, object>();
            }

            if (string.Equals(key, CommonEventName.StartGame))
            {
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, parameters["progression01"].ToString(),
                    parameters.ContainsKey("progression02") ? parameters["progression02"].ToString() : null);
            }
            else if (string.Equals(key, CommonEventName.EndGame))
            {
                string status = (string)parameters["status"];

                // Any status other than fail counts as complete, and a missing score is sent as 0.
                GameAnalytics.NewProgressionEvent(status.Equals("fail") ? GAProgressionStatus.Fail : GAProgressionStatus.Complete,
                    parameters["progression01"].ToString(), parameters.ContainsKey("progression02") ? parameters["progression02"].ToString() : null, null,
                    parameters.ContainsKey("score") ? (int)parameters["score"] : 0);
            }

            else if (string.Equals(key, CommonEventName.InAppTransactionSucceeded))
            {
            }

            else if (string.Equals(key, CommonEventName.EarnedExperience))
            {
                // The values must be a boxed float and strings, since any other boxed type fails
                // the unboxing cast.
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Experience", (float) parameters["amount"],
                    (string) parameters["itemType"], (string) parameters["itemId"]);
            }

            else
            {
                // Only this branch catches errors; for example, a value boxed as a double fails
                // the float cast and is logged instead of thrown.
                try
                {
                    GameAnalytics.NewDesignEvent(key,
                        parameters.ContainsKey("value") ? (float) parameters["value"] : 1);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }
    }
}
