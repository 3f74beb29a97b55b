// Stand-in for VoxelBusters' Native Plugins (game services and cloud key-value store): the local
// user signs in at once; scores and achievement progress are recorded and printed; a leaderboard
// loads the recorded score at once; the leaderboard and achievement screens print what was
// recorded. The cloud store is never initialised (the game
// keeps cloud use off) and keeps its values in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eCloudDataStoreValueChangeReason
    {
        SERVER,
        INITIAL_SYNC,
        STORE_ACCOUNT_CHANGED
    }

    public enum eLeaderboardTimeScope
    {
        ALL_TIME
    }

    public class NPBinding : MonoBehaviour
    {
        private static NPBinding instance;
        private static readonly GameServices gameServices = new GameServices();
        private static readonly CloudServices cloudServices = new CloudServices();

        /// <summary>The plugin's object, created (kept across scenes) on first use.</summary>
        public static NPBinding Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("NPBinding");
                    instance = go.AddComponent<NPBinding>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        public static GameServices GameServices
        {
            get { return gameServices; }
        }

        public static CloudServices CloudServices
        {
            get { return cloudServices; }
        }
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool, string> _onCompletion)
        {
            IsAuthenticated = true;
            Console.Error.WriteLine("[GameServices] local user signed in");
            _onCompletion?.Invoke(true, null);
        }
    }

    public class Score
    {
        public long Value { get; set; }
    }

    public class Leaderboard
    {
        public delegate void LoadScoreCompletion(Score[] _scores, Score _localUserScore, string _error);

        public string GlobalIdentifier { get; }
        public Score LocalUserScore { get; }
        public int MaxResults { get; set; }

        internal Leaderboard(string globalIdentifier, long localUserScore)
        {
            GlobalIdentifier = globalIdentifier;
            LocalUserScore = new Score { Value = localUserScore };
        }

        /// <summary>Answers at once with the local user's score, the one entry here.</summary>
        public void LoadTopScores(LoadScoreCompletion _onCompletion)
        {
            _onCompletion?.Invoke(new[] { LocalUserScore }, LocalUserScore, null);
        }
    }

    public class Achievement
    {
        internal Achievement() { }
    }

    public class GameServices
    {
        private readonly LocalUser localUser = new LocalUser();
        // Leaderboard id -> the last score reported; achievement id -> the last progress reported.
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        public LocalUser LocalUser
        {
            get { return localUser; }
        }

        public void ReportScoreWithID(string _leaderboardID, long _score, Action<bool, string> _onCompletion)
        {
            scores[_leaderboardID] = _score;
            Console.Error.WriteLine("[GameServices] score " + _score + " reported to " + _leaderboardID);
            _onCompletion?.Invoke(true, null);
        }

        public void ReportProgressWithID(string _achievementID, double _progressPercentage, Action<bool, string> _onCompletion)
        {
            progress[_achievementID] = _progressPercentage;
            Console.Error.WriteLine("[GameServices] achievement " + _achievementID + " at " + _progressPercentage + "%");
            _onCompletion?.Invoke(true, null);
        }

        public void LoadAchievements(Action<Achievement[], string> _onCompletion)
        {
            _onCompletion?.Invoke(progress.Select(p => new Achievement()).ToArray(), null);
        }

        public Leaderboard CreateLeaderboardWithID(string _leaderboardID)
        {
            long score;
            scores.TryGetValue(_leaderboardID, out score);
            return new Leaderboard(_leaderboardID, score);
        }

        public void ShowLeaderboardUIWithID(string _leaderboardID, eLeaderboardTimeScope _timeScope, Action<string> _onCompletion)
        {
            long score;
            string shown = scores.TryGetValue(_leaderboardID, out score) ? "local user's score " + score : "no score reported";
            Console.Error.WriteLine("[GameServices] leaderboard " + _leaderboardID + " (" + _timeScope + "): " + shown);
            _onCompletion?.Invoke(null);
        }

        public void ShowAchievementsUI(Action<string> _onCompletion)
        {
            string shown = progress.Count == 0 ? "none reported"
                : string.Join(", ", progress.Select(p => p.Key + " " + p.Value + "%"));
            Console.Error.WriteLine("[GameServices] achievements: " + shown);
            _onCompletion?.Invoke(null);
        }
    }

    public class CloudServices
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public bool IsInitialised()
        {
            return false;
        }

        /// <summary>The value set for that key, or null.</summary>
        public string GetString(string _key)
        {
            string value;
            values.TryGetValue(_key, out value);
            return value;
        }

        public void SetString(string _key, string _value)
        {
            values[_key] = _value;
        }
    }
}
