using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using WELDAZO.Terraria.Client;
using Xunit;

namespace Tests
{
    public class AnalyticsAndCurveTests
    {
        [Fact]
        public void StartSendsWorldAndSceneEvents()
        {
            int before = GameAnalytics.DesignEvents.Count;
            TestGame.Start();

            Assert.Equal(new[] { "World loaded : Small", "Scene loaded : Game" }, GameAnalytics.DesignEvents.Skip(before));
        }

        [Fact]
        public void KeysAreSetAndInitializeRunsOnce()
        {
            GAController first = GAController.Instance;

            Assert.Same(first, GAController.Instance);
            Assert.Equal(1, GameAnalytics.InitializeCount);
            Assert.Equal(GAController.GameKeys.GameKey, GameAnalytics.SettingsGA.GameKey);
            Assert.Equal(GAController.GameKeys.SecretKey, GameAnalytics.SettingsGA.SecretKey);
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
            var wave = new SineWave(-5, 0);

            Assert.Equal(new Vector2(-1, 1), wave.Direction);
            Vector3 point = wave.Evaluate(1);
            Assert.Equal(-1f, point.x);
            Assert.Equal(0.365f, point.y, 3);
        }
    }
}
