/*
 * Connects the game to the platform's game services through the native plugin binding. Awake
 * authenticates the local user and, on success, loads the achievement list and builds one
 * leaderboard object for the total board and one per level. OnLeaderboardLoaded collects these
 * into leaderboards as each load finishes. The Send and Mark methods report scores and achievement
 * progress under IDs built by appending a level number, "-1" for the arena, or a copter count to
 * the static prefixes. The Show methods open the native leaderboard or achievement screens, and
 * the report callbacks only log their outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class GameCenterManager: MonoBehaviour
{
    /// <summary>
    /// Leaderboard ID for the running total. Level boards use LevelLeaderboardNamePrefix followed
    /// by the level number, and the arena uses that prefix followed by "-1".
    /// </summary>
    public static string TotalLeaderboardName = "com.peldelix.monstercopter.totaldiamonds";
    public static string LevelLeaderboardNamePrefix = "com.peldelix.monstercopter.level";
    public static string LevelAchievementNamePrefix = "com.peldelix.monstercopter.finishlevel";
    public static string CoptersUnlockedAchievementNamePrefix = "com.peldelix.monstercopter.coptersunlocked";
    
    public LevelManager levelManager;
    [HideInInspector]
    public List<Leaderboard> leaderboards = new List<Leaderboard>();
    [HideInInspector]
    public List<Achievement> achievements = new List<Achievement>();
    
    [Header("Achievements thresholds")]
    public int[] levelsToMarkAsFinished;
    /// <summary>
    /// Copter-count thresholds read by UnlockedCopter. The loop there stops at the first entry
    /// above the current count, so entries must be in ascending order for later ones to be reached.
    /// </summary>
    public int[] coptersUnlockedAchievementsNumbers;

    /// <summary>
    /// Read from the plugin on every access, so each check reflects the current authentication
    /// state rather than the result seen in Awake.
    /// </summary>
    private static bool loggedIn => NPBinding.GameServices.LocalUser.IsAuthenticated;

    private void Awake()
    {
        Debug.Log("GC: Awake");
        // Login to game center
        NPBinding.GameServices.LocalUser.Authenticate((success, error) =>
        {
            Debug.Log("GC: " + success + " /// " + error.GetPrintableString());
            if (!success) return;
            
            NPBinding.GameServices.LoadAchievements(delegate(Achievement[] loadedAchievements, string errorAchievement)
            {
                // A null result leaves the previous list in place.
                if (loadedAchievements != null) achievements = loadedAchievements.ToList();
            });
            
            // Load all leaderboards
            LoadAllLeaderboards();
        });
    }
    
    
    public void SendTotalExp(long exp)
    {
        if (!loggedIn) return;
        
        NPBinding.GameServices.ReportScoreWithID(TotalLeaderboardName, exp, 
            (bool success, string error) => {
                Debug.Log("GC: Updated total EXP: " + (success ? "Success" : error.GetPrintableString()));
            }
        );
    }
    
    public void SendArenaScore()
    {
        ArenaState state = GameManager.Instance.arenaState;
        // The arena shares the level-board prefix, with "-1" in place of a level number;
        // ShowArenaLeaderboard opens the same ID. Rounds go to a second board whose ID adds
        // ".rounds".
        string arenaScoreName = LevelLeaderboardNamePrefix + "-1";
        string arenaRoundName = arenaScoreName + ".rounds";
        // Both values are the arena's best results held in ArenaState, not the figures from the
        // round just played.
        long score = state.bestScore;
        long rounds = state.bestRound;
            
            
        NPBinding.GameServices.ReportScoreWithID(arenaScoreName, score, 
            (bool success, string error) => {
                Debug.Log("GC: Updated arena score: " + (success ? "Success" : error.GetPrintableString()));
            }
        );

        NPBinding.GameServices.ReportScoreWithID(arenaRoundName, rounds, 
            (bool success, string error) => {
                Debug.Log("GC: Updated arena rounds: " + (success ? "Success" : error.GetPrintableString()));
            }
        );
    }
    
    public void SendExpForLevel(long exp, Level l)
    {
        if (!loggedIn) return;
        
        NPBinding.GameServices.ReportScoreWithID(LevelLeaderboardNamePrefix + l.number, exp, 
            (bool success, string error) => {
                Debug.Log("GC: Updated EXP for level " + l.number + ": " + (success ? "Success" : error.GetPrintableString()));
            }
        );
    }
    
    public void MarkLevelFinished(Level l)
    {
        if (!loggedIn) return;
        
        // Progress 100 marks the achievement as complete.
        if (levelsToMarkAsFinished.Contains(l.number))
        {
            NPBinding.GameServices.ReportProgressWithID(LevelAchievementNamePrefix + l.number, 100, 
                (bool success, string error) => {
                    Debug.Log("GC: Achievement '"+LevelAchievementNamePrefix+l.number+"' done: " + (success ? "Success" : error.GetPrintableString()));
                }
            );
        }
    }

    public void UnlockedCopter()
    {
        if (!loggedIn) return;

        int unlockedCopters = PeldeLix.Module.ShopLocal.ShopManager.Instance.nbUnlocked;
        // Reports every threshold already reached, not only a newly crossed one. Example:
        // thresholds {1, 5, 10} with 6 copters unlocked report the IDs ending in 1 and 5, then the
        // loop stops because 10 > 6.
        for (int i = 0; i < coptersUnlockedAchievementsNumbers.Length && coptersUnlockedAchievementsNumbers[i] <= unlockedCopters; i++)
        {
            // Copied into a local so that each logging callback prints its own threshold rather
            // than the shared loop counter.
            int threshold = coptersUnlockedAchievementsNumbers[i];
            NPBinding.GameServices.ReportProgressWithID(CoptersUnlockedAchievementNamePrefix + threshold, 100,
                (bool success, string error) => {
                    Debug.Log("GC: Achievement '" + CoptersUnlockedAchievementNamePrefix +
                              threshold + "' done: " +
                              (success ? "Success" : error.GetPrintableString()));
                }
            );
        }
    }

    /// <summary>
    /// i is placed in the board ID as a level number, so it must match a Level.number rather than a
    /// list index.
    /// </summary>
    public void ShowLevelLeaderboard(int i) 
    {
        NPBinding.GameServices.ShowLeaderboardUIWithID(LevelLeaderboardNamePrefix + i, eLeaderboardTimeScope.ALL_TIME, delegate(string error) 
        {
            Debug.Log("Leaderboard show error: " + error.GetPrintableString()); 
        }); 
    }    
    public void ShowArenaLeaderboard() 
    {
        NPBinding.GameServices.ShowLeaderboardUIWithID(LevelLeaderboardNamePrefix + "-1", eLeaderboardTimeScope.ALL_TIME, delegate(string error) 
        {
            Debug.Log("Leaderboard show error: " + error.GetPrintableString()); 
        }); 
    }
    
    public void ShowLeaderBoards()
    {
        if (!loggedIn) return;
        
        NPBinding.GameServices.ShowLeaderboardUIWithID(TotalLeaderboardName, eLeaderboardTimeScope.ALL_TIME, delegate(string error) 
        {
            Debug.Log("Leaderboards show error: " + error); 
        }); 
    }
    
    public void ShowAchievements()
    {
        if (!loggedIn) return;
        
        NPBinding.GameServices.ShowAchievementsUI(delegate(string error) 
        {
            Debug.Log("Achievements show error: " + error); 
        }); 
    }

    private void LoadAllLeaderboards()
    {
        if (!loggedIn) return;
        PeldeLix.Module.Invoke.Sequence.Create()
            .AddMethod(() =>
            {
                // Get all levels
                List<Level> levels = levelManager.levels;

                // Only the local user's entry is needed, so one result is enough. The board is
                // recorded once its scores are loaded.
                Leaderboard totalLb = NPBinding.GameServices.CreateLeaderboardWithID(TotalLeaderboardName);
                totalLb.MaxResults = 1;
                // Success is judged only by a null error. The scores passed back are ignored, and
                // OnLeaderboardLoaded reads the local score from the board itself.
                totalLb.LoadTopScores((scores, localUserScore, error) => OnLeaderboardLoaded(totalLb, error == null));

                // Load all the given levels leaderboards
                foreach (Level l in levels)
                {
                    Leaderboard lb = NPBinding.GameServices.CreateLeaderboardWithID(LevelLeaderboardNamePrefix + l.number);
                    lb.MaxResults = 1;
                    // Each foreach iteration has its own lb, so every callback receives the board
                    // it was created for.
                    lb.LoadTopScores((scores, localUserScore, error) => OnLeaderboardLoaded(lb, error == null));
                }
            })
            .Run();
    }

    /// <summary>
    /// Called once per board load. Failures are logged and the board is not recorded, so
    /// leaderboards can hold fewer boards than were requested and fills in callback order.
    /// </summary>
    private void OnLeaderboardLoaded(Leaderboard board, bool success)
    {
        if (!success)
        {
            Debug.Log("GC: Failed to load '"+board.GlobalIdentifier+"'");
            return;
        }

        Debug.Log("GC: Loaded '"+board.GlobalIdentifier+"' with "+board.LocalUserScore?.Value+"..");

        // Contains keeps a board that is already in the list from being added twice.
        if (!leaderboards.Contains(board)) leaderboards.Add(board);
    }
}
