/*
 * Holds the arena's per-run and per-round counters and sets which arena menu buttons show, locked
 * or unlocked. Reset starts a run at round 1 with five hearts and reloads the best score and best
 * round from DataCache. StartNextRound advances the round and clears only the per-round counters,
 * and Save writes the best values back. The static updateUI checks unlocking with an achievement
 * key and plays the unlock animation once, caching a flag so later calls show the unlocked buttons
 * directly.
 */
using System.Collections.Generic;
using PeldeLix.Module.Cache;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.ShopLocal;
using UnityEngine;

public class ArenaState : MonoBehaviour
{
    private static string bestScoreKey = "ArenaBestScoreKey";
    private static string bestRoundKey = "ArenaBestRoundKey";
    private static string unlockedAnimatedKey = "ArenaUnlockedAnimatedKey";
    /// <summary>
    /// The achievement key is built as "Level" + levelToUnlock, so with 2 the key checked is
    /// "Level2".
    /// </summary>
    private static int levelToUnlock = 2;

    public int roundNb = 1;

    /// <summary>
    /// Indexed by round number minus one through getRoundExp, which clamps the index, so rounds
    /// past the end of the list reuse its last entry.
    /// </summary>
    public List<int> roundExp;
    public int roundXP;
    public int totalHearts = 0;
    public int previousHearts = 0;
    public int totalEnemiesKilled;
    public int enemiesKilled;
    public int collectedCollectibles;
    public int totalScore = 0;
    public int bestScore = 0;
    public int bestRound = 1;

    public bool wonRound = false;
    /// <summary>
    /// While this is false, an unlocked arena still shows the locked buttons until updateUI plays
    /// the animation.
    /// </summary>
    public static bool hasBeenAnimated { get { return DataCache.GetBool(unlockedAnimatedKey); } }
    public static bool isUnlocked { get { return Achievement.checkAchievementKey("Level" + levelToUnlock); } }

    public static void updateUI(bool changeToAnimate = false)
    {
        bool isUnlocked = ArenaState.isUnlocked;
        Debug.LogWarning("Unlocked: " + isUnlocked);
        MenusUIManager uiManager = GameManager.Instance.menusUiManager;
        // The menu manager may not exist yet, so this retries every 0.1 s until it does, with the
        // same changeToAnimate.
        if (uiManager == null)
        {
            Sequence.Create().AddDelay(0.1f).AddMethod(() => { updateUI(changeToAnimate); }).Run();
            return;
        }
        if (isUnlocked == false)
        {
            if (uiManager.arenaLockedButton != null)
            {
                uiManager.arenaLockedButton.SetActive(true);
            }
            if (uiManager.arenaUnlockedButton != null)
            {
                uiManager.arenaUnlockedButton.SetActive(false);
            }
            if (uiManager.arenaLockedButtonAndroid != null)
            {
                uiManager.arenaLockedButtonAndroid.SetActive(true);
            }
            if (uiManager.arenaUnlockedButtonAndroid != null)
            {
                uiManager.arenaUnlockedButtonAndroid.SetActive(false);
            }
        }
        else
        {
            if (hasBeenAnimated == true)
            {
                if (uiManager.arenaLockedButton != null)
                {
                    uiManager.arenaLockedButton.SetActive(false);
                }
                if (uiManager.arenaUnlockedButton != null)
                {
                    uiManager.arenaUnlockedButton.SetActive(true);
                }
                if (uiManager.arenaLockedButtonAndroid != null)
                {
                    uiManager.arenaLockedButtonAndroid.SetActive(false);
                }
                if (uiManager.arenaUnlockedButtonAndroid != null)
                {
                    uiManager.arenaUnlockedButtonAndroid.SetActive(true);
                }
            }
            else
            {
                // On the first call after unlocking, the locked buttons stay visible, the unlock
                // animator starts after 0.3 s and the flag is cached, so this branch runs only
                // once.
                if (uiManager.arenaLockedButton != null)
                {
                    uiManager.arenaLockedButton.SetActive(true);
                }
                if (uiManager.arenaUnlockedButton != null)
                {
                    uiManager.arenaUnlockedButton.SetActive(false);
                }
                if (uiManager.arenaLockedButtonAndroid != null)
                {
                    uiManager.arenaLockedButtonAndroid.SetActive(true);
                }
                if (uiManager.arenaUnlockedButtonAndroid != null)
                {
                    uiManager.arenaUnlockedButtonAndroid.SetActive(false);
                }

                Sequence.Create().AddDelay(0.3f).AddMethod(() => { uiManager.arenaUnlockAnimator.enabled = true; }).Run();
                if (changeToAnimate)
                {
                    GameManager.Instance.status = GameStatus.MainMenu;
                }
                DataCache.CacheValue(true, unlockedAnimatedKey);
            }
        }
    }

    void Start()
    {
        Reset();
    }

    public void StartArena()
    {
        Reset();
    }

    public void StartNextRound()
    {
        // Incrementing before RoundReset makes roundXP come from the new round, so going from
        // round 1 to round 2 reads roundExp[1].
        roundNb++;
        RoundReset();
    }

    public void RoundReset()
    {
        enemiesKilled = 0;
        collectedCollectibles = 0;
        roundXP = getRoundExp();
    }

    public void Reset()
    {
        roundNb = 1;
        // roundNb is set first so RoundReset reads roundXP from roundExp[0].
        RoundReset();

        totalHearts = 5;
        previousHearts = 5;
        totalEnemiesKilled = 0;
        totalScore = 0;
        // Best values are reloaded from DataCache on each reset, so values set on this object are
        // lost unless Save ran before.
        bestScore = DataCache.GetInt(bestScoreKey);
        bestRound = DataCache.GetInt(bestRoundKey);
    }

    public void Save()
    {
        DataCache.CacheValue(bestScore, bestScoreKey);
        DataCache.CacheValue(bestRound, bestRoundKey);
    }

    public int getRoundExp()
    {
        // With three entries and roundNb 5 the index is min(2, max(0, 4)) = 2, and roundNb 0 or
        // less gives index 0.
        return roundExp[Mathf.Min(roundExp.Count - 1, Mathf.Max(0, roundNb - 1))];
    }
}
