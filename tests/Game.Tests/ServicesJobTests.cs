/*
 * Plays through menus and levels and reads what the services print, log or show. It covers the
 * displays that follow end screens, no-ads purchase and restore failures, score and achievement
 * reports, analytics progression events, and home-screen quick actions. Most checks capture stderr
 * with Printed while a play runs and look for a service's tagged line. Others read
 * GameAnalytics.Sent or popup animator triggers directly. A handler hooked onto a static event is
 * removed in finally so later tests never see it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using GameAnalyticsSDK;
using PeldeLix.Module.IAPModule;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ServicesJobTests : JobTest
    {
        [Fact]
        public void LeavingEndScreensShowsTheDisplaysInOrderOfGamesPlayed()
        {
            // The handler sets this to the snapshot name current at the moment an interstitial is
            // reported shown, so null means none appeared.
            string mixDuringAd = null;
            Action adShown = () => mixDuringAd = Mix;
            // A static event outlives the test, so the handler must be removed in finally.
            IronSourceEvents.onInterstitialAdShowSucceededEvent += adShown;
            try
            {
                PlayFirstLevel();
                // Index 0 is unused so that shown[game] matches the 1-based game count; Skip(1)
                // drops it at the end.
                var shown = new string[6];
                for (int game = 1; game <= 5; game++)
                {
                    WinLevel1();
                    // Reset before each restart so a value from an earlier game can't be taken for
                    // this one.
                    mixDuringAd = null;
                    string printed = Printed(() => Run("call EndGameUI.RestartLevel\nwait 0.1"));
                    var menu = Game.menusUiManager;
                    // The first sign found wins, checked in this order: interstitial, rate dialog
                    // line, no-ads popup trigger, rewarded copter popup trigger, and otherwise
                    // "-".
                    shown[game] = mixDuringAd != null ? "interstitial"
                        : printed.Contains("[NativeRateDialog]") ? "rate"
                        : menu.noAdsPopupController.animator.lastTrigger == "Show" ? "no-ads"
                        : menu.rewardedPopupController.unlockedGiftAnimator.lastTrigger == "Show" ? "rewarded-copter"
                        : "-";
                    // The second game is the one expected to show the interstitial.
                    if (game == 2)
                    {
                        // The sound is muted while the interstitial shows, and restored after.
                        Assert.Equal("NoSounds", mixDuringAd);
                        Assert.Equal("AllSounds", Mix);
                    }
                    // The no-ads popup of game 4 and the rewarded popup of game 5 are closed, each
                    // followed by its after-close call, before waiting for Level1 to come back.
                    if (game == 4)
                        Run("call NoAdsPopupController.ForceClose\ncall NoAdsPopupController.AfterForceClose\nwait 0.1");
                    if (game == 5)
                        Run("call RewardedClose/RewardedPopupController.Close\ncall RewardedPopupController.AfterForceClose");
                    Run("wait 2.5");
                    Assert.Equal("Level1", Scene);
                }
                // Over five restarts the expected order is nothing first, then interstitial, rate
                // prompt, no-ads popup and rewarded copter.
                Assert.Equal(new[] { "-", "interstitial", "rate", "no-ads", "rewarded-copter" }, shown.Skip(1));
            }
            finally
            {
                IronSourceEvents.onInterstitialAdShowSucceededEvent -= adShown;
            }
        }

        [Fact]
        public void BuyingNoAdsAnswersUnpaidAndRestoreReportsFailure()
        {
            // With no approved purchase the store answers unpaid, so the button stays usable and
            // no-ads stays off.
            string printed = Printed(() => Run("call MenusUIManager.BuyNoAds\nwait 0.5"));
            Assert.Contains("unpaid", printed);
            Assert.True(Shown("NoAdsButton").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(Game.adsManager.hasNoAds);

            // Restore fails too: only RestoreFail shows, and the restore button stays usable for
            // another try.
            Run("call MenusUIManager.GoToSettings\ncall MenusUIManager.RestorePurchases\nwait 0.5");
            Assert.NotNull(Shown("RestoreFail"));
            Assert.Null(Shown("RestoreSuccess"));
            Assert.True(Shown("RestorePurchases").GetComponent<UnityEngine.UI.Button>().interactable);

            // The button still shows after a new boot, so nothing was kept from the failed buy.
            Restart();
            Assert.NotNull(Shown("NoAdsButton"));
        }

        [Fact]
        public void AStoreReadBeforeItsInitIsStillInitialisedForAPurchase()
        {
            // As in a fresh process where a purchase reads the store before the shop starts it.
            foreach (string field in new[] { "instance", "m_StoreController", "m_StoreExtensionProvider" })
                Make.Set(typeof(IAPManager), field, null);
            // With the static fields cleared, buyNoAds reads the store before Init runs for the
            // no-ads product as a non-consumable.
            Game.adsManager.buyNoAds();
            IAPManager.Init(new List<IAPProduct> { new IAPProduct(AdsManager.noAdsBundle, ProductType.NonConsumable) });

            // The purchase still reaches the store and is answered unpaid.
            Assert.Contains("unpaid", Printed(() => Run("call NoAdsButton/MenusUIManager.BuyNoAds\nwait 0.5")));
            Assert.False(Game.adsManager.hasNoAds);
        }

        [Fact]
        public void GameServicesSignInAndGetTheScoresAndAchievements()
        {
            // Sign-in happens while booting, so the output of Restart is what gets captured.
            Assert.Contains("[GameServices] local user signed in", Printed(Restart));

            PlayFirstLevel();
            string finished = Printed(WinLevel1);
            // The end screen's score text is the exact value expected in both score reports and,
            // later, on the diamonds leaderboard.
            string score = Text("EndScore");
            Assert.Contains("[GameServices] score " + score + " reported to com.peldelix.monstercopter.level1", finished);
            Assert.Contains("[GameServices] score " + score + " reported to com.peldelix.monstercopter.totaldiamonds", finished);
            Assert.Contains("[GameServices] achievement com.peldelix.monstercopter.finishlevel1 at 100%", finished);

            // Going home and then opening leaderboards, achievements and arena ranks in one run
            // prints what each display shows.
            string shown = Printed(() => Run(@"call EndGameUI.GoHome
                wait 0.5
                call MenusUIManager.ShowLeaderboards
                call MenusUIManager.ShowAchievements
                call MenusUIManager.OpenArenaRanks"));
            Assert.Contains("leaderboard com.peldelix.monstercopter.totaldiamonds (ALL_TIME): local user's score " + score, shown);
            Assert.Contains("com.peldelix.monstercopter.finishlevel1 100%", shown);
            Assert.Contains("leaderboard com.peldelix.monstercopter.level-1 (ALL_TIME)", shown);
        }

        [Fact]
        public void LevelsLostAndWonReachGameAnalytics()
        {
            // Cleared so only this test's events are searched.
            GameAnalytics.Sent.Clear();
            PlayFirstLevel();
            Assert.Contains("[GameAnalytics] Progression Start Level 1", GameAnalytics.Sent);
            // Five touches between the copter and UFO1 end the level in a loss, which must send a
            // Fail progression.
            for (int i = 0; i < 5; i++)
                Run("touch Copter(Clone) UFO1");
            Assert.Contains(GameAnalytics.Sent, line => line.StartsWith("[GameAnalytics] Progression Fail Level 1"));

            // After restarting, a perfect win must report completion with the score, the same
            // amount of experience earned, and three stars.
            Run("call InGameUIManager.RestartLevel\nwait 2");
            WinLevel1();
            string score = Text("EndScore");
            Assert.Contains("[GameAnalytics] Progression Complete Level 1 " + score, GameAnalytics.Sent);
            Assert.Contains("[GameAnalytics] Resource Source Experience " + score + " Score EndGame", GameAnalytics.Sent);
            Assert.Contains("[GameAnalytics] Design StarsStage1 3", GameAnalytics.Sent);
        }

        [Fact]
        public void QuickActionsFollowTheNextLevel()
        {
            // Both shortcuts start at level 1.
            var quickActions = Game.GetComponent<QuickActionsManager>();
            Assert.Equal(new[] { "Level 1", "Level 1" }, quickActions.shortcuts.Select(s => s.subtitle));

            PlayFirstLevel();
            WinLevel1();
            // Once level 1 is won, the first shortcut moves on to level 2.
            Assert.Equal("Level 2", quickActions.shortcuts[0].subtitle);
        }
    }
}
