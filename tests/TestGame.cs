using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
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

        /// <summary>
        /// Places a block as the player does.
        /// </summary>
        public static void Build(int x, int y, ItemId id)
        {
            Main.Instance.World.UpdateBlock(new Vector2i(x, y), new TileData(id), ChunkletLayer.Main, true, false, true);
        }
    }
}
