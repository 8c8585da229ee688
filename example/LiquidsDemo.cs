using System;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace Example
{
    /// <summary>
    /// The player builds a stone basin with a step, fills the low side with water, then pours lava
    /// onto the step; where the lava reaches the water, obsidian forms.
    /// </summary>
    public static class LiquidsDemo
    {
        public static void Run()
        {
            GameObject scene = Game.Start();
            IWorld world = Main.Instance.World;
            string[] basin = { "#....#####", "#....#####", "##########" };
            for (int x = 10; x < 20; x++)
            {
                for (int y = 10; y < 16; y++)
                {
                    if (x == 10 || x == 19 || y < 13 && basin[12 - y][x - 10] == '#')
                    {
                        Game.Build(x, y, ItemId.Stone);
                    }
                }
            }
            for (int x = 11; x <= 18; x++)
            {
                Pour(world, x, x < 15 ? LiquidType.Water : LiquidType.Lava);
                if (x == 14)
                {
                    Engine.Frames(600);
                }
            }
            Print(world, "water poured 10 s ago, lava just poured");
            Engine.Frames(1800);
            Print(world, "30 s (600 ticks) later");
            Game.Leave(scene);
        }

        private static void Pour(IWorld world, int x, LiquidType liquid)
        {
            for (int y = 14; y < 16; y++)
            {
                world.UpdateBlock(new Vector2i(x, y), new TileData(ItemId.Air, 0, ItemId.Air, 0, 128, liquid), ChunkletLayer.Liquid, true, false, true);
            }
        }

        /// <summary>
        /// '#' stone, 'O' obsidian, '.' air, 1..9 water and a..i lava by depth.
        /// </summary>
        private static void Print(IWorld world, string title)
        {
            int water = 0, lava = 0;
            Console.WriteLine(title + ":");
            for (int y = 15; y >= 10; y--)
            {
                var line = new char[10];
                for (int x = 10; x < 20; x++)
                {
                    TileData tile = world.GetTileData(new Vector2i(x, y));
                    water += tile.ContainsWater() ? tile.Depth : 0;
                    lava += tile.ContainsLava() ? tile.Depth : 0;
                    line[x - 10] = tile.TileId == ItemId.ObsidianOre ? 'O' : tile.TileId != ItemId.Air ? '#'
                        : !tile.ContainsLiquid ? '.' : (char)((tile.ContainsWater() ? '0' : '`') + (tile.Depth * 9 + 127) / 128);
                }
                Console.WriteLine("  " + new string(line));
            }
            Console.WriteLine($"  water depth {water}, lava depth {lava} (128 = a full tile)");
        }
    }
}
