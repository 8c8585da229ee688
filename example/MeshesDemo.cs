using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace Example
{
    /// <summary>
    /// The player builds beside a wall and pours water; the world's meshes are built for it.
    /// </summary>
    public static class MeshesDemo
    {
        public static void Run()
        {
            GameObject scene = Game.Start();
            IWorld world = Main.Instance.World;
            var blocks = new (int X, int Y, ItemId Id)[]
            {
                (10, 100, ItemId.Stone), (11, 100, ItemId.Dirt), (10, 99, ItemId.Rope), (10, 98, ItemId.Rope),
                (12, 101, ItemId.Torch), (13, 101, ItemId.WoodPlatform), (14, 101, ItemId.WoodPlatform),
            };
            foreach (var block in blocks)
            {
                world.UpdateBlock(new Vector2i(block.X, block.Y), new TileData(block.Id), ChunkletLayer.Main, true, false, true);
            }
            world.UpdateBlock(new Vector2i(12, 102), new TileData(ItemId.Air, 0, ItemId.StoneWall), ChunkletLayer.Wall, true, false, true);
            world.UpdateBlock(new Vector2i(11, 101), new TileData(ItemId.Air, 0, ItemId.Air, 0, 128, LiquidType.Water), ChunkletLayer.Liquid, true, false, true);
            Engine.Frames(3);

            IChunklet chunklet = world.Chunks[0].Chunklets[100 / Chunk.ChunkletSize];
            Console.WriteLine($"chunklet at {chunklet.WorldPos}: rendered {chunklet.IsRendered}, {chunklet.Mesh.vertexCount} vertices");
            foreach (Submesh submesh in Enum.GetValues(typeof(Submesh)))
            {
                Console.WriteLine($"  {submesh}: {chunklet.Mesh.GetTriangles((int)submesh).Length / 6} quads");
            }
            foreach (KeyValuePair<Vector2i, SpecialBlockType> block in chunklet.SpecialBlocks)
            {
                Console.WriteLine($"  special block {block.Key}: {block.Value}");
            }
            int rendered = world.Chunks.Sum(chunk => chunk.Chunklets.Count(c => c.IsRendered));
            Console.WriteLine($"chunklets rendered: {rendered} of {world.Chunks.Length * world.Chunks[0].Chunklets.Length}");
            Game.Leave(scene);
        }
    }
}
