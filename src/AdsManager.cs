/*
 * Decides what to show after each finished game and runs the interstitial, rewarded and no-ads
 * purchase flows, answering callers with promises. Start initialises AdsCenter and reads the
 * persisted no-ads flag. While ads are still active, it also listens for the purchase notification
 * of the no-ads product. ShowEndGameDisplay reads and advances a persisted games-finished counter,
 * maps it through the displays array to a popup or an interstitial, and mutes sound through
 * SoundManager while an ad runs. Once ActivateNoAds has run, hasNoAds makes both
 * ShowEndGameDisplay and buyNoAds resolve false at once.
 */
using System;
using PeldeLix.Module;
using PeldeLix.Module.AdsCenter;
using PeldeLix.Module.Cache;
using PeldeLix.Module.IAPModule;
using PeldeLix.Module.Invoke;
using PeldeLix.Module.Notification;
using PeldeLix.Module.Rating;
using PeldeLix.Module.ShopLocal;
using PeldeLix.Tools.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Persisted key for the no-ads flag; ActivateNoAds writes true here and Start reads it back,
    /// so the purchase survives restarts.
    /// </summary>
    private static string noAdsKey = "DidBuyNoAds";
    public static string noAdsBundle = "com.peldelix.monstercopter.no.ads";
    /// <summary>
    /// Persisted key for the count of finished games, which ShowEndGameDisplay uses as an index
    /// into displays.
    /// </summary>
    private static string numberOfGamesFinishedKey = "nubmerOfGamesFinishedKey";

    public bool adOnFirstGame;
    [Header("Display according to games played")]
    public DisplayType[] displays;
    public int minDelayBetweenInterstials = 10;
    public int maxDelayBetweenInterstials = 30;
    public int nbGamesBetweenInterstitials = 3;

    [Header("Rate Popup")]
    public string rateTitle = "Like Monster Copter?";
    public string rateMessage = "Please take a second to rate the app on the store!";
    
    public bool hasNoAds { get; private set; }
    public static string noAdsPrice = "$1.99";

    void Start()
    {
        AdsCenter.Init(minDelayBetweenInterstials, maxDelayBetweenInterstials, nbGamesBetweenInterstitials, adOnFirstGame, "YOUR_APP_KEY_1", "YOUR_APP_KEY_2");
        
        hasNoAds = DataCache.GetBool(noAdsKey, false);

        RatingPopUp.Init();
        CheckGRPD();

        // The purchase listener is registered only while ads are active. When the flag is already
        // set, ActivateNoAds runs at once so the buy button is hidden again for this session.
        if (!hasNoAds)
        {
            NotificationCenter.Default.Subscribe<Product>(IAPManager.ProductPurchasedNotification, product =>
            {
                if (product.definition.id == noAdsBundle)
                {
                    ActivateNoAds();
                }
            });
        }
        else
        {
            ActivateNoAds();
        }
        
    }

    /// <summary>
    /// The load handlers are attached and the dialog requested only when the SDK reports that
    /// consent is needed; OnConsentDialogLoaded then shows it.
    /// </summary>
    public void CheckGRPD()
    {
        if (MoPubAndroid.ShouldShowConsentDialog == true) {
            MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoaded;
            MoPubManager.OnConsentDialogFailedEvent += OnConsentDialogFailed;
     
            MoPubAndroid.LoadConsentDialog();
        }
    }
 
 
    public void OnConsentDialogLoaded() {
        MoPubAndroid.ShowConsentDialog();
    }
 
    public void OnConsentDialogFailed(string error) {
        Debug.LogError(error);
    }

    public IPromise<bool> ShowEndGameDisplay()
    {
        if (hasNoAds)
        {
            return Promise<bool>.Resolved(false);
        }
        
        // The counter is read before it is incremented, so the stored value is the index for this
        // game. With displays of length 3, the fourth finished game reads 3 and gets Interstitial,
        // as does every later one. The counter advances even when the chosen display is None.
        int nbGamesPlayed = DataCache.GetInt(numberOfGamesFinishedKey, 0);
        DisplayType displayType = GetDisplayType(nbGamesPlayed);
        DataCache.CacheValue(nbGamesPlayed + 1, numberOfGamesFinishedKey);

        var prm = new Promise<bool>();

        // Shared fallback: it mutes through the NoSounds snapshot, shows the interstitial, then
        // restores sound whether it succeeds or fails. prm resolves with whether the ad was shown,
        // and a failure resolves false rather than rejecting.
        Action interstitialAction = () =>
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.changeSnapshot(SoundManager.Instance.NoSounds);
            }
            AdsCenter.Instance.DisplayEndGameInterstitial()
                .ThenInMainThread(shown =>
                    {
                        if (SoundManager.Instance != null)
                        {
                            SoundManager.Instance.changeSnapshot(null);
                        }
                        prm.Resolve(shown);
                        
                        if (shown)
                            GameManager.Instance.analyticsManager.printInterstitial("EndGame");
                    })
                .Catch(err =>
                    {
                        if (SoundManager.Instance != null)
                        {
                            SoundManager.Instance.changeSnapshot(null);
                        }
                        prm.Resolve(false);
                    });
        };

        if (displayType == DisplayType.None)
        {
            return Promise<bool>.Resolved(false);
        }

        // The rate popup resolves true 1.5 seconds after the popup completes, and false if it
        // fails.
        if (displayType == DisplayType.PopupRate)
        {
            // Display the rate popup
            RatingPopUp.ShowRatePopUp(rateTitle, rateMessage)
                .ThenInMainThread(state =>
                    {
                        GameManager.Instance.analyticsManager.ShowRatePopup();
                        Sequence
                            .Create()
                            .AddDelay(1.5f)
                            .AddMethod(() => prm.Resolve(true))
                            .Run();
                    })
                .Catch(err => prm.Resolve(false));
        }
        else if (displayType == DisplayType.PopupNoAds)
        {
            if (hasNoAds)
            {
                return Promise<bool>.Resolved(false);
            }
            // Buying resolves true; declining falls through to interstitialAction, which then
            // resolves prm.
            GameManager.Instance.menusUiManager.noAdsPopupController.ShowPopup(unlocked =>
            {
                GameManager.Instance.analyticsManager.ShowInApPopup(unlocked);
                if (!unlocked)
                {
                    interstitialAction();
                }
                else
                {
                   prm.Resolve(unlocked); 
                }
                
            });
        }
        else if (displayType == DisplayType.PopupRewardedCopter)
        {
            // With no item to offer, the rewarded popup is skipped and an interstitial is shown.
            var item = GameManager.Instance.menusUiManager.rewardedPopupController.getItemToShow();
            if (item != null)
            {
                GameManager.Instance.menusUiManager.rewardedPopupController.ShowPopup(unlocked =>
                {
                    GameManager.Instance.analyticsManager.ShowRewardedPopup(unlocked);
                    prm.Resolve(unlocked);
                });
            }
            else
            {
                interstitialAction();
            }
        }
        else
        {
            interstitialAction();
        }
        

        // Returned unresolved in the popup and interstitial cases; it completes later from one of
        // the callbacks above.
        return prm;
    }

    /// <summary>
    /// Unlike the end-game interstitial, a failure here rejects the returned promise with the
    /// original error, after sound is restored.
    /// </summary>
    public IPromise<bool> StartRewarded()
    {
        var prm = new Promise<bool>();
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.changeSnapshot(SoundManager.Instance.NoSounds);    
        }
        AdsCenter.Instance.DisplayRewarded()
            .ThenInMainThread(b =>
                {
                    if (SoundManager.Instance != null)
                    {
                        SoundManager.Instance.changeSnapshot(null);    
                    }
                    prm.Resolve(b);
                })
            .Catch(err =>
                {
                    if (SoundManager.Instance != null)
                    {
                        SoundManager.Instance.changeSnapshot(null);    
                    }
                    prm.Reject(err);
                });
        return prm;
    }

    /// <summary>
    /// Restore purchases for iOS / Apple devices
    /// </summary>
    public IPromise<bool> RestorePurchases()
    {
        return IAPManager.Instance.RestorePurchases();
    }

    /// <summary>
    /// Resolves false immediately when no-ads is already owned. A Complete purchase activates
    /// no-ads, resolves true and then sends the analytics event.
    /// </summary>
    public IPromise<bool> buyNoAds()
    {
        Debug.Log("NoAds enabled: " + hasNoAds);
        if (hasNoAds)
        {
            return Promise<bool>.Resolved(false);
        }

        var prm = new Promise<bool>();

        // A result other than Complete resolves false, as not bought.
        IAPManager.Instance.BuyProductID(noAdsBundle)
            .ThenInMainThread(result =>
                {
                    Debug.Log("NoAds status: " + result.ToString());
                    if (result == PurchaseProcessingResult.Complete)
                    {
                        ActivateNoAds();
                        prm.Resolve(true);
                        GameManager.Instance.analyticsManager.BuyNoAds();
                    }
                    else
                    {
                        prm.Resolve(false);
                    }
                })
            .Catch(e =>
                {
                    Debug.Log("NoAds error: " + e.Message);
                    prm.Resolve(false);
                });

        return prm;
    }

    /// <summary>
    /// Persists the flag, updates hasNoAds and hides the buy button; reached from Start, the
    /// purchase notification and buyNoAds.
    /// </summary>
    private void ActivateNoAds()
    {
        DataCache.CacheValue(true, noAdsKey);
        hasNoAds = true;
        GameManager.Instance.menusUiManager.BuyNoAdsButton.gameObject.SetActive(false);
    }

    private DisplayType GetDisplayType(int nbGames)
    {
        // Out-of-range counts, including a negative value from the cache, map to Interstitial.
        if (nbGames < 0 || nbGames >= displays.Length)
        {
            return DisplayType.Interstitial;
        }

        return displays[nbGames];
    }
}
