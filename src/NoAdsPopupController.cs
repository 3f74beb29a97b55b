/*
 * Drives a purchase popup through animator triggers and reports its result to one optional
 * callback. ShowPopup stores the callback, fills in the price and fires the show trigger. BuyNoAds
 * fires the close trigger only on a true purchase result. After, reached through AfterUnlocked or
 * AfterForceClose, calls the callback and then clears it.
 */
using UnityEngine;
using TMPro;
using PeldeLix.Tools.Extensions;
using MelvoZa;

public class NoAdsPopupController : MonoBehaviour
{
    public Animator animator;
    public AudioSourcePlayer giftPlayer;

    public AudioClip giftAppear;
    public AudioClip giftDisappear;

    public TextMeshProUGUI priceText;

    System.Action<bool> afterAction;

    [HideInInspector] public string unlockedGiftAnimatorShowKey = "Show";
    [HideInInspector] public string unlockedGiftAnimatorCloseKey = "Close";
    [HideInInspector] public string unlockedGiftAnimatorForceCloseKey = "ForceClose";

    public void ShowPopup()
    {
        ShowPopup(null);
    }

    public void ShowPopup(System.Action<bool> after)
    {
        this.afterAction = after;

        priceText.text = AdsManager.noAdsPrice;

        SubShowUnlocks();
    }

    void SubShowUnlocks()
    {
        animator.SetTrigger(unlockedGiftAnimatorShowKey);
    }

    public void BuyNoAds()
    {
        GameManager.Instance.adsManager.buyNoAds().ThenInMainThread(b => {
            // On a false result no trigger fires and the popup stays open.
            if(b)
                animator.SetTrigger(unlockedGiftAnimatorCloseKey);
        });
    }

    public void ForceClose()
    {  
        animator.SetTrigger(unlockedGiftAnimatorForceCloseKey);
    }

    public void After(bool b)
    {
        if(afterAction != null)
            afterAction(b);
        
        // Cleared so a later After call, for example from the other close path, does not run the
        // callback a second time.
        afterAction = null;
    }

    public void AfterUnlocked()
    {
        After(true);
    }

    public void AfterForceClose()
    {
        After(false);
    }

    public void PlayGiftAppear()
    {
        giftPlayer.Play(giftAppear, -1f);
    }

    public void PlayGiftDisappear()
    {
        giftPlayer.Play(giftDisappear, -1f);
    }
}
