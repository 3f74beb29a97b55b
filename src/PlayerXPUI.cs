using PeldeLix.Module.Invoke;
using PeldeLix.Module.ShopLocal;
using PeldeLix.Tools.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Easings;
using System;
using System.Collections.Generic;

/// <summary>
/// Both start at -1 and are filled from the manager by UpdateUI on enable; AnimateExp compares
/// against them, so they must hold the values shown before the run.
/// </summary>
public class PlayerXPUI : MonoBehaviour {
    [HideInInspector] public int currentLevel = -1;
    [HideInInspector] public int currentExp = -1;

    public Image expProgression; //The bar that fills up as user gains XP. 
    public TextMeshProUGUI currentExpText; //Text that represents the number of XP you currently have. 
    public TextMeshProUGUI requiredExpText; //Text that represents the number of XP that must be acquired in order to pass onto next level
    public TextMeshProUGUI levelText; 
    public TextMeshProUGUI nextLevelText; 
    public GameObject giftGameObject; //Icon shown when the next level unlocks a gift 

    private PlayerXPManager expManager;
    private AudioSource audioSource;

    private void OnEnable()
    {
        //Get reference to the expmanager
        expManager = PlayerXPManager.Instance;

        // With no manager yet the labels keep their scene values and audioSource stays unassigned,
        // so AnimateExp would fail on Play.
        if (expManager == null)
            return;

        //Get reference to the audio source we will play while the XP counts up
        audioSource = GetComponent<AudioSource>();
        UpdateUI();
    }

    private void UpdateUI() {
        currentExp = expManager.get(PlayerXPValue.Exp);
        var currentLvlExp = expManager.get(PlayerXPValue.LevelExp);
        currentLevel = expManager.get(PlayerXPValue.Level);
        currentExpText.text = currentExp.ToString();
        requiredExpText.text = currentLvlExp.ToString();
        levelText.text = currentLevel.ToString();
        nextLevelText.text = (currentLevel + 1).ToString();
        UpdateGift();
        // Fill is a 0..1 fraction of this level's requirement, e.g. 30 of 120 XP gives 0.25.
        expProgression.fillAmount = currentExp / (float) currentLvlExp;
    }

    /// <summary>
    /// Shows the gift icon when a one-time achievement keyed "Level" plus the next level exists,
    /// e.g. level 4 looks for "Level5".
    /// </summary>
    public void UpdateGift() {
        var giftActive = false;
        var shopItems = ShopManager.Instance.shopItems;
        foreach (var item in shopItems) {
            if (item.unlockType == UnlockType.Achievement && item.achievement.type == AchievementType.Once) {
                if (item.achievement.oneTimeAchievementKey == "Level" + (currentLevel + 1)) {
                    giftActive = true;
                }
            }
        }

        giftGameObject.SetActive(giftActive);
    }

