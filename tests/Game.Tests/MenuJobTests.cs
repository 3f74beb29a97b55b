/*
 * Drives the running game through scripted Run commands and checks what shows on screen
 * afterwards: the menu pages, the no-ads button once bought, the sound toggles with their mix
 * snapshot, and normal and hardcore level selection. JobTest holds the shared readers. They find
 * active objects by name and read sprite names, label text, the mixer snapshot, the scene and
 * counts of sent analytics lines. It also holds the plays that start and win level 1. Several
 * tests call Restart and check the same state again, which shows that settings and purchases
 * persist across a new boot.
 */
using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the job tests read off the screen, and the plays they share.</summary>
    public abstract class JobTest : GameTest
    {
        /// <summary>The active object of that name, or null if none is shown.</summary>
        protected static GameObject Shown(string name) => GameObject.Find(name);

        /// <summary>
        /// Prefers a TextMeshPro label and falls back to a legacy UI Text. The named object must be
        /// shown, because Shown returns null otherwise and the GetComponent call would then throw.
        /// </summary>
        protected static string Text(string name)
        {
            GameObject go = Shown(name);
            var tmp = go.GetComponent<TMP_Text>();
            // Unity's overloaded == makes a missing component compare equal to null, so an object
            // without TMP_Text takes the Text branch, and that component must then exist.
            return tmp != null ? tmp.text : go.GetComponent<Text>().text;
        }

        /// <summary>
        /// Returns the sprite's asset name, such as fx-off or level-locked. The object must be
        /// shown and carry an Image with a sprite.
        /// </summary>
        protected static string Sprite(string name) => Shown(name).GetComponent<Image>().sprite.name;

        /// <summary>
        /// Reaches the mixer's current snapshot through the master group, for example MusicOnly
        /// once effects are switched off.
        /// </summary>
        protected static string Mix => Game.soundManager.masterGroup.audioMixer.currentSnapshot.name;

        protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        /// <summary>
        /// This is a prefix match, so "Design ShowPage" also counts lines that carry more text
        /// after the event.
        /// </summary>
        protected static int Sent(string eventLine) => GameAnalytics.Sent.Count(line => line.StartsWith("[GameAnalytics] " + eventLine));

        /// <summary>What the game and the service stand-ins print to stderr meanwhile.</summary>
        protected static string Printed(Action play)
        {
            // The old writer is kept so the finally block can restore it even when the play
            // throws; otherwise later tests would keep writing into this buffer.
            TextWriter stderr = Console.Error;
            var printed = new StringWriter();
            Console.SetError(printed);
            try { play(); }
            finally { Console.SetError(stderr); }
            // The buffer is new for each call, so only what was written while play ran is
            // returned.
            return printed.ToString();
        }

        /// <summary>The main menu's play button on a first run: level 1 with the default copter.</summary>
        protected void PlayFirstLevel() => Run("call MenusUIManager.MainMenuPlayButtonClick\nwait 2");

        /// <summary>
        /// Level 1 done perfectly (both UFOs shot, the three diamonds taken, the end zone reached),
        /// and the end screen's count-up waited out.
        /// </summary>
        protected void WinLevel1()
        {
            // Both shots and all three diamonds come before EndLevel, so the end screen already
            // counts them. The final wait of 10 outlasts the end screen's count-up.
            Run(@"fire
                touch PlayerMissile(Clone) UFO1
                wait 0.4
                fire
                touch PlayerMissile(Clone) UFO2
                touch Copter(Clone) Diamond1
                touch Copter(Clone) Diamond2
                touch Copter(Clone) Diamond3
                wait 1.5
                touch Copter(Clone) EndLevel
                wait 10");
        }
    }

    /// <summary>
    /// Menu tests re-check their state after Restart wherever persistence matters.
    /// </summary>
    public class MenuJobTests : JobTest
    {
        [Fact]
        public void BootShowsTheMainMenuAndHidesNoAdsOnceOwned()
        {
            // By the time a test starts, boot has passed the splash, so the splash object is
            // inactive and the status is MainMenu.
            Assert.Null(Shown("Splash"));
            Assert.Equal(GameStatus.MainMenu, Game.status);
            Assert.NotNull(Shown("MainMenu"));
            Assert.NotNull(Shown("NoAdsButton"));

            // Makes the next purchase succeed; without it the buy is answered as unpaid, as
            // ServicesJobTests checks.
            UnityPurchasing.ApproveNextPurchase();
            Run("call MenusUIManager.BuyNoAds\nwait 0.5");
            // Booting again shows that the purchase was kept, not just hidden for the running
            // session.
            Restart();

            Assert.NotNull(Shown("MainMenu"));
            Assert.Null(Shown("NoAdsButton"));
        }

        [Fact]
        public void EachMenuPageShowsOnlyItsObjectsAndIsReported()
        {
            string[] pages = { "MainMenu", "Shop", "LevelSelection", "Settings" };
            // The steps run in order. Settings keeps MainMenu active, and the shop shows ShopPlay
            // or ShopArenaPlay depending on which button opened it.
            var steps = new[]
            {
                ("GoToShop", new[] { "Shop", "ShopPlay" }),
                ("GoToSettings", new[] { "Settings", "MainMenu" }),
                ("GoToLevelSelection", new[] { "LevelSelection" }),
                ("GoToShopArena", new[] { "Shop", "ShopArenaPlay" }),
                ("GoToMenu", new[] { "MainMenu" }),
            };
            foreach (var (button, shown) in steps)
            {
                // The count is taken before the click, so each page change must add exactly one
                // ShowPage report; for example, 4 before GoToShop must become 5.
                int reported = Sent("Design ShowPage");
                Run("call MenusUIManager." + button);

                foreach (string page in pages.Concat(new[] { "ShopPlay", "ShopArenaPlay" }))
                    Assert.True(shown.Contains(page) == (Shown(page) != null), button + ": " + page);
                Assert.Equal(reported + 1, Sent("Design ShowPage"));
            }
        }

        [Fact]
        public void SoundTogglesFlipIconsAndMixAndSurviveARestart()
        {
            // Starting with both sounds on, turning effects off leaves the MusicOnly snapshot, and
            // turning music off as well leaves NoSounds.
            Run("call MenusUIManager.SwapFX");
            Assert.Equal("fx-off", Sprite("FXButton"));
            Assert.Equal("MusicOnly", Mix);
            Run("call MenusUIManager.SwapMusic");
            Assert.Equal("music-off", Sprite("MusicButton"));
            Assert.Equal("NoSounds", Mix);

            // After a new boot the icons and the snapshot come back as they were saved.
            Restart();
            Assert.Equal("fx-off", Sprite("FXButton"));
            Assert.Equal("music-off", Sprite("MusicButton"));
            Assert.Equal("NoSounds", Mix);

            // In a level, the pause panel's buttons do the same.
            PlayFirstLevel();
            // With both sounds saved off, pausing and turning music on gives the paused music-only
            // snapshot, while the effects icon still reads off.
            Run("call InGameUIManager.Pause\ncall InGameUIManager.MusicClick\nwait 1");
            Assert.Equal("music-on", Sprite("PauseMusic"));
            Assert.Equal("fx-off", Sprite("PauseFX"));
            Assert.Equal("PausedMusicOnly", Mix);
            // Turning effects on too gives PausedAllSounds, still under pause.
            Run("call InGameUIManager.FXClick");
            Assert.Equal("fx-on", Sprite("PauseFX"));
            Assert.Equal("PausedAllSounds", Mix);
        }

        [Fact]
        public void ModeSelectionShowsThatModesLevelsAndSurvivesARestart()
        {
            // On a first run only level 1 of the three is unlocked, and normal mode is selected.
            Run("call MenusUIManager.GoToLevelSelection");
            Assert.Equal("1 / 3", Text("LevelsUnlocked"));
            Assert.Equal("level-unlocked", Sprite("Level-1"));
            Assert.Equal("level-locked", Sprite("Level-2"));
            Assert.NotNull(Shown("NormalModeSelected"));

            // After the wait, the hardcore images show at alpha 1. The normal images are faded to
            // alpha 0 rather than deactivated, since Level-1 is still found.
            Run("call MenusUIManager.SetHardcoreMode\nwait 1");
            Assert.NotNull(Shown("HardcoreModeSelected"));
            Assert.Null(Shown("NormalModeSelected"));
            Assert.Equal("level-unlocked-hardcore", Sprite("Level-1-Hardcore"));
            Assert.Equal("level-locked-hardcore", Sprite("Level-2-Hardcore"));
            Assert.Equal(1f, Shown("Level-1-Hardcore").GetComponent<Image>().color.a);
            Assert.Equal(0f, Shown("Level-1").GetComponent<Image>().color.a);

            // The chosen mode survives a new boot.
            Restart();
            Run("call MenusUIManager.GoToLevelSelection");
            Assert.NotNull(Shown("HardcoreModeSelected"));
            Assert.Equal("level-unlocked-hardcore", Sprite("Level-1-Hardcore"));
        }
    }
}
