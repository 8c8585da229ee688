/*
 * Checks the analytics texts sent for game events and by each GAController send method, and how
 * SineWave moves and evaluates its curve. GameAnalytics.DesignEvents is one list shared by every
 * test and it only grows, so each analytics test counts it before acting and compares only the
 * entries added after that count. The death test runs real frames until the player dies, so its
 * event list also depends on the spawn order and on the zombie reaching the player.
 */
using System.Linq;
using GameAnalyticsSDK;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using Xunit;

namespace Tests
{
    public class AnalyticsAndCurveTests
    {
        [Fact]
        public void GameSendsItsEventsUpToThePlayersDeath()
        {
            // Counted before TestGame.Start so that the world and scene load events fall inside
            // the compared tail.
            int before = GameAnalytics.DesignEvents.Count;
            IMainInstance game = TestGame.Start();
            for (int x = 0; x < 30; x++)
            {
                TestGame.Build(x, 99, ItemId.Stone);
            }
            LivingCreature player = game.EntityRegistry.Spawn(EntityId.Player, new Vector2(10, 100));
            game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(14, 100));
            // Stops as soon as the player dies; the 6000-frame cap ends the run if no lethal blow
            // lands, and the test then fails on the missing death event.
            for (int frame = 0; frame < 6000 && player.StatsController.IsAlive; frame++)
            {
                Engine.Frame();
            }

            Assert.Equal(new[]
            {
                "World loaded : Small",
                "Scene loaded : Game",
                "Entity spawned : Player",
                "Entity spawned : Zombie",
                "Player died : Death reason : Melee : Attacker Zombie",
            }, GameAnalytics.DesignEvents.Skip(before));
        }

        [Fact]
        public void SendMethodsWriteTheirTexts()
        {
            GAController ga = GAController.Instance;
            int before = GameAnalytics.DesignEvents.Count;

            ga.SendButtonClicked("Menu", "Main", "Play");
            ga.SendWorldCreated(true);
            ga.SendTimeSpent(12);
            ga.SendTutorialStarted();
            ga.SendTutorialSkipped(3);
            ga.SendTutorialSkippedAutomatically();
            ga.SendTutorialCompleted(7);
            ga.SendTutorialStepCompleted(2);

            // One call can give more than one entry: SendTimeSpent(12) is expected to add both a
            // total line and a sum line, and SendWorldCreated(true) to report a Tutorial world;
            // the texts must match character for character.
            Assert.Equal(new[]
            {
                "Button clicked : Scene Menu : Parent Main : Button Play",
                "World loaded : Tutorial",
                "Time spent in game total : 12",
                "Time spent in game sum",
                "Tutorial : Started",
                "Tutorial : Skiped : Step 3",
                "Tutorial : Skiped : Automatically",
                "Tutorial : Completed : 7",
                "Tutorial : Step completed : 2",
            }, GameAnalytics.DesignEvents.Skip(before));
        }

        [Fact]
        public void CurveParameterWrapsAtBothEnds()
        {
            // With 0.995 and a step of 0.01, one Update passes 1, and Parameter is expected to be
            // exactly 0 rather than the 0.005 overshoot; the backward case mirrors this, 0.005
            // minus 0.01 giving exactly 1.
            var forward = new SineWave(1, 1, 0.995f, 0.01f);
            forward.Update();
            Assert.Equal(0f, forward.Parameter);

            var backward = new SineWave(1, 1, 0.005f, -0.01f);
            backward.Update();
            Assert.Equal(1f, backward.Parameter);
        }

        [Fact]
        public void SineWaveKeepsOnlyTheSignAndGivesTheLogisticBump()
        {
            // Only the signs of the first two arguments are kept: -5 gives -1, and 0 gives 1, as
            // Mathf.Sign does, as the Direction check shows; Evaluate(1) then gives x = -1 and a y
            // checked to three decimal places.
            var wave = new SineWave(-5, 0);

            Assert.Equal(new Vector2(-1, 1), wave.Direction);
            Vector3 point = wave.Evaluate(1);
            Assert.Equal(-1f, point.x);
            Assert.Equal(0.365f, point.y, 3);
        }
    }
}