    /// <summary>
    /// Returns the levels newly reached, e.g. going from 3 to 5 returns 4 and 5; empty when no
    /// level was gained. Call after the manager has been updated with the run's XP.
    /// </summary>
    public List<int> AnimateExp(int totalScore, float animationDuration, bool watchedRewarded, ParticleSystem[] collectibleShowerPS, Action didntLevelUpAction, Action didLevelUpAction) {
        var listOfLvlUp = new List<int>();
        var newExpManager = PlayerXPManager.Instance;
        var newLevel = newExpManager.get(PlayerXPValue.Level);
        bool gainLevel = currentLevel < newLevel;
        //if we watched the rewarded, play confetti flow
        if (watchedRewarded && collectibleShowerPS != null && collectibleShowerPS.Length > 0) {
            ParticleSystem ps = collectibleShowerPS[0];
            float originalDuration = ps.duration;
            var emission = ps.emission;
            // Emission is scaled so roughly half the score's worth of particles falls over the
            // shower's duration, e.g. 200 score over 2 s gives 50 per second.
            emission.rateOverTimeMultiplier = totalScore / originalDuration / 2;
            foreach (ParticleSystem toPlay in collectibleShowerPS) {
                toPlay.Play();
            }
        }

        if (!gainLevel) {

            //Get the currentExp and set it so later we can add from there
            int currentLevelExp = newExpManager.get(PlayerXPValue.LevelExp);
            var baseExp = currentExp;
            audioSource.Play();
            Extensions.CountTo(baseExp, newExpManager.get(PlayerXPValue.Exp), animationDuration * 2, tmpExp => {
                            expProgression.fillAmount = tmpExp / (float) currentLevelExp;
                            currentExpText.text = tmpExp.ToString();
                        },
                        () => {
                            audioSource.Stop();
                        }, EasingFunctions.Linear);

            // The follow-up waits a bit longer than the count-up (2.5 vs 2 durations) so it runs
            // after the bar stops; with no XP gained it runs at once.
            var delay = newExpManager.get(PlayerXPValue.Exp) - currentExp > 0 ? animationDuration * 2.5f : 0f;
            if (didntLevelUpAction != null) {
                Sequence.Create()
                        .AddDelay(delay)
                        .AddMethod(didntLevelUpAction)
                        .Run();
            }
        }
        else { //weve gained a level, animate xp progression bar to full

            for (int i = currentLevel; i < newLevel; i++) {
                listOfLvlUp.Add(i + 1);
            }

            // The count-up runs asynchronously, so the fields below are updated before the
            // animation ends.
            subAnimateLevelUp(currentLevel, newLevel, newExpManager.get(PlayerXPValue.Exp), currentExp, animationDuration, didLevelUpAction);
        }

        // Stored now so the next call compares against the post-run state.
        currentLevel = newLevel;
        currentExp = newExpManager.get(PlayerXPValue.Exp);

        return listOfLvlUp;
    }


    /// <summary>
    /// Recursive: fills the bar to each level's requirement in turn, then counts from zero to the
    /// final XP once level reaches targetLevel.
    /// </summary>
    private void subAnimateLevelUp(int level, int targetLevel, int targetExp, int baseExp, float animationDuration, Action didLevelUpAction) {
        //Means we're already animated, just focus on target XP animation
        if (level == targetLevel) {
            //Get the currentExp and set it so later we can add from there
            int currentLevelExp = PlayerXPManager.Instance.get(PlayerXPValue.LevelExp);
            audioSource.Play();
            Extensions.CountTo(0, targetExp, animationDuration * 2, tmpExp => {
                            expProgression.fillAmount = tmpExp / (float) currentLevelExp;
                            currentExpText.text = tmpExp.ToString();
                        },
                        () => {
                            audioSource.Stop();
                        }, EasingFunctions.Linear);

            if (didLevelUpAction != null) {
                Sequence.Create()
                        .AddDelay(animationDuration * 2.5f)
                        .AddMethod(didLevelUpAction)
                        .Run();
            }
        }
        else { //Still got levels to do, go to next level exp bar
            // The cost of the level being filled, as earnExp counts it.
            int currentLevelExp = PlayerXPManager.Instance.getXpForLevel(level - 1);

            audioSource.Play();
            Extensions.CountTo(baseExp, currentLevelExp, animationDuration * 2, tmpExp => {
                            expProgression.fillAmount = tmpExp / (float) currentLevelExp;
                            currentExpText.text = tmpExp.ToString();
                        },
                        () => {
                            audioSource.Stop();
                            // Labels advance only when the bar has filled, so the text matches the
                            // bar that follows.
                            levelText.text = (level + 1).ToString();
                            nextLevelText.text = (level + 2).ToString();
                            requiredExpText.text = PlayerXPManager.Instance.getXpForLevel(level).ToString();
                            // Each next step starts 2.2 durations after the previous fill ends,
                            // giving time to read the new level.
                            Sequence.Create()
                                    .AddDelay(animationDuration * 2.2f)
                                    .AddMethod(() => { subAnimateLevelUp(level + 1, targetLevel, targetExp, 0, animationDuration, didLevelUpAction); })
                                    .Run();
                            UpdateGift();
                        }, EasingFunctions.Linear);
        }
    }
}
