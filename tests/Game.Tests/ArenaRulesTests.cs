using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The arena's rules: which enemies spawn, what a round is worth, how the timer reads.</summary>
    public class ArenaRulesTests : JobTest
    {
        /// <summary>Draws that many spawns in the current round; returns the share of small UFOs.</summary>
        static double UfoShare(int draws)
        {
            var spawner = Shown("ArenaSpawner").GetComponent<ArenaSpawner>();
            for (int i = 0; i < draws; i++)
                spawner.Spawn();
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            return enemies.Count(e => e.name == "UFO(Clone)") / (double)enemies.Length;
        }

        static void Weigh(int round, int ufo, int big)
        {
            var probas = Assets.ArenaVars.rounds[round].probas;
            probas.First(p => p.type == ArenaEnemiesType.UFO).proba = ufo;
            probas.First(p => p.type == ArenaEnemiesType.Big).proba = big;
        }

        [Fact]
        public void SpawnTypesAreDrawnByTheRoundsWeightsAmongItsAllowedTypes()
        {
            // Round 1 allows small UFOs only: a weight on big ones is never drawn.
            Weigh(0, 1, 5);
            Game.levelManager.StartArena();
            Run("wait 1");
            Assert.Equal(1, UfoShare(200));

            // Round 2 allows both, three small for one big.
            Weigh(1, 3, 1);
            Game.levelManager.ContinueArena();
            Run("wait 1");
            Assert.InRange(UfoShare(600), 0.66, 0.84);

            // Round 3 plays round 2's settings; a weight of 0 is never drawn.
            Weigh(1, 0, 1);
            Game.levelManager.ContinueArena();
            Run("wait 1");
            Assert.Equal(0, UfoShare(200));
        }

        [Theory]
        [InlineData(1, false, "+ 50", "57", 7)]
        // Rounds past the list of round XP are worth the last entry.
        [InlineData(4, true, "+ 100", "107", 107)]
        public void RoundXpAlwaysScoresButCountsAsExperienceOnlyForAWonRound(int round, bool won, string roundXp, string score, int experience)
        {
            Game.levelManager.StartArena();
            for (int i = 1; i < round; i++)
                Game.arenaState.StartNextRound();
            Run("wait 1");
            Game.levelManager.currentLevel.Collect(7);
            if (won)
                Run("call Copter(Clone)/CopterLifeController.win false");
            else
                for (int i = 0; i < 5; i++)
                    Run("touch Copter(Clone) UFO(Clone)\nuntouch Copter(Clone) UFO(Clone)");
            Run("wait 8");

            Assert.NotNull(Shown("EndArena"));
            Assert.Equal("Round " + round + ":", Text("ArenaRound"));
            Assert.Equal(roundXp, Text("ArenaRoundXP"));
            Assert.Equal(score, Text("ArenaScore"));
            Assert.Equal(experience, PlayerXPManager.Instance.get(PlayerXPValue.TotalExp));
            // A lost round offers no next round.
            Assert.Equal(won, Shown("ArenaNext") != null);
        }

        [Fact]
        public void TheTimerShowsMinutesAndSecondsThenThreeDecimalsAndCountsTheLastSeconds()
        {
            Assets.ArenaVars.roundDuration = 65;
            Game.levelManager.StartArena();
            Run("wait 2");
            Assert.Equal("01:03", Text("ArenaTimer"));

            Run("wait 53.5");
            Assert.Matches(@"^9\.\d{3}$", Text("ArenaTimer"));
            Assert.Null(Shown("ArenaEndTime"));

            // From 5 seconds left, each second is called out.
            Run("wait 6");
            Assert.Matches(@"^3\.\d{3}$", Text("ArenaTimer"));
            Assert.Equal("3", Text("ArenaEndTime"));
        }
    }
}
