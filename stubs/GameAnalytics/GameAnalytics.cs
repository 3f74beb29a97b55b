// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics): each event is printed to
// stderr as one line ("[GameAnalytics] Design ShowPage 1") and kept in Sent. The enums come from
// src/GameAnalyticsSDK/GAEnums.cs, compiled into this assembly by link.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics : MonoBehaviour
    {
        /// <summary>Host hook, not GameAnalytics API: every event line sent so far, oldest first.</summary>
        public static readonly List<string> Sent = new List<string>();

        public static void Initialize()
        {
            Console.Error.WriteLine("[GameAnalytics] Initialize");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            Send("Progression", progressionStatus, progression01, progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Send("Progression", progressionStatus, progression01, progression02, progression03, score);
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Send("Resource", flowType, currency, amount, itemType, itemId);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Send("Design", eventName, eventValue);
        }

        // One line: the kind, then each value that is not null, separated by spaces.
        private static void Send(string kind, params object[] values)
        {
            string line = "[GameAnalytics] " + kind;
            foreach (object value in values.Where(v => v != null))
                line += " " + Convert.ToString(value, CultureInfo.InvariantCulture);
            Sent.Add(line);
            Console.Error.WriteLine(line);
        }
    }
}
