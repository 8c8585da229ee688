/*
 * Tests game startup and teardown, single-layer block writes, and the events raised by a batched
 * liquid update. Main.Instance is created by a GameStart component, ticks once every three frames,
 * and is cleared when its scene is destroyed. UpdateBlock copies only the given layer from the
 * supplied TileData and reports the old and new data through TileChanged. A batch of liquid-layer
 * changes raises LiquidTileChanged instead.
 */
using System.Collections.Generic;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using Xunit;

namespace Tests
{
    public class StartAndWorldTests
    {
        [Fact]
        public void StartMakesOneInstanceTicksTwentyTimesASecondAndLeavesWithTheScene()
        {
            Engine.Reset();
            var scene = new GameObject("Game");
            scene.AddComponent<GameStart>();
            IMainInstance game = Main.Instance;
            // A second creation call must keep the instance that GameStart made.
            Main.CreateMainGame();

            Assert.Same(game, Main.Instance);
            Engine.Frames(120);
            // 120 frames give 40 ticks, which is three frames per tick, or twenty ticks a second
            // at 60 frames.
            Assert.Equal(40, game.UnityEvents.Time);

            bool ejected = false;
            game.GameEjected += () => ejected = true;
            // Destroying the scene raises GameEjected and clears Main.Instance. A new scene then
            // makes a fresh instance whose clock starts again at zero: 60 frames give 20 ticks.
            Object.Destroy(scene);
            Assert.True(ejected);
            Assert.Null(Main.Instance);

            new GameObject("Game").AddComponent<GameStart>();
            Assert.NotSame(game, Main.Instance);
            Engine.Frames(60);
            Assert.Equal(20, Main.Instance.UnityEvents.Time);
        }

        [Fact]
        public void UpdateBlockWritesOnlyItsLayerAndReportsOldAndNew()
        {
            IWorld world = TestGame.Start().World;
            var pos = new Vector2i(40, 200);
            world.UpdateBlock(pos, new TileData(ItemId.Air, 0, ItemId.StoneWall), ChunkletLayer.Wall, true, false, true);
            var seen = new List<(TileData Old, TileData New, ChunkletLayer Layer)>();
            // The handler is attached after the wall write, so only the Main-layer write below is
            // recorded.
            world.TileChanged += (chunk, positions, oldBlocks, newBlocks, layers) => seen.Add((oldBlocks[0], newBlocks[0], layers[0]));

            // The data also carries a dirt wall and water. Because the layer is Main, only the
            // tile id is written, leaving the stone wall in place and no liquid.
            world.UpdateBlock(pos, new TileData(ItemId.Stone, 0, ItemId.DirtWall, 0, 128, LiquidType.Water), ChunkletLayer.Main, true, false, true);

            TileData tile = world.GetTileData(pos);
            Assert.Equal(ItemId.Stone, tile.TileId);
            Assert.Equal(ItemId.StoneWall, tile.WallId);
            Assert.False(tile.ContainsLiquid);
            var change = Assert.Single(seen);
            Assert.Equal(ItemId.Air, change.Old.TileId);
            Assert.Equal(ItemId.Stone, change.New.TileId);
            Assert.Equal(ChunkletLayer.Main, change.Layer);
            // Positions left of the world or at y = Chunk.Height lie outside it and read as Void.
            Assert.Equal(ItemId.Void, world.GetTileData(new Vector2i(-1, 5)).TileId);
            Assert.Equal(ItemId.Void, world.GetTileData(new Vector2i(5, Chunk.Height)).TileId);
        }

        [Fact]
        public void LiquidBatchRaisesLiquidTileChangedOnly()
        {
            IWorld world = TestGame.Start().World;
            int tileChanged = 0, liquidChanged = 0;
            world.TileChanged += (chunk, positions, oldBlocks, newBlocks, layers) => tileChanged++;
            world.LiquidTileChanged += (chunk, positions, oldBlocks, newBlocks, layers) => liquidChanged += positions.Count;
            var batch = new EvolvedBlocks();
            IChunk first = world.Chunks[0];
            batch.AddUpdatedBlock(first, new Vector2i(1, 1), TileSet.Air, TileSet.GetEmptyLiquidSource(LiquidType.Water), ChunkletLayer.Liquid);
            batch.AddUpdatedBlock(first, new Vector2i(2, 1), TileSet.Air, TileSet.GetEmptyLiquidSource(LiquidType.Water), ChunkletLayer.Liquid);

            // Both liquid changes are counted in a single LiquidTileChanged call, TileChanged
            // never fires, and chunklet 0 of the chunk is marked changed.
            world.UpdateBlock(batch, false, true, true);

            Assert.Equal(0, tileChanged);
            Assert.Equal(2, liquidChanged);
            Assert.True(first.Chunklets[0].IsChanged);
        }
    }
}
