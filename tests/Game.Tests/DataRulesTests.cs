/*
 * Checks DataCache's rules for kept values: typed values that persist across restarts in
 * PlayerPrefs under a key prefixed with the product name, unreadable entries read as the default
 * and removed, a key list with no duplicates, RemoveAll sparing keys cached with keepOnLogout,
 * expiry and forced reset, and JSON that reads back as written. The last two tests set the cached
 * count of finished games to pick the ads manager's end-of-game slot, and EndOfGameDisplay reads
 * the outcome back from printed output and popup animators.
 */
using System;
using System.Linq;
using PeldeLix.Libs.JSON;
using PeldeLix.Module.Cache;
using PeldeLix.Module.ShopLocal;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    /// <summary>What is kept, and how: the cache, its JSON, and the ads state that depends on them.</summary>
    public class DataRulesTests : JobTest
    {
        /// <summary>The stored count of finished games (misspelled as the game stores it).</summary>
        const string GamesKey = "nubmerOfGamesFinishedKey";

        /// <summary>
        /// Builds the PlayerPrefs key DataCache uses; for a product named "My Game" and key "Coins"
        /// it gives "My_Game_Coins".
        /// </summary>
        static string Pref(string key) => Application.productName.Replace(" ", "_") + "_" + key;

        /// <summary>
        /// Leaves an end screen 31 s after the last one (the ads centre's pacing then allows an
        /// interstitial); returns what showed and what the display answered.
        /// </summary>
        string EndOfGameDisplay()
        {
            bool answer = false;
            // Printed captures what the block prints; the display's answer arrives through Then
            // and is stored in answer.
            string printed = Printed(() =>
            {
                Run("wait 31");
                Game.adsManager.ShowEndGameDisplay().Then(b => answer = b);
                Run("wait 2");
            });
            var menu = Game.menusUiManager;
            // The checks run in this order, so a printed interstitial wins over any popup; the
            // answer follows after a space, as in "interstitial True".
            return (printed.Contains("show interstitial") ? "interstitial"
                : printed.Contains("[NativeRateDialog]") ? "rate"
                : menu.noAdsPopupController.animator.lastTrigger == "Show" ? "no-ads"
                : menu.rewardedPopupController.unlockedGiftAnimator.lastTrigger == "Show" ? "rewarded-copter"
                : "nothing") + " " + answer;
        }

        [Fact]
        public void CachedValuesSurviveARestartAndOthersReadTheDefault()
        {
            DataCache.CacheValue(42, "Coins");
            DataCache.CacheValue(true, "Sound");
            DataCache.CacheValue("Hornet", "Copter");
            // The restart shows that the three typed values are read back from saved data, not
            // from memory.
            Restart();

            Assert.Equal(42, DataCache.GetInt("Coins"));
            Assert.True(DataCache.GetBool("Sound"));
            Assert.Equal("Hornet", DataCache.GetString("Copter"));
            // Unreadable, a value reads as the default and is dropped.
            PlayerPrefs.SetString(Pref("Broken"), "{\"data\":");
            // GetInt falls back to the given default of -1, and the next line shows the bad entry
            // was deleted.
            Assert.Equal(-1, DataCache.GetInt("Broken", -1));
            Assert.False(PlayerPrefs.HasKey(Pref("Broken")));
            // A key never cached reads as 0, false or null by type.
            Assert.Equal(0, DataCache.GetInt("Missing"));
            Assert.False(DataCache.GetBool("Missing"));
            Assert.Null(DataCache.GetString("Missing"));
        }

        [Fact]
        public void RemoveAllDropsEveryRemovableKeyAlsoFromEarlierSessions()
        {
            DataCache.CacheValue(42, "Coins");
            DataCache.CacheValue(true, "Sound");
            // Cached with keepOnLogout, Copter survives RemoveAll below.
            DataCache.CacheValue("Hornet", "Copter", keepOnLogout: true);
            Restart();
            // Coins and Sound come from the earlier session and Lives from this one; RemoveAll
            // must drop both kinds.
            DataCache.CacheValue(3, "Lives");
            Run("wait 0.1");
            // Each key is listed once, however often it was cached.
            var listed = JSONNode.Parse(PlayerPrefs.GetString(Pref("key_for_keys"))).AsArray.Children.Select(k => k.AsString).ToList();
            // Equal to its distinct form, in the same order, means no key appears twice.
            Assert.Equal(listed.Distinct(), listed);

            DataCache.RemoveAll();
            Assert.Equal(0, DataCache.GetInt("Coins"));
            Assert.False(DataCache.GetBool("Sound"));
            Assert.Equal(0, DataCache.GetInt("Lives"));
            Assert.Equal("Hornet", DataCache.GetString("Copter"));
        }

        [Fact]
        public void AValueHeldInMemoryIsResetOnRequestAndExpires()
        {
            DataCache.CacheValue(42, "Coins");
            // This value lives 1 ms; the 5 ms sleep also puts the real clock past that.
            DataCache.CacheValue(1, "Gift", 1, TIME_UNIT.Milliseconds);
            Run("wait 0.1");
            System.Threading.Thread.Sleep(5);

            Assert.Equal(0, DataCache.GetInt("Gift"));
            // forceReset gives the default, and the following read shows the reset lasts.
            Assert.Equal(0, DataCache.GetInt("Coins", forceReset: true));
            Assert.Equal(0, DataCache.GetInt("Coins"));
        }

        [Fact]
        public void JsonReadsBackWhatItWroteAlsoThroughTheCacheAndARestart()
        {
            var list = new JSONArray();
            list.Add(1);
            list.Add("two");
            list.Add(false);
            var saved = new JSONObject
            {
                ["text"] = "say \"hi\" \\ é\n\t\u0001",
                ["level"] = new JSONObject { ["nbStars"] = 3, ["unlocked"] = true }.ToString(),
                ["date"] = 1765713600123L,
                ["ratio"] = -0.1,
                ["list"] = list,
            };
            string text = saved.ToString();
            // Writing, parsing and writing again gives the same text, so nothing is lost in a
            // round trip.
            Assert.Equal(text, JSONNode.Parse(text).ToString());
            // A trailing comma is rejected with FormatException.
            Assert.Throws<FormatException>(() => JSONNode.Parse("{\"a\":1,}"));

            DataCache.CacheJSONObject(saved, "Saved");
            Restart();
            JSONObject read = DataCache.GetJSONObject("Saved");
            Assert.Equal(text, read.ToString());
            Assert.Equal("say \"hi\" \\ é\n\t\u0001", read["text"].AsString);
            Assert.Equal(3, JSONNode.Parse(read["level"]).AsObject["nbStars"].AsInt);
            // The value is past int's range and is read back whole with AsLong.
            Assert.Equal(1765713600123L, read["date"].AsLong);
            Assert.Equal(-0.1, read["ratio"].AsDouble);
            Assert.Equal("two", read["list"].AsArray[1].AsString);
        }

        [Fact]
        public void PastTheListAndWithNoCopterToOfferTheEndOfGameDisplayIsAnInterstitial()
        {
            // Four games finished, and the video copter already won: the fifth slot's popup has
            // nothing to offer.
            DataCache.CacheValue(4, GamesKey);
            // Unlocks the shop item won by rewarded video, leaving the popup of the fifth slot
            // nothing to offer.
            Game.shopManager.shopItems.First(item => item.unlockType == UnlockType.Rewarded).Unlock(true, false);
            Restart();

            Assert.Equal(new[] { "interstitial True", "interstitial True" },
                new[] { EndOfGameDisplay(), EndOfGameDisplay() });
            Restart();
            Assert.Equal(6, DataCache.GetInt(GamesKey));
        }

        [Fact]
        public void APaidNoAdsPurchaseEndsTheAds()
        {
            // The second game's slot is an interstitial.
            DataCache.CacheValue(1, GamesKey);
            bool? paid = null;
            // Makes the next purchase succeed, so buyNoAds answers true.
            UnityPurchasing.ApproveNextPurchase();
            Game.adsManager.buyNoAds().Then(b => paid = b);
            Run("wait 0.5");
            Assert.True(paid);
            Restart();
            // The no-ads state is read back from saved data after the restart.
            Assert.True(Game.adsManager.hasNoAds);
            // Nothing shows, and the game is not counted.
            Assert.Equal("nothing False", EndOfGameDisplay());
            // With no ads, no game is counted: the count stays at the 1 set above.
            Assert.Equal(1, DataCache.GetInt(GamesKey));
        }
    }
}
