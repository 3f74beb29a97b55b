/*
 * Runs the results screen for a won level. When enabled during the EndGame status, it resets the
 * panel and then runs a timed chain: count up the collected-collectible score, rate three stars
 * (life, collectibles, enemies) with a bonus for each star reached, count up to the total, grant
 * that total as experience and report analytics. totalScore is shared state: animateScore seeds
 * it, animateStars adds to it, and earnExp, animateTotalScore and the rewarded flow read it. The
 * buttons stay dimmed until the experience animation's callbacks re-enable them. After a
 * successful rewarded ad, watchedRewarded grants the total a second time and makes later
 * navigation skip the interstitial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PeldeLix.Tools.Extensions;

public class EndGameUI : MonoBehaviour
{
    [Header("Buttons")]
    public List<Button> buttons;
    public Button x2Diamonds;

    [Header("Stars part")]
    public int diamondsEarnedForStar = 50;
    public int diamondsEarnedForStarHardcore = 100;
    public Color completedStarTextColor = Color.white;
    public Color notCompletedStarTextColor = Color.gray;

    [Header("Experience Part")]
    public PlayerXPUI xpUI;

    [Header("Score part")]
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI bestScoreText;
    /// <summary>
    /// Tints for the star images themselves; the text colours above tint only the "+N" bonus
    /// labels.
    /// </summary>
    public Color completedStarColor;
    public Color notCompletedStarColor;

    [Header("Life star part")]
    public Image lifeStar;
    public TextMeshProUGUI lifePercentageText;
    public TextMeshProUGUI lifeEarnedDiamondsText;

    [Header("Diamonds star part")]
    public Image diamondsStar;
    public TextMeshProUGUI diamondsPercentageText;
    public TextMeshProUGUI diamondsEarnedDiamondsText;

    [Header("Enemies star part")]
    public Image enemiesStar;
    public TextMeshProUGUI enemiesPercentageText;
    public TextMeshProUGUI enemiesEarnedDiamondsText;

    [Header("Animation Duration")]
    public float animationDuration = .5f;
    
    [Header("Sounds")]
    public AudioSource audioSource;
    
    [Header("MISC")]
    public ParticleSystem[] collectibleShowerPS;
    public TextMeshProUGUI stageNumberText;
    public GameObject blingBling;
    public GameObject hardCoreBackground;
    
    CurrentLevel currentLevel;
    int totalScore;
    /// <summary>
    /// Filled by xpUI.AnimateExp and read by showUnlocks; emptied again on every enable.
    /// </summary>
    List<int> levelsUnlocked;
    int unlockClickCount;

    /// <summary>
    /// Set only after a rewarded ad completes; from then on the x2 button is gone, EnableButtons
    /// leaves it alone and showInterstitial shows no ad.
    /// </summary>
    bool watchedRewarded;
    public void OnEnable()
    {
        // Enabling the object in any other game status leaves the panel untouched.
        if(GameManager.Instance.status != GameStatus.EndGame)
        {
            return;
        }

        levelsUnlocked = new List<int>();
        // Dims and disables every button while the animations play, including the x2 button.
        EnableButtons(false, false);
        currentLevel = GameManager.Instance.levelManager.currentLevel;
        this.stageNumberText.text = "Stage " + currentLevel.level.number;
        var diamondsBonus = currentLevel.level.isHardCore ? diamondsEarnedForStarHardcore : diamondsEarnedForStar;
        diamondsEarnedDiamondsText.text = "+" + diamondsBonus;
        enemiesEarnedDiamondsText.text = "+" + diamondsBonus;
        lifeEarnedDiamondsText.text = "+" + diamondsBonus;
        hardCoreBackground.SetActive(currentLevel.level.isHardCore);
        // Needs currentLevel to be assigned first, because it reads the level's saved best score
        // and star flags.
        resetUI();
        // User stats
        LevelManager levelManager = GameManager.Instance.levelManager;
        // These are captured when the screen opens, so the analytics call at the end of the chain
        // reports the copter and unlock count from that moment.
        PeldeLix.Module.ShopLocal.ShopItem copter = PeldeLix.Module.ShopLocal.ShopManager.Instance.playersItem;
        int nbLevels = levelManager.getNbUnlocked();
        // Animations
        PeldeLix.Module.Invoke.Sequence.Create()
        .AddDelay(0.01f)
        .AddMethod(delegate
        {
            // Runs first, before animateScore reads collectedCollectibles.
            currentLevel.EndGame(true);
            // update quick actions on success
            SetupQuickAction();
        })
        //Score part
        .AddDelay(animationDuration)
        .AddMethod(animateScore)
        //Stars part
        .AddDelay(1.5f * animationDuration)
        .AddMethod(() =>
        {
            // With animationDuration 0.5, the stars start 0.75 s apart, so the last bonus is added
            // 1.5 s in, well before animateTotalScore runs 2.5 s after the first star.
            animateStars();
        })
        //Exp part
        .AddDelay(5f * animationDuration)
        .AddMethod(animateTotalScore)
        .AddDelay(1.5f * animationDuration)
        .AddMethod(() =>
        {
            // Experience must be granted before animateExp plays the bar animation.
            earnExp();
        })
        .AddMethod(animateExp)
        .AddMethod(() =>
        {
            GameManager.Instance.analyticsManager.EndGame(true, levelManager.currentLevel.level, copter, PeldeLix.Module.ShopLocal.ShopManager.Instance.nbUnlocked,
                nbLevels, levelManager.currentLevel.time, levelManager.currentLevel.killedEnemies, levelManager.currentLevel.remainingLife,
                levelManager.currentLevel.collectedCollectibles, totalScore);
        })
        //Run!
        .Run();
    }

    /// <summary>
    /// The value sent to the game centre is the larger of this run and the stored best, e.g.
    /// totalScore 120 with best 150 sends 150. isReward only tags the analytics event; the rewarded
    /// path calls this a second time to grant the same total again.
    /// </summary>
    private void earnExp(bool isReward = false)
    {
        PlayerXPManager.Instance.earnExp(totalScore);
        GameManager.Instance.gameCenterManager.SendExpForLevel(Mathf.Max(totalScore, currentLevel.level.bestScore), currentLevel.level);
        GameManager.Instance.gameCenterManager.MarkLevelFinished(currentLevel.level);
        GameManager.Instance.analyticsManager.EarnExp(totalScore, isReward);
    }

    private void animateExp()
    {
        // AnimateExp returns the levels unlocked by the gain and takes two callbacks: one
        // refreshes the arena UI and re-enables the buttons, the other is showUnlocks.
        levelsUnlocked = xpUI.AnimateExp(totalScore, animationDuration, watchedRewarded, collectibleShowerPS, () =>
        {
            ArenaState.updateUI(true);
            EnableButtons(b: true, x2: true);
        }, showUnlocks);
    }

    public void showUnlocks()
    {
        // blingBling is hidden only when something was unlocked, but the ShowUnlocks callback
        // re-shows it in every case.
        if(levelsUnlocked.Count != 0)
        {
            if (blingBling != null)
            {
                blingBling.SetActive(false);
            }
        }
        GameManager.Instance.menusUiManager.animationController.ShowUnlocks(levelsUnlocked, () => {
            EnableButtons(b: true, x2: true);
            if (blingBling != null)
            {
                blingBling.SetActive(true);
            }
            ArenaState.updateUI(true);
        });
    }

    /// <summary>
    /// i selects the star: 0 is life, 1 is collectibles and 2 is enemies. Each call schedules the
    /// next one 1.5 × animationDuration later and stops after 2.
    /// </summary>
    private void animateStars(int i = 0)
    {
        //Compute numbers
        int reference = i == 0 ? currentLevel.startingLife : (i == 1 ? currentLevel.totalCollectibles : currentLevel.totalEnemies);
        int value = i == 0 ? currentLevel.remainingLife : (i == 1 ? currentLevel.collectedCollectibles : currentLevel.killedEnemies);
        Image star = i == 0 ? lifeStar : (i == 1 ? diamondsStar : enemiesStar);
        TextMeshProUGUI percentageText = i == 0 ? lifePercentageText : (i == 1 ? diamondsPercentageText : enemiesPercentageText);
        TextMeshProUGUI bonusText = i == 0 ? lifeEarnedDiamondsText : (i == 1 ? diamondsEarnedDiamondsText : enemiesEarnedDiamondsText);
        if( i == 0 && currentLevel.level.isHardCore)
        {
            // On hardcore levels the life ratio is taken against 1, so any remaining life of 1 or
            // more scores at least 100% and earns the star.
            reference = 1;
        }
        // The result is truncated: 7 of 10 gives 70, and 29 of 30 gives 96, so no star.
        int percentage = (int)((float)value / reference * 100f);
        //If star: add collectibles number
        if (percentage >= 100)
        {
            // The bonus is added immediately, before the percentage count-up finishes.
            totalScore += currentLevel.level.isHardCore ? diamondsEarnedForStarHardcore : diamondsEarnedForStar;
        }
        //Animations
        audioSource.Play();
        // Counts the label from 0 to the percentage over animationDuration and stops the sound
        // when the count ends.
        Extensions.CountTo(0, percentage, animationDuration, (int val) => { percentageText.text = val + "%"; }, () => audioSource.Stop(), Easings.EasingFunctions.Linear);

        PeldeLix.Module.Invoke.Sequence.Create()
            .AddDelay(animationDuration)
            .AddMethod(() =>
            {
                // The star image is recoloured only when reached; otherwise it keeps the colour
                // resetUI gave it from the level's saved star flag.
                bool done = percentage >= 100;
                bonusText.color = done ? completedStarTextColor : notCompletedStarTextColor;
                if (done)
                {
                    star.color = completedStarColor;
                }
            })
            .Run();


        if (i != 2)
        {
            PeldeLix.Module.Invoke.Sequence.Create()
                .AddDelay(3 * animationDuration / 2f)
                .AddMethod(() =>
                {
                    animateStars(i+1);
                })
                .Run();
        }


    }
    
    /// <summary>
    /// The star images start out showing whether each star was already earned on an earlier run;
    /// the percentages and bonus labels start out blank.
    /// </summary>
    private void resetUI()
    {
        setScoreText(0);
        bestScoreText.text = currentLevel.level.bestScore.ToString();

        lifeStar.color = currentLevel.level.lifeStar ? completedStarColor : notCompletedStarColor;
        diamondsStar.color = currentLevel.level.collectiblesStar ? completedStarColor : notCompletedStarColor;
        enemiesStar.color = currentLevel.level.enemiesStar ? completedStarColor : notCompletedStarColor;

        lifePercentageText.text = "0 %";
        diamondsPercentageText.text = "0 %";
        enemiesPercentageText.text = "0 %";

        enemiesEarnedDiamondsText.color = notCompletedStarTextColor;
        diamondsEarnedDiamondsText.color = notCompletedStarTextColor;
        lifeEarnedDiamondsText.color = notCompletedStarTextColor;
    }

    /// <summary>
    /// Resets totalScore to the collectible count on every showing, so the star bonuses added
    /// afterwards start from a fresh base.
    /// </summary>
    private void animateScore()
    {
        totalScore = currentLevel.collectedCollectibles;
        audioSource.Play();
        Extensions.CountTo(0, totalScore, animationDuration, (int value) => { setScoreText(value); }, () => audioSource.Stop(), Easings.EasingFunctions.Linear);
    }

    private void animateTotalScore()
    {
        audioSource.Play();
        // Only the star bonuses animate here, e.g. 40 collectibles plus two stars at 50 counts
        // from 40 to 140.
        Extensions.CountTo(currentLevel.collectedCollectibles, totalScore, animationDuration, (int value) => { setScoreText(value); }, () => audioSource.Stop(), Easings.EasingFunctions.Linear);
        GameManager.Instance.menusUiManager.moneyAnimator.Animate(scoreText.transform, this.xpUI.expProgression.transform.parent);
        // The new best is written and saved after a delay equal to the count-up, so its label
        // changes as the count ends.
        if(totalScore > currentLevel.level.bestScore)
        {
            PeldeLix.Module.Invoke.Sequence.Create()
            .AddDelay(animationDuration)
            .AddMethod(() =>
            {
                bestScoreText.text = totalScore.ToString();
                currentLevel.level.bestScore = totalScore;
                currentLevel.level.Save();
            })
            .Run();
        }
    }

    // Buttons
    /// <summary>
    /// Start a new Level
    /// </summary>
    public void StartNextGame()
    {
        bool isHardcore = currentLevel.level.isHardCore;
        Extensions.SetTimeScale(1f);
        // The continuation runs whatever boolean the interstitial promise resolves with.
        showInterstitial().ThenInMainThread(b =>
        {
            LevelManager lm = GameManager.Instance.levelManager;
            List<Level> l = lm.levels;
            int i = 0;
            if (isHardcore)
            {
                for (i = 0; i < l.Count; i++)
                {
                    // The current level can match either a list entry or that entry's hardcore
                    // variant. The next index is clamped, so on the last entry the same level is
                    // started again.
                    if (l[i] == currentLevel.level || l[i].hardCoreLevel == currentLevel.level)
                    {
                        Level level = l[Mathf.Min(i + 1, l.Count - 1)];
                        // In hardcore mode the hardcore variant of the next list entry is started.
                        lm.StartLevel(level.hardCoreLevel, null, false);
                    }
                }
            }
            else
            {
                for (i = 0; i < l.Count; i++)
                {
                    if (l[i] == currentLevel.level || l[i].hardCoreLevel == currentLevel.level)
                    {
                        Level level = l[Mathf.Min(i + 1, l.Count - 1)];
                        lm.StartLevel(level, null, false);
                    }
                }
            }
        });
    }

    public void RestartLevel()
    {
        Extensions.SetTimeScale(1f);
        showInterstitial().ThenInMainThread(b =>
        {
            GameManager.Instance.levelManager.StartLevel(GameManager.Instance.levelManager.currentLevel.level, null, false);
        });
    }

    public void SelectHelico()
    {
        Extensions.SetTimeScale(1f);
        showInterstitial().ThenInMainThread(b =>
        {
            GameManager.Instance.menusUiManager.GoToShop();
        });
    }

    public void EnableButtons(bool b=true, bool x2 = true)
    {
        // Full opacity when enabled, 0.65 when disabled; the alpha is applied to each button image
        // and to every image beneath it.
        float a = b ? 1 : .65f;
        foreach(var tmpbutton in buttons)
        {
            tmpbutton.interactable = b;
            Color c = tmpbutton.GetComponent<Image>().color;
            c.a = a;
            tmpbutton.GetComponent<Image>().color = c;
            foreach (Image image in tmpbutton.GetComponentsInChildren<Image>())
            {
                Color contentColor = image.color;
                contentColor.a = a;
                image.color = contentColor;
            }
        }
        // Skipped once a reward has been watched, because the x2 button's object has been
        // destroyed by then.
        if (!watchedRewarded)
        {
            // The x2 button becomes clickable only when requested and when a rewarded ad is ready.
            x2Diamonds.interactable = x2 && PeldeLix.Module.AdsCenter.AdsCenter.Instance.IsRewardedReady;
            Color c = x2Diamonds.GetComponent<Image>().color;
            c.a = a;
            x2Diamonds.GetComponent<Image>().color = c;
            Image[] images = x2Diamonds.GetComponentsInChildren<Image>();
            foreach(Image image in images)
            {
                Color contentColor = image.color;
                contentColor.a = a;
                image.color = contentColor;
            }
        }
    }

    public void WatchRewarded()
    {
        if (!PeldeLix.Module.AdsCenter.AdsCenter.Instance.IsRewardedReady)
        {
            return;
        }
        x2Diamonds.interactable = false;
        // All buttons go to half-transparent white and non-interactable while the ad plays.
        Color a = Color.white;
        a.a = .5f;
        foreach (var tmpbutton in buttons)
        {
            tmpbutton.interactable = false;
            tmpbutton.GetComponent<Image>().color = a;
        }
        GameManager.Instance.adsManager.StartRewarded().ThenInMainThread(b =>
        {
            if (!b)
            {
                // When the ad did not complete, every button is restored, including the x2 button.
                EnableButtons();
            }
            else
            {
                watchedRewarded = true;
                // Locked, as after the first count, until the reward's count ends.
                EnableButtons(b: false, x2: false);
                Destroy(x2Diamonds.gameObject);
                // Analytics
                var parameters = new Dictionary<string, object>();
                parameters.Add("TotalScore", totalScore);
                GameManager.Instance.analyticsManager.printRewarded("EndGameRewarded", parameters);
                // Grants totalScore a second time, which is the doubling the x2 button offers.
                earnExp(isReward: true);
                PeldeLix.Module.Invoke.Sequence.Create()
                    .AddDelay(.5f)
                    .AddMethod(animateExp)
                    .Run();
            }
        });
    }

    public void GoHome()
    {
        showInterstitial().ThenInMainThread(b =>
        {
            GameManager.Instance.menusUiManager.GoToMenu();
        });
    }

    public void SetupQuickAction() {
        bool isHardCore = currentLevel.level.isHardCore;
        // Points the matching quick action (normal or hardcore) at the last unlocked level, after
        // EndGame has updated the unlocks.
        Level newLevel = GameManager.Instance.levelManager.getLastUnlockedLevel(isHardCore);
        if(isHardCore) {
            GameManager.Instance.gameObject.GetComponent<QuickActionsManager>().UpdatePlayNowHardcoreAction(newLevel.number);
        } else {
            GameManager.Instance.gameObject.GetComponent<QuickActionsManager>().UpdatePlayNowAction(newLevel.number);
        }
    }

    public void setScoreText(int score)
    {
        scoreText.text = score.ToString();
    }

    public RSG.IPromise<bool> showInterstitial()
    {
        if (watchedRewarded)
        {
            // No ad is shown after a rewarded ad; the promise resolves at once, so navigation
            // proceeds straight away.
            return RSG.Promise<bool>.Resolved(false);
        }
        if(blingBling != null)
        {
            // blingBling is hidden before the interstitial is requested.
            blingBling.SetActive(false);
        }
        return GameManager.Instance.adsManager.ShowEndGameDisplay();
    }

    public void ShowLevelLeaderboard()
    {
        // Opens the leaderboard keyed by the current level's number.
        GameManager.Instance.gameCenterManager.ShowLevelLeaderboard(GameManager.Instance.levelManager.currentLevel.level.number);
    }

}
