/*
 * Drives the game through its own commands to check the arena's unlock at player level 2, a whole
 * first round that ends on the timer, the rewarded heart and the move to round 2, then the shop's
 * select and unlock rules and the shop video's XP with its gift popups. Each test begins on a
 * fresh data path, and Restart is used where a result must come back from saved data: best score
 * and round, the selected copter and the unlock count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ArenaShopJobTests : JobTest
    {
        [Fact]
        public void TheArenaOpensAtPlayerLevel2AndARoundEndsOnTheTimer()
        {
            // With no XP earned yet, the arena's unlock animation is off.
            Assert.False(Game.menusUiManager.arenaUnlockAnimator.enabled);
            // 250 XP covers level 1 (100) and level 2 (150), the thresholds traced in the shop
            // video test, so after the restart the player reads as level 2 and the arena unlock
            // plays.
            Run("call PlayerXPManager.earnExp 250");
            Restart();
            Run("wait 0.5");
            Assert.True(Game.menusUiManager.arenaUnlockAnimator.enabled, "the arena unlock plays");

            // Run splits on line breaks and runs each line in turn, so this opens the arena page,
            // starts round 1 and lets three seconds pass.
            Run("call ArenaUnlocked/MenusUIManager.GoToShopArena\ncall ShopArenaPlay/MenusUIManager.StartArena\nwait 3");
            Assert.StartsWith("Arena", Scene);
            Assert.Equal("00:17", Text("ArenaTimer"));
            Assert.Equal("Round 1", Text("RoundText"));
            Assert.Null(Shown("StandardUI"));
            // Round 1 draws small UFOs only.
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            Assert.NotEmpty(enemies);
            Assert.All(enemies, e => Assert.Equal("UFO(Clone)", e.name));

            // The missile kills one UFO; two separate contacts with a UFO then cost two hearts (5
            // and 4, checked below), and the 18 s wait lets the round's timer run out.
            Run("fire\ntouch PlayerMissile(Clone) UFO(Clone)\nwait 1\ntouch Copter(Clone) UFO(Clone)\nuntouch Copter(Clone) UFO(Clone)\ntouch Copter(Clone) UFO(Clone)\nwait 18");
            Assert.Equal("Menu", Scene);
            // A round that ends on the timer brings the menu scene back with the end-of-round
            // status, not a lost screen.
            Assert.Equal(GameStatus.EndRound, Game.status);
            Assert.Equal("Round 1:", Text("ArenaRound"));
            Assert.Equal("+ 50", Text("ArenaRoundXP"));
            Assert.Equal("heart-lost", Sprite("ArenaEndHeart4"));
            Assert.Equal("heart-full", Sprite("ArenaEndHeart3"));
            Run("wait 5");
            Assert.Equal("x 1", Text("ArenaKilled"));
            string score = Text("ArenaScore");
            // With no earlier round played, this round's score is also the best score.
            Assert.Equal(score, Text("ArenaBestScore"));

            // A rewarded video gives a lost heart back, once a round; the next round keeps the
            // hearts.
            Run("call EndRoundArenaUI.RewardedForHeart\nwait 1");
            Assert.Equal("heart-full", Sprite("ArenaEndHeart4"));
            // The heart can be earned back once a round, so the button stops being interactive
            // after use.
            Assert.False(Shown("EarnHeart").GetComponent<UnityEngine.UI.Button>().interactable);
            Run("call EndRoundArenaUI.NextRound\nwait 3");
            Assert.Equal("Round 2", Text("RoundText"));
            // Heart 4, restored on the end screen, is still full in round 2, while heart 5 stays
            // lost.
            Assert.Equal("heart-full", Sprite("ArenaHeart4"));
            Assert.Equal("heart-lost", Sprite("ArenaHeart5"));

            Restart();
            // Both best values are read back from saved data after the restart.
            Assert.Equal(score, Game.arenaState.bestScore.ToString());
            Assert.Equal(1, Game.arenaState.bestRound);
        }

        [Fact]
        public void ShopClicksSelectAndUnlockButBillingLeavesThePackLocked()
        {
            Run("call MenusUIManager.GoToShop");
            // A fresh player has one of six items, Scout, which is selected.
            Assert.Equal("1 / 6", Text("ShopUnlocked"));
            Assert.Equal("Selected", Text("Shop-Scout-State"));

            Run("call Shop-Falcon/ShopItemUI.Click\nwait 0.1");
            // The first click on Falcon only shows its price of two videos; two more clicks unlock
            // and select it, which leaves Scout unlocked but no longer selected.
            Assert.Equal("2 videos", Text("Shop-Falcon-State"));
            Assert.NotNull(Shown("Shop-Falcon-Locked"));
            Run("call Shop-Falcon/ShopItemUI.Click\nwait 0.1\ncall Shop-Falcon/ShopItemUI.Click\nwait 0.1");
            Assert.Equal("Selected", Text("Shop-Falcon-State"));
            Assert.Equal("Unlocked", Text("Shop-Scout-State"));

            Run("call Shop-Hornet/ShopItemUI.Click\ncall Shop-TitanPack/ShopItemUI.Click\nwait 0.5");
            // Hornet stays locked below player level 2, and clicking the paid pack leaves Titan
            // marked Premium, since billing does not complete here.
            Assert.Equal("Reach level 2", Text("Shop-Hornet-State"));
            Assert.StartsWith("Buy", Text("Shop-TitanPack-State"));
            Assert.Equal("Premium", Text("Shop-Titan-State"));

            Run("call Shop-Condor/ShopItemUI.Click\nwait 1.5");
            Assert.Equal("Selected", Text("Shop-Condor-State"));
            // Scout, Falcon and Condor make three of six.
            Assert.Equal("3 / 6", Text("ShopUnlocked"));

            Run("call Shop-Falcon/ShopItemUI.Click\ncall MenusUIManager.GoToMenu");
            PlayFirstLevel();
            // Reselecting Falcon before play is what gives the copter its sprite.
            Assert.Equal("Falcon", Shown("HelicoSprite").GetComponent<SpriteRenderer>().sprite.name);

            Restart();
            Run("call MenusUIManager.GoToShop");
            Assert.Equal("Selected", Text("Shop-Falcon-State"));
            // The selection and the unlock count both come back from saved data after the restart.
            Assert.Equal("3 / 6", Text("ShopUnlocked"));
        }

        [Fact]
        public void TheShopVideoGives500XpAndShowsTheGiftsOfTheLevelsReached()
        {
            Run("call MenusUIManager.GoToShop\ncall MenusUIManager.WatchRewardedShop\nwait 0.2");
            Assert.Equal("0", Text("ShopXPLevel"));
            // Only 0.2 s in, the XP display is still counting up through level 0.
            Assert.InRange(int.Parse(Text("ShopXPExp")), 1, 99);

            Run("wait 3");
            // 500 XP: levels 1 (100), 2 (150) and 3 (200), then 50 towards level 4.
            Assert.Equal("3", Text("ShopXPLevel"));
            Assert.Equal("50", Text("ShopXPExp"));
            Assert.Equal(3, PlayerXPManager.Instance.get(PlayerXPValue.Level));
            var gift = Game.menusUiManager.animationController;
            Assert.Equal("Show", gift.unlockedGiftAnimator.lastTrigger);
            Assert.Equal("Hornet", gift.unlockedItemImage.sprite.name);

            // Opened and closed, the popup hands over to the next level's gift.
            Run("call UnlockGiftAnimationController.ClickOnGift\ncall UnlockGiftAnimationController.ClickOnGift\ncall UnlockGiftAnimationController.SubShowUnlocks");
            Assert.Equal("Show", gift.unlockedGiftAnimator.lastTrigger);
            Assert.Equal("Raptor", gift.unlockedItemImage.sprite.name);

            // Once the levels' gifts are shown, a single item shows on its own and ends with its
            // own callback.
            Run("call UnlockGiftAnimationController.ClickOnGift\ncall UnlockGiftAnimationController.ClickOnGift\ncall UnlockGiftAnimationController.SubShowUnlocks");
            bool closed = false;
            // Called directly with one item and a callback, apart from the level-up gifts.
            gift.ShowUnlocks(Game.shopManager.shopItems.First(item => item.name == "Falcon"), () => closed = true);
            Assert.Equal("Show", gift.unlockedGiftAnimator.lastTrigger);
            Assert.Equal("Falcon", gift.unlockedItemImage.sprite.name);
            Run("call UnlockGiftAnimationController.ClickOnGift\ncall UnlockGiftAnimationController.ClickOnGift\ncall UnlockGiftAnimationController.SubShowUnlocks");
            // The callback runs only once this single item's popup has been opened and closed.
            Assert.True(closed);
        }
    }
}
