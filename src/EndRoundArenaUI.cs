/*
 * End-of-round screen for arena mode. It reads the shared ArenaState, plays a timed chain of
 * animations and writes the round's results back into that state. Start builds one Sequence:
 * hearts lost, then enemies killed, then round XP (won rounds only), then total score, then
 * experience, and finally saving and reporting. Each animate step counts from the old stored value
 * and then commits the new total, so each step must run once per round. Buttons stay disabled
 * until the experience animation completes, and each navigation button shows an interstitial
 * unless a rewarded heart was earned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Com.LuisPedroFonseca.ProCamera2D;
using PeldeLix.Module.AdsCenter;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.Notification;
using PeldeLix.Module.ShopLocal;
using PeldeLix.Tools.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class EndRoundArenaUI : MonoBehaviour
{
    [Header("UI elements")]
    public Button[] endArenaButtons;

    public Button[] allButtons;

    [Header("Experience Part")]
    public PlayerXPUI xpUI;
    public AudioSource audioSource;

    [Header("Life UI")]
    public Image[] hearts;
    public Sprite heartImg;
    public Sprite heartLostImg;

    [Header("Killed UI")]
    public TextMeshProUGUI killedText;
    public Image killedImage;

    [Header("Round EXP UI")]
    public TextMeshProUGUI roundText;
    public TextMeshProUGUI roundExpText;
    public Color finishedTextColor;
    public Color notFinishedTextColor;

    [Header("Score UI")]
    public TextMeshProUGUI bestScoreText;
    public TextMeshProUGUI scoreText;

    public Button EarnHeartButton;

    public ParticleSystem[] collectibleShowerPS;

    [Header("Misc")]
    public float animationDuration = 0.2f;

    public GameObject blingBling;

    /// <summary>
    /// Set once a rewarded ad grants a heart; it freezes the extra-heart button and skips
    /// interstitials.
    /// </summary>
    private bool watchedRewarded = false;
    /// <summary>
    /// Filled by xpUI.AnimateExp and read by showUnlocks.
    /// </summary>
    private List<int> levelsUnlocked;

    private ShopItem selectedCopter;

    private ArenaState arenaState;

    void Start()
    {
        arenaState = GameManager.Instance.arenaState;

        selectedCopter = ShopManager.Instance.playersItem;
        watchedRewarded = false;
        levelsUnlocked = new List<int>();

        scoreText.text = arenaState.totalScore.ToString();
        bestScoreText.text = arenaState.bestScore.ToString();
        killedText.text = "x " + arenaState.totalEnemiesKilled;
        roundText.text = "Round " + arenaState.roundNb + ":";
        roundExpText.text = "+ " + arenaState.roundXP;
        roundExpText.color = notFinishedTextColor;

        // A round counts as won while at least one heart remains.
        arenaState.wonRound = arenaState.totalHearts > 0;
        // Show the hearts as they were before this round, so animateHeartsLost can then mark the
        // lost ones one by one.
        setHearts(arenaState.previousHearts);

        // Everything starts disabled and dimmed until the sequence re-enables it.
        EnableButtons(false, false);

        var mainSequence = Sequence.Create();
        mainSequence
            .AddDelay(0.75f)
            .AddMethod(animateHeartsLost)
            .AddDelay((arenaState.previousHearts - arenaState.totalHearts)*animationDuration)
            .AddMethod(animateEnemiesKilled);

        if (arenaState.wonRound)
            mainSequence.AddDelay(2f*animationDuration)
                .AddMethod(animateRoundXP);
        else
        {
            // On a lost round the button set is switched right away, without waiting for the
            // animations.
            foreach(var b in endArenaButtons)
                b.gameObject.SetActive(true);

            foreach (var b in allButtons)
            {
                if (!endArenaButtons.Contains(b))
                    b.gameObject.SetActive(false);
            }
        }

        var levelManager = GameManager.Instance.levelManager;
        var copter = ShopManager.Instance.playersItem;

        mainSequence.AddDelay(5f*animationDuration)
            .AddMethod(animateTotalScore)
            .AddDelay(1.5f*animationDuration)
            .AddMethod(() => earnExp())
            .AddMethod(animateExp)
            .AddMethod(() =>
            {
                GameManager.Instance.arenaState.Save();
                GameManager.Instance.gameCenterManager.SendArenaScore();
                selectedCopter.Select();
                GameManager.Instance.analyticsManager.EndGame(true, levelManager.currentLevel.level, copter, ShopManager.Instance.nbUnlocked, 0, levelManager.currentLevel.time, levelManager.currentLevel.killedEnemies, levelManager.currentLevel.remainingLife, levelManager.currentLevel.collectedCollectibles, GameManager.Instance.arenaState.totalScore);
            });
        mainSequence.Run();

        // When a rewarded video fetch reports, the buttons keep their current enabled state, read
        // from the first entry of allButtons. The extra-heart offer also follows whether the fetch
        // succeeded.
        NotificationCenter.Default.SubscribeUntilDestroy<bool>(AdsCenter.rewardedVideoFetchedNotification, gameObject, (b) => {
            var interactable = allButtons[0].interactable;
            EnableButtons(interactable, interactable && b);
        });
    }

    public void animateHeartsLost()
    {
        // If no hearts were lost, every heart bounces once instead.
        if (arenaState.totalHearts == arenaState.previousHearts)
        {
            foreach (var heart in hearts)
                Bounce(heart.gameObject, 1.1f, animationDuration, Easings.EasingFunctions.QuadraticEaseOut);
        }
        else
        {
            var nbGoingToAnimate = arenaState.previousHearts - arenaState.totalHearts;
            var heartsSequence = Sequence.Create();

            for (var i = 0; i < nbGoingToAnimate; i++)
            {
                // Hearts are lost from the highest index down: previousHearts 3 and totalHearts 1
                // animates indices 2 then 1, one animationDuration apart. The index is copied into
                // a local so each closure keeps its own value.
                int currentIndex = Mathf.Max(0, arenaState.previousHearts - i - 1);
                heartsSequence.AddMethod(() => animate(hearts[currentIndex], false))
                       .AddDelay(animationDuration);
            }

            heartsSequence.Run();
        }

        // Committed here, so EarnHeart and later rounds use the new count as the baseline.
        arenaState.previousHearts = arenaState.totalHearts;
    }

    public void animateEnemiesKilled()
    {
        // The label counts from the stored total to total plus this round's kills, and the sum is
        // then stored; 40 and 7 count from 40 to 47.
        arenaState.totalEnemiesKilled.CountTo(arenaState.totalEnemiesKilled + arenaState.enemiesKilled, animationDuration, val => killedText.text = "x " + val, null, Easings.EasingFunctions.Linear);

        arenaState.totalEnemiesKilled += arenaState.enemiesKilled;
    }

    public void animateRoundXP()
    {
        Bounce(roundExpText.gameObject, 1.1f, animationDuration, Easings.EasingFunctions.QuadraticEaseOut, () => {
            roundExpText.color = finishedTextColor;
        });
    }

    private void animateTotalScore()
    {
        audioSource.Play();

        // Score gains this round's collectibles plus round XP, won or not. The field is updated
        // right after the count starts, so the label animates from the old value while saving uses
        // the new one.
        arenaState.totalScore.CountTo(arenaState.totalScore + arenaState.collectedCollectibles + arenaState.roundXP, animationDuration, (int value) =>
        {
            scoreText.text = value.ToString();
        },
        () =>
        {
            audioSource.Stop();
        }, Easings.EasingFunctions.Linear);
        GameManager.Instance.menusUiManager.moneyAnimator.Animate(scoreText.transform, xpUI.expProgression.transform.parent);

        arenaState.totalScore = arenaState.totalScore + arenaState.collectedCollectibles + arenaState.roundXP;
        if (arenaState.totalScore > arenaState.bestScore)
        {
            arenaState.bestScore = arenaState.totalScore;
            arenaState.Save();
            // The best-score label changes only after one animationDuration.
            Sequence.Create().AddDelay(animationDuration).AddMethod(() => bestScoreText.text = arenaState.totalScore.ToString()).Run(0f);
        }

        if (arenaState.roundNb > arenaState.bestRound)
        {
            arenaState.bestRound = arenaState.roundNb;
            arenaState.Save();
        }
    }

    private void earnExp(bool isReward = false)
    {
        // Round XP counts only on a won round: 30 collectibles and 50 round XP give 80 on a win
        // and 30 on a loss.
        var exp = arenaState.collectedCollectibles + (arenaState.wonRound ? arenaState.roundXP : 0);
        PlayerXPManager.Instance.earnExp(exp);
        GameManager.Instance.analyticsManager.EarnExp(exp, isReward);
    }

    private void animateExp()
    {
        // Buttons come back when the experience animation completes; the returned unlocked levels
        // are kept for showUnlocks, which is passed along as a callback.
        levelsUnlocked = xpUI.AnimateExp(arenaState.totalScore, animationDuration, watchedRewarded, collectibleShowerPS, () =>
        {
            EnableButtons();
        }, showUnlocks);
    }

    public void EnableButtons(bool b = true, bool x2 = true)
    {
        // Disabled buttons are dimmed to 65% alpha on the button and on all of its child images.
        var opacity = b ? 1f : 0.65f;

        foreach(var button in allButtons)
        {
            button.interactable = b;
            var color = button.GetComponent<Image>().color;
            color.a = opacity;
            button.GetComponent<Image>().color = color;

            foreach (var image in button.GetComponentsInChildren<Image>())
            {
                var imageColor = image.color;
                imageColor.a = opacity;
                image.color = imageColor;
            }
        }

        // After a rewarded heart, the extra-heart button is left in whatever state it already has.
        if (!watchedRewarded)
        {
            // A heart can be earned only with neither 5 nor 0 hearts, with x2 set and a rewarded
            // ad ready; its animator, sparkle and opacity all follow that flag.
            var canEarn = arenaState.totalHearts != 5 && arenaState.totalHearts != 0;
            EarnHeartButton.interactable = x2 && canEarn && AdsCenter.Instance.IsRewardedReady;

            EarnHeartButton.GetComponent<Animator>().enabled = EarnHeartButton.interactable;
            blingBling.SetActive(EarnHeartButton.interactable);
            opacity = EarnHeartButton.interactable ? 1f : 0.65f;
            var colorR = EarnHeartButton.GetComponent<Image>().color;
            colorR.a = opacity;
            EarnHeartButton.GetComponent<Image>().color = colorR;
            var imagesOfChildren = EarnHeartButton.GetComponentsInChildren<Image>();
            foreach (var image in imagesOfChildren)
            {
                var colorChildrenR = image.color;
                colorChildrenR.a = opacity;
                image.color = colorChildrenR;
            }
        }
    }

    public void showUnlocks()
    {
        // Hide the sparkle while unlocks play; it comes back with the extra-heart button when they
        // end.
        if (levelsUnlocked.Count > 0 && blingBling != null)
        {
            blingBling.SetActive(false);
        }

        // When the unlocks finish, buttons are enabled again and the sparkle matches the
        // extra-heart button.
        GameManager.Instance.menusUiManager.animationController.ShowUnlocks(levelsUnlocked, () =>
        {  
            EnableButtons();
            if (blingBling != null)
                blingBling.SetActive(EarnHeartButton.interactable);
        });
    }

    private void animate(Image heart, bool enabled)
    {
        // The sprite swaps at the midpoint, when the heart is at its largest.
        Bounce(heart.gameObject, 1.1f, animationDuration, Easings.EasingFunctions.QuadraticEaseOut, () =>
        {
            heart.sprite = enabled ? heartImg : heartLostImg;
        });
    }

    private void setHearts(int count)
    {
        // Only slots at or above count are marked lost; lower slots keep their current sprite.
        for(var j = 0; j < hearts.Length; j++)
        {
            if (j >= count)
                hearts[j].sprite = heartLostImg;
        }
    }

    private void Bounce(GameObject go, float size, float duration, Easings.EasingFunctions easing, Action midAction = null)
    {
        // Scales from the current x scale to size in half the duration, runs midAction, then
        // scales back in the other half with the same easing.
        var startSize = go.transform.localScale.x;
        startSize.CountTo(size, duration/2f, val => go.transform.SetScale(val), () => {
            midAction?.Invoke();
            size.CountTo(startSize, duration/2f, val => go.transform.SetScale(val), null, easing);
        }, easing);
    }

    #region Buttons Functions

    private IPromise<bool> showInterstitial()
    {
        // No interstitial after a rewarded heart; the promise resolves at once so navigation goes
        // ahead.
        if (watchedRewarded)
            return Promise<bool>.Resolved(false);

        if (blingBling != null)
            blingBling.SetActive(false);
        return GameManager.Instance.adsManager.ShowEndGameDisplay();
    }

    public void GoHome()
    {
        // Navigation happens whether the ad resolves or fails.
        showInterstitial()
            .ThenInMainThread((b) => {
            GameManager.Instance.menusUiManager.GoToMenu();
        }).Catch((err) => {
            GameManager.Instance.menusUiManager.GoToMenu();
        });
    }

    public void RestartArena()
    {
        showInterstitial()
            .ThenInMainThread((b) => {
            GameManager.Instance.levelManager.StartArena();
        }).Catch((err) => {
            GameManager.Instance.levelManager.StartArena();
        });
    }

    public void NextRound()
    {
        showInterstitial()
            .ThenInMainThread((b) => {
            GameManager.Instance.levelManager.ContinueArena();
        }).Catch((err) => {
            GameManager.Instance.levelManager.ContinueArena();
        });
    }

    public void RewardedForHeart()
    {
        // Same bounds as the button state: no offer with 0 or 5 hearts.
        if (arenaState.totalHearts == 0 || arenaState.totalHearts == 5)
            return;

        var restoreButton = new Action(() =>
        {
            EnableButtons();
        });
        // Locks the extra-heart button while the ad runs but keeps the other buttons usable.
        EnableButtons(true, false);

        GameManager.Instance.adsManager.StartRewarded()
            .ThenInMainThread((b) => {
                // After a granted heart, watchedRewarded is true, so restoreButton leaves the
                // extra-heart button as it is.
                if (b) EarnHeart();
            restoreButton();
        }).Catch((err) => restoreButton());
    }

    private void EarnHeart()
    {
        if (arenaState.totalHearts == 0 || arenaState.totalHearts == 5)
            return;

        // The first empty slot is at index totalHearts: with 2 hearts, hearts[2] is refilled and
        // the count becomes 3.
        animate(hearts[arenaState.totalHearts], true);
        arenaState.totalHearts++;
        watchedRewarded = true;
        // Kept equal to totalHearts, the baseline that animateHeartsLost compares against.
        arenaState.previousHearts = arenaState.totalHearts;
    }

    #endregion
}
