using System;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Example
{
    /// <summary>
    /// The player builds a few blocks and walls, breaks one, and reads the tiles back.
    /// </summary>
    public static class WorldDemo
    {
        public static void Run()
        {
            GameObject scene = Game.Start();
            IMainInstance game = Main.Instance;
            game.World.TileChanged += (chunk, positions, oldBlocks, newBlocks, layers) =>
            {
                for (int i = 0; i < positions.Count; i++)
                {
                    Console.WriteLine($"TileChanged {positions[i]} {layers[i]}: {oldBlocks[i]} -> {newBlocks[i]}");
                }
            };

            Engine.Frames(60);
            Console.WriteLine($"ticks after 60 frames (1 s): {game.UnityEvents.Time}");

            Game.Build(10, 100, ItemId.Stone);
            Game.Build(11, 100, ItemId.Dirt);
            Game.Build(12, 100, ItemId.Torch);
            game.World.UpdateBlock(new Vector2i(10, 100), new TileData(ItemId.Air, 0, ItemId.StoneWall), ChunkletLayer.Wall, true, false, true);
            game.World.UpdateBlock(new Vector2i(33, 101), new TileData(ItemId.Air, 0, ItemId.WoodWall), ChunkletLayer.Wall, true, false, true);
            game.BuildManager.Destroy(null, true, new Vector2i(11, 100), true, true, ChunkletLayer.Main);
            Engine.Frames(6);

            foreach (var pos in new[] { new Vector2i(10, 100), new Vector2i(11, 100), new Vector2i(12, 100), new Vector2i(33, 101), new Vector2i(-1, 100) })
            {
                Console.WriteLine($"tile {pos}: {game.World.GetTileData(pos)}");
            }
            Console.WriteLine($"ticks: {game.UnityEvents.Time}");
            Game.Leave(scene);
        }
    }
}
