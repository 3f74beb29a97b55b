/*
 * Runs a popup that offers the locked, ad-unlocked shop item with the fewest views left, and lets
 * the player watch ads toward it. ShowPopup picks the item, fills the images and counter, and
 * fires the animator's Show trigger. StartRewarded plays an ad, and once the item's remaining
 * count reaches zero it fires Open. The caller's callback is held until After runs it, with true
 * for an unlock and false when nothing was shown or the popup was force closed.
 */
using System.Collections.Generic;
using PeldeLix.Module.AdsCenter;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.ShopLocal;
using PeldeLix.Tools.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardedPopupController : MonoBehaviour {
    public Image unlockedItemImage;
    public Image unlockedItemGreyImage;
    public Image unlockedItemWeaponImage;
    public Animator unlockedGiftAnimator;
    public AudioSourcePlayer giftPlayer;
    public AudioClip giftAppear,
                     giftDisappear,
                     giftOpen;
    public ParticleSystem[] confettis;
    public TextMeshProUGUI remainingVideosText;
    private int unlockClickCount;
    private System.Action<bool> afterAction;
    private ShopItem itemToShow;

    [HideInInspector] public string unlockedGiftAnimatorShowKey = "Show";
    [HideInInspector] public string unlockedGiftAnimatorOpenKey = "Open";
    [HideInInspector] public string unlockedGiftAnimatorCloseKey = "Close";

    public void ShowPopup() {
        ShowPopup(null);
    }

    /// <summary>
    /// The callback is stored first so the no-item path in SubShowUnlocks can report false to it at
    /// once; with two views left the counter reads "X2".
    /// </summary>
    public void ShowPopup(System.Action<bool> after) {
        afterAction = after;
        itemToShow = getItemToShow();
        if (itemToShow != null)
            remainingVideosText.text = "X" + itemToShow.getRemainingRewarded();
        SubShowUnlocks();
    }

    private void SubShowUnlocks() {
        // With no candidate there is nothing to show, so the caller hears false right away and no
        // animation starts.
        if (itemToShow == null) {
            After(false);
            return;
        }

        unlockClickCount = 0;
        // The first image fills both the coloured and the grey item slots; the second is the
        // weapon picture.
        unlockedItemImage.sprite = itemToShow.itemImages[0];
        unlockedItemGreyImage.sprite = itemToShow.itemImages[0];
        unlockedItemWeaponImage.sprite = itemToShow.itemImages[1];
        unlockedGiftAnimator.SetTrigger(unlockedGiftAnimatorShowKey);
    }

    public void StartRewarded() {
        //getting reward
        System.Action<bool> afterRewardedWatched = shown => {
            // A declined or failed ad leaves the item and the counter untouched.
            if (shown == false) {
                return;
            }

            itemToShow.watchedRewarded();
            int remaining = itemToShow.getRemainingRewarded();
            remainingVideosText.text = "X" + remaining;
            // Only the final view opens the gift; Show is reset first so a pending Show trigger
            // cannot follow Open.
            if (remaining == 0) {
                //no more video to watch, so open the gift and close after
                unlockedGiftAnimator.ResetTrigger(unlockedGiftAnimatorShowKey);
                unlockedGiftAnimator.SetTrigger(unlockedGiftAnimatorOpenKey);
            }
        };

        //starting rewarded
        if (AdsCenter.Instance.IsRewardedReady == false) {
            return;
        }

        // The result is handled on the main thread because it touches UI text and the animator.
        GameManager.Instance.adsManager.StartRewarded().ThenInMainThread(shown => { afterRewardedWatched?.Invoke(shown); });
    }

    public void Close() {
        unlockedGiftAnimator.SetTrigger(unlockedGiftAnimatorCloseKey);
    }

    /// <summary>
    /// Clearing the callback after the call means only the first After per popup reaches it.
    /// </summary>
    public void After(bool unlocked) {
        afterAction?.Invoke(unlocked);
        afterAction = null;
    }

    public void AfterUnlocked() {
        After(true);
    }

    public void AfterForceClose() {
        After(false);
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

    /// <summary>
    /// Keeps locked items unlocked by ads and sorts them by views left, so items needing 3 and 1
    /// views yield the one needing 1; returns null when none qualify, and ties have no guaranteed
    /// order.
    /// </summary>
    public ShopItem getItemToShow() {
        var items = ShopManager.Instance.shopItems;
        var rewardedItems = new List<ShopItem>();


        foreach (var item in items) {
            if (item.isUnlocked() == false && item.unlockType == UnlockType.Rewarded)
                rewardedItems.Add(item);
        }

        if (rewardedItems.Count == 0) {
            return null;
        }

        rewardedItems.Sort((x, y) => x.getRemainingRewarded().CompareTo(y.getRemainingRewarded()));
        return rewardedItems[0];
    }
}
