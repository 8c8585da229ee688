using UnityEngine;
using WELDAZO.Terraria.ServiceLocator;
using Xunit;

// Main.Instance, the thread processor and the analytics controller are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a fresh game as the scene does, for each test.
    /// </summary>
    public static class TestGame
    {
        public static IMainInstance Start()
        {
            Engine.Reset();
            new GameObject("Game").AddComponent<GameStart>();
            return Main.Instance;
        }
    }
}
