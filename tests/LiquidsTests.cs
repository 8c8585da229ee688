/*
 * Runs the liquid simulation on an open world through whole frames and checks, tile by tile, where
 * water and lava end up. Stone and Pour write tiles straight into the world. Engine.Frames then
 * lets the liquids flow, and Show turns each tile into a short text so that each assertion reads
 * as the expected cell. A depth of 128 is what the tests treat as a full cell.
 */
using System.Collections.Generic;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Liquids;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The world's bottom row is y = 0, and below it is ground. One tick is three frames.
    /// </summary>
    public class LiquidsTests
    {
        [Fact]
        public void WaterPouredInABasinEndsLevelWithItsAmountKept()
        {
            // Stone at x = 20 and 25 for y 0 to 2 makes a basin four tiles wide.
            IWorld world = TestGame.Start().World;
            for (int y = 0; y < 3; y++)
            {
                Stone(world, 20, y);
                Stone(world, 25, y);
            }
            // Two full cells, 256 in all, are poured at x = 21. After 600 frames they must lie as
            // 64 in each of the four bottom cells (4 × 64 = 256), with the row above empty and
            // every bottom cell reported by LiquidTileChanged.
            Pour(world, 21, 1, LiquidType.Water);
            Pour(world, 21, 2, LiquidType.Water);
            var reported = new HashSet<Vector2i>();
            world.LiquidTileChanged += (chunk, positions, oldBlocks, newBlocks, layers) => reported.UnionWith(positions);

            Engine.Frames(600);

            for (int x = 21; x <= 24; x++)
            {
                Assert.Equal("W64", Show(world, x, 0));
                Assert.Equal(".", Show(world, x, 1));
                Assert.Contains(new Vector2i(x, 0), reported);
            }
        }

        [Fact]
        public void WaterFallsBeforeItSpreads()
        {
            IWorld world = TestGame.Start().World;
            // One tick later all 128 has fallen one cell to (40, 2), and none has spread sideways.
            Pour(world, 40, 3, LiquidType.Water);

            Engine.Frames(3);

            Assert.Equal("W128", Show(world, 40, 2));
            Assert.Equal(".", Show(world, 40, 3));
            Assert.Equal(".", Show(world, 39, 2));
            Assert.Equal(".", Show(world, 41, 2));
        }

        [Fact]
        public void GroundHoldsNoLiquidUntilThePlayerBreaksIt()
        {
            IMainInstance game = TestGame.Start();
            // Water boxed in at (29, 0) stays full because the ground below the bottom row takes
            // none of it. Destroying the stone at x = 30 lets the water spread into 30 and 31
            // within two ticks.
            Stone(game.World, 28, 0);
            Stone(game.World, 30, 0);
            Pour(game.World, 29, 0, LiquidType.Water);
            Engine.Frames(60);
            Assert.Equal("W128", Show(game.World, 29, 0));
            Assert.Equal(".", Show(game.World, 31, 0));

            game.BuildManager.Destroy(null, false, new Vector2i(30, 0), true, true, ChunkletLayer.Main);
            Engine.Frames(6);

            Assert.StartsWith("W", Show(game.World, 30, 0));
            Assert.StartsWith("W", Show(game.World, 31, 0));
        }

        [Fact]
        public void AThinFilmEvaporates()
        {
            IWorld world = TestGame.Start().World;
            // A depth of 1 moves one cell, to (61, 0), in the first tick; after 300 more frames
            // nothing is left anywhere from x = 50 to 70.
            Pour(world, 60, 0, LiquidType.Water, 1);
            Engine.Frames(3);
            Assert.Equal("W1", Show(world, 61, 0));

            Engine.Frames(300);

            for (int x = 50; x <= 70; x++)
            {
                Assert.Equal(".", Show(world, x, 0));
            }
        }

        [Fact]
        public void ClearUnusedKeepsTheLiquidAndTheCellsBesideIt()
        {
            IMainInstance game = TestGame.Start();
            Pour(game.World, 60, 0, LiquidType.Water);
            // The repository is built directly on the game. After (60, 0) is marked and the cells
            // at 61 and 63 are touched, ClearUnused must leave exactly two cells.
            var repository = new LiquidCellRepository(new WorldAccessor(game));
            repository.UpdateWaterByUser(60, 0);
            repository.GetNeighbor(61, 0);
            repository.GetNeighbor(63, 0);

            repository.ClearUnused();

            Assert.Equal(2, repository.Count);
        }

        /// <summary>
        /// Lava at (80, 0), or (80, 1) when the water is below it; the water (dx, dy) from it; stone at
        /// their free sides, so neither can flow away.
        /// </summary>
        [Theory]
        [InlineData(0, 1, 128, 128, "O", ".")]
        [InlineData(0, 1, 8, 128, "L128", ".")]
        [InlineData(0, -1, 128, 128, ".", "O")]
        [InlineData(0, -1, 128, 8, ".", "W128")]
        [InlineData(-1, 0, 128, 128, "O", ".")]
        public void LavaMeetingWaterTurnsToObsidian(int dx, int dy, int waterDepth, int lavaDepth, string atLava, string atWater)
        {
            // With both cells full, obsidian forms in the lower of the two cells, or in the lava
            // cell when they meet side by side, and the other cell empties. When one cell holds
            // only 8, that one vanishes and the other stays at 128.
            IWorld world = TestGame.Start().World;
            // When the water sits below (dy < 0), the lava goes to y = 1 so that the water fits at
            // y = 0.
            var lava = new Vector2i(80, dy < 0 ? 1 : 0);
            Vector2i water = lava + new Vector2i(dx, dy);
            // Stone closes each horizontal side of both cells, except where one cell borders the
            // other.
            foreach (Vector2i cell in new[] { lava, water })
            {
                foreach (Vector2i side in new[] { cell + new Vector2i(1, 0), cell + new Vector2i(-1, 0) })
                {
                    if (side != lava && side != water)
                    {
                        Stone(world, side.x, side.y);
                    }
                }
            }
            Pour(world, lava.x, lava.y, LiquidType.Lava, (byte)lavaDepth);
            Pour(world, water.x, water.y, LiquidType.Water, (byte)waterDepth);

            Engine.Frames(30);

            Assert.Equal(atLava, Show(world, lava.x, lava.y));
            Assert.Equal(atWater, Show(world, water.x, water.y));
        }

        [Fact]
        public void SavedLiquidsFlowOnOnceNotified()
        {
            IMainInstance game = TestGame.Start();
            // SetTile writes into the chunk directly. Its local (4, 10) and (20, 10) are world
            // (100, 10) and (116, 10), as the asserts show, and only the water's position is
            // listed in UpdatedLiquids.
            IChunk chunk = game.World.Chunks[3];
            chunk.SetTile(new Vector2i(4, 10), TileSet.GetEmptyLiquidSource(LiquidType.Water), ChunkletLayer.Liquid, true);
            chunk.SetTile(new Vector2i(20, 10), TileSet.GetEmptyLiquidSource(LiquidType.Lava), ChunkletLayer.Liquid, true);
            game.World.WorldData.UpdatedLiquids.Add(new Vector2i(100, 10));
            var liquids = new LiquidController(game);

            // Notify() takes up only the listed position, so the water falls to (100, 9) while the
            // lava stays at (116, 10). Notify(chunk) then sets the lava in that chunk flowing as
            // well.
            liquids.Notify();
            Engine.Frames(3);
            Assert.Equal("W128", Show(game.World, 100, 9));
            Assert.Equal("L128", Show(game.World, 116, 10));

            liquids.Notify(chunk);
            Engine.Frames(3);
            Assert.Equal("L128", Show(game.World, 116, 9));
        }

        private static void Stone(IWorld world, int x, int y)
        {
            TestGame.Build(x, y, ItemId.Stone);
        }

        private static void Pour(IWorld world, int x, int y, LiquidType liquid, byte depth = 128)
        {
            // The main and background layers stay air; only the liquid layer carries the depth and
            // the liquid type.
            world.UpdateBlock(new Vector2i(x, y), new TileData(ItemId.Air, 0, ItemId.Air, 0, depth, liquid), ChunkletLayer.Liquid, true, false, true);
        }

        /// <summary>
        /// "O" obsidian, "#" another block, "." nothing, else W or L and the depth.
        /// </summary>
        private static string Show(IWorld world, int x, int y)
        {
            TileData tile = world.GetTileData(new Vector2i(x, y));
            // Obsidian is tested before the general block case, so it shows as O and not as #.
            return tile.TileId == ItemId.ObsidianOre ? "O" : tile.TileId != ItemId.Air ? "#"
                : !tile.ContainsLiquid ? "." : (tile.ContainsWater() ? "W" : "L") + tile.Depth;
        }
    }
}
