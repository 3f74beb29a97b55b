/*
 * Plays the levels through the game's commands and checks the first play's spawn and HUD, flying
 * and firing with a cooldown, kills and diamonds with the combo diamonds, a boss level, hearts
 * lost to hits, pause, and the end screen with the next level unlocked and saved across a restart.
 * One test builds a CarController by hand and sets its private rb field through reflection before
 * the car is run.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelJobTests : JobTest
    {
        /// <summary>
        /// Looked up on each use, so after a scene change it finds the new scene's copter.
        /// </summary>
        static GameObject Copter => Shown("Copter(Clone)");

        [Fact]
        public void FirstPlayStartsLevel1WithTheCopterAtSpawnAndAFreshHud()
        {
            PlayFirstLevel();

            Assert.Equal("Level1", Scene);
            Assert.Equal(GameStatus.InGame, Game.status);
            Assert.Equal(Shown("Spawn").transform.position, Copter.transform.position);
            Assert.Equal("Scout", Shown("HelicoSprite").GetComponent<SpriteRenderer>().sprite.name);
            // Level 1 starts at 0 of 2 enemies and 0 of 3 diamonds.
            Assert.Equal(new[] { "0", "2", "0", "3" },
                new[] { "EnemiesCount", "EnemiesTotal", "DiamondsCount", "DiamondsTotal" }.Select(Text));
            for (int i = 1; i <= 5; i++)
                Assert.Equal("heart-full", Sprite("Heart" + i));

            // Later plays go through the shop.
            Run("call InGameUIManager.GoHome\nwait 1\ncall MenusUIManager.MainMenuPlayButtonClick");
            Assert.Equal("Menu", Scene);
            Assert.Equal(GameStatus.Shop, Game.status);
        }

        [Fact]
        public void TheStickFliesAndTiltsTheCopterAndFireShootsWithCooldown()
        {
            PlayFirstLevel();
            Vector3 start = Copter.transform.position;
            // Full right and half up moves the copter right and upwards.
            Run("stick 1 0.5\nwait 0.5");
            Vector3 place = Copter.transform.position;
            Assert.True(place.x > start.x && place.y > start.y, "moved to " + place);
            float tilt = Copter.transform.rotation.eulerAngles.z;
            // eulerAngles reads from 0 to 360, so a tilt of -15 reads as 345 and 345 - 360 gives
            // -15 again; compared to one decimal.
            Assert.Equal(-15f, tilt > 180 ? tilt - 360 : tilt, 1);

            Run("stick 0 0\nfire");
            GameObject[] missiles = GameObject.FindGameObjectsWithTag("PlayerBullet");
            // One shot gives one missile, tagged PlayerBullet, within 1 unit of the copter's
            // WeaponSpawn.
            Assert.Single(missiles);
            Assert.Equal("PlayerMissile", missiles[0].GetComponent<SpriteRenderer>().sprite.name);
            Assert.True((Copter.transform.Find("WeaponSpawn").position - missiles[0].transform.position).magnitude < 1);
            // At a steady speed an orientation turns the missile to its flight plus the offset.
            Run("wait 0.1");
            missiles[0].AddComponent<WeaponOrientation>().offset = 90;
            Run("wait 0.1");
            Assert.Equal(0f, missiles[0].transform.rotation.eulerAngles.z, 1);
            Run("fire");
            // A second shot this soon is held back by the cooldown.
            Assert.Single(GameObject.FindGameObjectsWithTag("PlayerBullet"));
            Run("wait 0.3\nfire");
            // About 0.5 s after the first shot (0.1 + 0.1 + 0.3) the cooldown has passed and a
            // second missile appears.
            Assert.Equal(2, GameObject.FindGameObjectsWithTag("PlayerBullet").Length);
        }

        [Fact]
        public void KillsAndDiamondsAreCountedCombosAddDiamondsAndTheBossWins()
        {
            PlayFirstLevel();
            // A UFO not yet shot that bumps fast into a wall neither crashes nor counts.
            new GameObject("Wall").tag = "Wall";
            // Fast enough to count as a crash, for a UFO that had been shot.
            Shown("UFO1").GetComponent<Rigidbody2D>().velocity = new Vector2(-150, 0);
            Run("touch UFO1 Wall");
            Assert.Equal("0", Text("EnemiesCount"));
            // The missile kills UFO1 and the copter picks up Diamond1; the 1.2 s wait gives the
            // counters time to update.
            Run("fire\ntouch PlayerMissile(Clone) UFO1\ntouch Copter(Clone) Diamond1\nwait 1.2");
            Assert.Equal("1", Text("EnemiesCount"));
            Assert.Equal("1", Text("DiamondsCount"));

            // Shooting the alien thrown out of the UFO spawns five more diamonds.
            Run("fire\ntouch PlayerMissile(Clone) ExplodedAlien(Clone)");
            // Level 1's 3 diamonds plus the 5 from the alien make 8.
            Assert.Equal("8", Text("DiamondsTotal"));

            // Index 2 is the third level, the boss level the end screen later names Stage 3.
            Game.levelManager.StartLevel(Example.Assets.Levels[2]);
            Run("wait 2");
            var lifeBar = Shown("BossLifeBar").GetComponent<UnityEngine.UI.Image>();
            Run("fire\ntouch PlayerMissile(Clone) Boss\nwait 0.3");
            // One hit already lowers the boss's life bar; three win the level.
            Assert.True(lifeBar.fillAmount < 1);
            Run("fire\ntouch PlayerMissile(Clone) Boss\nwait 0.3\nfire\ntouch PlayerMissile(Clone) Boss\nwait 5");
            Assert.Equal("Menu", Scene);
            Assert.Equal(GameStatus.EndGame, Game.status);
            Assert.Equal("Stage 3", Text("EndStage"));
        }

        [Fact]
        public void ACarAcceleratesOnlyUpToItsMaximumSpeed()
        {
            PlayFirstLevel();
            var body = new GameObject("Car").AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
            var car = body.gameObject.AddComponent<CarController>();
            // CarController's rb is private, so it is set through reflection to the body built
            // here.
            typeof(CarController).GetField("rb", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(car, body);
            car.velocityMax = 2;
            car.acceleration = 10;
            Run("wait 2");
            // Uncapped, an acceleration of 10 for 2 s would reach 20; the maximum of 2 keeps it
            // under 3.
            Assert.True(body.velocity.magnitude < 3, "speed " + body.velocity.magnitude);
        }

        [Fact]
        public void HitsTakeHeartsAndTheLastOneShowsTheLostScreen()
        {
            PlayFirstLevel();
            // A shot from UFO1 that reaches the copter costs heart 5 and flashes the red hit
            // overlay.
            Run("call UFO1/EnemyShootController.Fire\ntouch Copter(Clone) EnemyMissile(Clone)\nwait 0.05");
            Assert.Equal("heart-lost", Sprite("Heart5"));
            Assert.Equal("heart-full", Sprite("Heart4"));
            Assert.NotNull(Shown("HitRed"));
            Assert.Null(Shown("LostCanvas"));

            for (int i = 0; i < 4; i++)
                Run("touch Copter(Clone) UFO1\nuntouch Copter(Clone) UFO1");
            Run("wait 0.1");
            Assert.Equal("heart-lost", Sprite("Heart1"));
            Assert.NotNull(Shown("LostCanvas"));
            Assert.Equal("lose-jingle", Game.soundManager.jingleAudioSource.clip.name);
            Assert.True(Game.soundManager.jingleAudioSource.isPlaying);

            // Restarting the level brings all hearts and the kill count back to their start.
            Run("call InGameUIManager.RestartLevel\nwait 2");
            Assert.Null(Shown("LostCanvas"));
            Assert.Equal("heart-full", Sprite("Heart1"));
            Assert.Equal("0", Text("EnemiesCount"));
        }

        [Fact]
        public void PauseStopsTimeAndMutesUnpauseRestoresAndHomeGoesToTheMenu()
        {
            PlayFirstLevel();
            Run("call InGameUIManager.Pause\nwait 1.5");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Pause", Shown("PausePanel").GetComponent<Animator>().lastTrigger);
            Assert.Equal("1", Text("PauseLevel"));
            Assert.Equal("PausedAllSounds", Mix);
            Vector3 ufo = Shown("UFO1").transform.position;
            Run("wait 1");
            // With time stopped, the UFO has not moved after a further second.
            Assert.Equal(ufo, Shown("UFO1").transform.position);

            Run("call PauseResume/InGameUIManager.Unpause\nwait 1.5");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("AllSounds", Mix);

            Run("call InGameUIManager.Pause\nwait 1.5\ncall InGameUIManager.GoHome\nwait 1");
            Assert.Equal("Menu", Scene);
            // Going home from the pause menu sets time running again.
            Assert.Equal(1f, Time.timeScale);
            Assert.NotNull(Shown("MainMenu"));
        }

        [Fact]
        public void FinishingShowsTheEndScreenAndUnlocksTheNextLevel()
        {
            PlayFirstLevel();
            // The stick is held through the win so the next level can check it was not carried
            // over.
            Run("stick 1 0");
            WinLevel1();

            Assert.Equal("Menu", Scene);
            Assert.NotNull(Shown("EndGame"));
            Assert.Equal("Stage 1", Text("EndStage"));
            Assert.Equal(new[] { "100%", "100%", "100%" },
                new[] { "EndLifePercent", "EndDiamondsPercent", "EndEnemiesPercent" }.Select(Text));
            foreach (string star in new[] { "EndLifeStar", "EndDiamondsStar", "EndEnemiesStar" })
                Assert.Equal(Color.yellow, Shown(star).GetComponent<UnityEngine.UI.Image>().color);
            int score = int.Parse(Text("EndScore"));
            Assert.True(score > 0);
            // The first score for level 1 is also its best.
            Assert.Equal(score.ToString(), Text("EndBestScore"));
            Assert.Equal("1", Text("EndXPLevel"));
            Assert.True(Shown("EndNext").GetComponent<UnityEngine.UI.Button>().interactable);

            Run("call EndNext/EndGameUI.StartNextGame\nwait 2");
            Assert.Equal("Level2", Scene);
            // The stick held in level 1 went with its scene.
            Assert.Equal(Shown("Spawn").transform.position, Copter.transform.position);

            Restart();
            Run("call MenusUIManager.GoToLevelSelection");
            // After the restart, two of three levels read as unlocked, and level 1 as perfect.
            Assert.Equal("2 / 3", Text("LevelsUnlocked"));
            Assert.Equal("level-perfect", Sprite("Level-1"));
            Assert.Equal(Color.yellow, Shown("Level-1-Star3").GetComponent<UnityEngine.UI.Image>().color);
            Assert.Equal("level-unlocked", Sprite("Level-2"));

            // A "SOON" slot (a button with no level) ahead of the others leaves the refresh of an
            // unlocked level's button to run.
            var soon = Object.Instantiate(Shown("Level-3"), Shown("Level-3").transform.parent).GetComponent<LevelUI>();
            Game.levelManager.levelsUI.Remove(soon);
            soon.level = null;
            Game.levelManager.levelsUI.Insert(0, soon);
            Example.Assets.Levels[1].unlockNextLevel();
            Assert.Equal("level-unlocked", Sprite("Level-3"));
        }
    }
}
