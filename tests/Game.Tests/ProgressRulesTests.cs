using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules behind finishing levels and gaining experience: stars, unlocks, XP levels.</summary>
    public class ProgressRulesTests : JobTest
    {
        static List<Level> Levels => Game.levelManager.levels;

        static Color StarColor(string name) => Shown(name).GetComponent<UnityEngine.UI.Image>().color;

        [Fact]
        public void StarsAddUpOverRunsAndAHardcoreFinishAlwaysEarnsTheLifeStar()
        {
            Level level = Levels[0];
            Game.levelManager.StartLevel(level);
            Run("wait 2");
            CurrentLevel run = Game.levelManager.currentLevel;

            // Both enemies, one diamond of three, a heart lost: the enemies star.
            run.kill(2);
            run.Collect();
            run.UpdateLifeUI(4);
            run.EndGame(true);
            Assert.Equal(1, level.nbStars);
            // No kill, every diamond, a heart lost: the enemies star stays, the diamonds star adds.
            run.StartLevel(level);
            run.Collect(3);
            run.UpdateLifeUI(4);
            run.EndGame(true);
            Assert.Equal(2, level.nbStars);
            Assert.False(level.perfect);
            // Nothing but every heart: the third star, perfect.
            run.StartLevel(level);
            run.EndGame(true);
            Assert.Equal(3, level.nbStars);
            Assert.True(level.perfect);
            // A hardcore finish, nothing killed or collected, earns the life star.
            run.StartLevel(level.hardCoreLevel);
            run.EndGame(true);
            Assert.Equal(1, level.hardCoreLevel.nbStars);

            Restart();
            Run("call MenusUIManager.GoToLevelSelection");
            Assert.Equal("level-perfect", Sprite("Level-1"));
            Run("call MenusUIManager.SetHardcoreMode\nwait 1");
            Assert.Equal("level-OneStar-hardcore", Sprite("Level-1-Hardcore"));
            Assert.Equal(new[] { Color.yellow, Color.gray, Color.gray },
                new[] { StarColor("Level-1-Star1"), StarColor("Level-1-Star2"), StarColor("Level-1-Star3") });
        }

        [Fact]
        public void LevelsUnlockOneAtATimeInEachModeAndTheLastUnlocksNothing()
        {
            LevelManager manager = Game.levelManager;
            Assert.Same(Levels[0], manager.getLastUnlockedLevel());
            Assert.Same(Levels[0].hardCoreLevel, manager.getLastUnlockedLevel(true));

            Levels[0].unlockNextLevel();
            // Level 3's hardcore twin, while level 2's stays locked.
            Levels[1].unlockNextLevel(true);
            Assert.Same(Levels[1], manager.getLastUnlockedLevel());
            Assert.False(Levels[1].hardCoreLevel.unlocked);
            Assert.True(Levels[2].hardCoreLevel.unlocked);
            // The first locked level ends the unlocked run.
            Assert.Same(Levels[0].hardCoreLevel, manager.getLastUnlockedLevel(true));

            Levels[1].unlockNextLevel();
            Levels[2].unlockNextLevel();
            Assert.Same(Levels[2], manager.getLastUnlockedLevel());

            Restart();
            Run("call MenusUIManager.GoToLevelSelection");
            Assert.Equal("3 / 3", Text("LevelsUnlocked"));
            Run("call MenusUIManager.SetHardcoreMode\nwait 1");
            Assert.Equal("level-locked-hardcore", Sprite("Level-2-Hardcore"));
            Assert.Equal("level-unlocked-hardcore", Sprite("Level-3-Hardcore"));
        }

        [Fact]
        public void ExperiencePastTheLastCostOfTheListKeepsThatCost()
        {
            PlayerXPManager xp = PlayerXPManager.Instance;
            // Costs 100, 150, 200, 300 and 400, then 400 for each later level: 1150 makes five
            // levels, and 800 more two.
            xp.earnExp(1150);
            Assert.Equal(5, xp.get(PlayerXPValue.Level));
            xp.earnExp(800);
            Assert.Equal(new[] { 7, 0 }, new[] { xp.get(PlayerXPValue.Level), xp.get(PlayerXPValue.Exp) });
        }
    }
}
