/*
 * Shows the gifts unlocked by a list of levels, one at a time, through an animator. Each
 * SubShowUnlocks call takes the next queued level, finds the shop item whose one-time achievement
 * key is "Level" plus that level, loads its images and fires Show. Levels without such an item are
 * skipped, and an empty queue runs the stored callback. Clicking the gift first opens it, then
 * closes it.
 */
using System;
using System.Collections.Generic;
using PeldeLix.Module.ShopLocal;
using UnityEngine;
using UnityEngine.UI;

public class UnlockGiftAnimationController : MonoBehaviour {
    public Image unlockedItemImage;
    public Image unlockedItemGreyImage;
    public Image unlockedItemWeaponImage;
    public Animator unlockedGiftAnimator;
    public AudioSourcePlayer giftPlayer;
    public AudioClip giftAppear,
                     giftDisappear,
                     giftOpen;
    public ParticleSystem[] confettis;
    private int unlockClickCount;
    private Action afterAction;
    private ShopItem itemToShow;

    [HideInInspector] public string unlockedGiftAnimatorShowKey = "Show";
    [HideInInspector] public string unlockedGiftAnimatorOpenKey = "Open";
    [HideInInspector] public string unlockedGiftAnimatorCloseKey = "Close";

    private List<int> levelsUnlocked = new List<int>();

    public void ShowUnlocks(List<int> levelsUnlocked, Action after) {
        afterAction = after;
        // The list is kept by reference and emptied as levels are shown, so the caller's list
        // shrinks too.
        this.levelsUnlocked = levelsUnlocked;
        SubShowUnlocks();
    }

    /// <summary>
    /// A single given item is shown on its own, in the one slot of a fresh list, then its callback
    /// runs.
    /// </summary>
    public void ShowUnlocks(ShopItem item, Action after) {
        afterAction = after;
        // The 0 entry only gives one pass; the stored item takes precedence over any level lookup.
        levelsUnlocked = new List<int> { 0 };
        itemToShow = item;
        SubShowUnlocks();
    }

    public void SubShowUnlocks() {
        // When all levels are shown, the callback runs and the chain ends.
        if (levelsUnlocked == null || levelsUnlocked.Count <= 0) {
            afterAction?.Invoke();
            return;
        }

        var level = levelsUnlocked[0];
        // Taking the head first makes each call advance. For [3, 4, 5] with a gift only at 4,
        // level 3 is dropped, 4 is shown and [5] remains.
        levelsUnlocked.RemoveAt(0);

        var items = ShopManager.Instance.shopItems;
        ShopItem targetItem = null;
        if (itemToShow != null) {
            targetItem = itemToShow;
            // The item is cleared so later levels in the same run use the key lookup.
            itemToShow = null;
        }
        else {
            foreach (var item in items) {
                if (item.unlockType == UnlockType.Achievement && item.achievement.type == AchievementType.Once) {
                    if (item.achievement.oneTimeAchievementKey == "Level" + level) {
                        targetItem = item;
                        break;
                    }
                }
            }
        }

        // A level without a gift passes on to the next level's.
        if (targetItem == null) {
            SubShowUnlocks();
            return;
        }

        // The click count restarts so the next click on this gift opens it.
        unlockClickCount = 0;
        unlockedItemImage.sprite = targetItem.itemImages[0];
        unlockedItemGreyImage.sprite = targetItem.itemImages[0];
        unlockedItemWeaponImage.sprite = targetItem.itemImages[1];
        unlockedGiftAnimator.SetTrigger(unlockedGiftAnimatorShowKey);
    }

    public void ClickOnGift() {
        unlockedGiftAnimator.ResetTrigger(unlockedGiftAnimatorShowKey);
        // The first click gives Open and every later click gives Close.
        unlockedGiftAnimator.SetTrigger(unlockClickCount > 0 ? unlockedGiftAnimatorCloseKey : unlockedGiftAnimatorOpenKey);
        unlockClickCount++;
    }

    public void PlayGiftAppear() {
        giftPlayer.Play(giftAppear);
    }

    public void PlayGiftDisappear() {
        giftPlayer.Play(giftDisappear);
    }

    public void PlayGiftOpen() {
        giftPlayer.Play(giftOpen);
    }

    public void StartConfettis() {
        foreach (var confetti in confettis) {
            confetti.Play();
        }
    }
}
