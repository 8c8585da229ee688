/*
 * Connects a liquid simulation to the tile world. GetWaterCell turns a tile's water or lava depth
 * into a LiquidCell on a 0..10000 scale. UpdateBlock writes a simulated cell back in tile depth
 * units. It also places obsidian and queues removal of burned or doused blocks. Each recorded
 * liquid change goes into a shared EvolvedBlocks batch under a static lock, and TryGetChanges
 * hands that batch over and clears it.
 */
using Terraria;
using Terraria.Enums;
using Terraria.ThreadPool;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Liquids
{
    public class WorldAccessor : IWorldAccessor
    {
        /// <summary>
        /// This lock is static, so one lock guards _updates for every WorldAccessor. The public
        /// UpdateBlock holds it while calling the private overload, which takes it again; this
        /// works because C# monitor locks are reentrant.
        /// </summary>
        private static readonly object Lock = new object();
        private static readonly TileData NoLiquid = new TileData(ItemId.Air, 0, ItemId.Air, 0, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full, 0);

        private readonly IMainInstance _mainInstance;
        private readonly IWorld _world;

        /// <summary>
        /// A null value means nothing has been gathered since the last TryGetChanges. The batch is
        /// created lazily under Lock.
        /// </summary>
        private EvolvedBlocks _updates;

        #region Constructors

        public WorldAccessor(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            _world = _mainInstance.World;
        }

        #endregion

        #region Interface members - methods

        public LiquidCell GetWaterCell(int x, int y)
        {
            var tileDataPosition = _world.GetTileDataPosition(new Vector2i(x, y));

            return tileDataPosition.Chunk == null ? null : ConvertToWaterCell(x, y, tileDataPosition.Chunk.GetTile(tileDataPosition.InChunkPos));
        }


        #endregion
        
        #region Private members

        /// <summary>
        /// Water is tested before lava. A tile with neither counts as ground only if its main-layer
        /// settings mark it as a collider. Depth is rescaled from 0..FullDepth to 0..10000 with
        /// integer division, so half of FullDepth gives 5000.
        /// </summary>
        private LiquidCell ConvertToWaterCell(int x, int y, TileData tileData)
        {
            if (tileData.ContainsWater()) return new LiquidCell(x, y, tileData.Depth * 10000 / TileData.FullDepth, 0, false, false);
            if (tileData.ContainsLava()) return new LiquidCell(x, y, 0, tileData.Depth * 10000 / TileData.FullDepth, false, false);
            return tileData.TileSettings(ChunkletLayer.Main).IsCollider
                ? new LiquidCell(x, y, 0, 0, true, tileData.TileId == ItemId.ObsidianOre)
                : new LiquidCell(x, y);
        }

        /// <summary>
        /// Collider tiles and cells that match the tile return false.
        /// </summary>
        public bool UpdateBlock(LiquidCell cell)
        {
            lock (Lock)
            {
                if (_updates == null) _updates = new EvolvedBlocks();

                var tileDataPosition = _world.GetTileDataPosition(new Vector2i(cell.X, cell.Y));

                if (tileDataPosition.Chunk == null) return false;

                var currentTile = tileDataPosition.Chunk.GetTile(tileDataPosition.InChunkPos);

                // Lava wins: any lava depth forces the water depth to zero.
                var lavaDepth = Mathf.Clamp(Mathf.RoundToInt(cell.Lava * TileData.FullDepth / 10000f), 0, TileData.FullDepth);
                // Water between 1 and 77 is lifted to 78 before rescaling and rounding, so a trace
                // of water still counts.
                var waterDepth = lavaDepth > 0
                    ? 0
                    : Mathf.Clamp(Mathf.RoundToInt((cell.Water > 0 && cell.Water < 78 ? 78 : cell.Water) * TileData.FullDepth / 10000f), 0, TileData.FullDepth);

                // The comparison is made in tile units, so cell changes too small to move the
                // rounded depth count as no change.
                var isDifferent = GetWaterDepth(currentTile) != waterDepth
                                  || GetLavaDepth(currentTile) != lavaDepth
                                  || currentTile.TileSettings(ChunkletLayer.Main).IsCollider != cell.IsGround
                                  || (currentTile.TileId == ItemId.ObsidianOre) != cell.IsObsidian;

                var tileSettings = currentTile.TileSettings(ChunkletLayer.Main);

                if (isDifferent && !tileSettings.IsCollider) // water becomes obsidian and replaces the tile
                {
                    // Clears the liquid layer and puts ObsidianOre on the main layer through the
                    // world, then returns the world's result. Nothing is added to _updates.
                    if (cell.IsObsidian)
                    {
                        _mainInstance.BuildManager.Destroy(null, false, tileDataPosition.WorldPos, true, true,
                            ChunkletLayer.Liquid);

                        return _mainInstance.World.UpdateBlock(tileDataPosition.WorldPos,
                            new TileData(ItemId.ObsidianOre, 0, ItemId.Air, 0, 0, LiquidType.None,
                                MoveDirection.Undefined, BrickStyle.Full, 0), ChunkletLayer.Main, true, false, true);
                    }

                    // The removal is queued as a main-thread task rather than done inline under
                    // the lock.
                    if (waterDepth == 0 && lavaDepth > 0 && !tileSettings.IsIgnoreLava) // lava replaces everything except some blocks
                    {
                        ThreadProcessor.Instance.AddTask(() =>
                            {
                                _mainInstance.BuildManager.Destroy(null, true, tileDataPosition.WorldPos, true, true,
                                    ChunkletLayer.Main);
                            },
                            Priority.MainThread);
                        currentTile = tileDataPosition.Chunk.GetTile(tileDataPosition.InChunkPos);
                    }

                    if (waterDepth > 0 && (currentTile.TileId == ItemId.Torch || currentTile.TileId == ItemId.Campfire)) // water replaces torch and campfire
                    {
                        ThreadProcessor.Instance.AddTask(() =>
                            {
                                _mainInstance.BuildManager.Destroy(null, true, tileDataPosition.WorldPos, true, true,
                                    ChunkletLayer.Main);
                            },
                            Priority.MainThread);
                        currentTile = tileDataPosition.Chunk.GetTile(tileDataPosition.InChunkPos);
                    }

                    // Lava forces water to zero, so the maximum picks the single nonzero depth. A
                    // cell with neither liquid gives LiquidType.None at depth 0.
                    var liquidType = waterDepth != 0 ? LiquidType.Water : lavaDepth != 0 ? LiquidType.Lava : LiquidType.None;
                    var liquidDepth = (byte)Mathf.Max(waterDepth, lavaDepth);
                    var updatedTileData = new TileData(ItemId.Air, 0, ItemId.Air, 0, liquidDepth, liquidType, MoveDirection.Undefined, BrickStyle.Full, 0);

                    // The chunk is written before the 16-level test, so a small depth change is
                    // stored even when the private UpdateBlock records nothing and returns false.
                    tileDataPosition.Chunk.SetTile(tileDataPosition.InChunkPos, updatedTileData, ChunkletLayer.Liquid, true);

                    return UpdateBlock(tileDataPosition.Chunk, tileDataPosition.WorldPos, currentTile, updatedTileData);
                }
            }

            return false;
        }

        /// <summary>
        /// Each batch is delivered once. This can return true for a batch with nothing added,
        /// because the public UpdateBlock creates the batch before it checks the tile.
        /// </summary>
        public bool TryGetChanges(out EvolvedBlocks updates)
        {
            lock (Lock)
            {
                if (_updates != null)
                {
                    updates = _updates;
                    _updates = null;

                    return true;
                }
            }

            updates = null;

            return false;
        }

        #endregion

        
        #region Private members

        private int GetWaterDepth(TileData tile) => tile.ContainsWater() ? tile.Depth : 0;

        private int GetLavaDepth(TileData tile) => tile.ContainsLava() ? tile.Depth : 0;

        /// <summary>
        /// Records a change only when the depth, rounded to levels 0..16, moves, or when a liquid
        /// appears or vanishes. For example, old water at FullDepth and new water at 98% of it both
        /// round to 16, so nothing is recorded. Going from 0 to any positive depth is always
        /// recorded.
        /// </summary>
        private bool UpdateBlock(IChunk chunk, Vector2i worldPos, TileData oldBlock, TileData newBlock)
        {
            var oldLavaDepth = GetLavaDepth(oldBlock);
            var oldWaterDepth = GetWaterDepth(oldBlock);

            var newLavaDepth = GetLavaDepth(newBlock);
            var newWaterDepth = GetWaterDepth(newBlock);

            var oldLava = Mathf.Clamp(Mathf.RoundToInt(oldLavaDepth * 16f / TileData.FullDepth), 0, 16);
            var oldWater = Mathf.Clamp(Mathf.RoundToInt(oldWaterDepth * 16f / TileData.FullDepth), 0, 16);

            var newLava = Mathf.Clamp(Mathf.RoundToInt(newLavaDepth * 16f / TileData.FullDepth), 0, 16);
            var newWater = Mathf.Clamp(Mathf.RoundToInt(newWaterDepth * 16f / TileData.FullDepth), 0, 16);

            var depthChanged = oldLava != newLava || oldWater != newWater;
            var lavaTypeChanged = oldLavaDepth > 0 && newLavaDepth == 0 || oldLavaDepth == 0 && newLavaDepth > 0;
            var waterTypeChanged = oldWaterDepth > 0 && newWaterDepth == 0 || oldWaterDepth == 0 && newWaterDepth > 0;

            if (depthChanged || lavaTypeChanged || waterTypeChanged)
            {
                lock (Lock)
                {
                    if (_updates == null) _updates = new EvolvedBlocks();

                    _updates.AddUpdatedBlock(chunk, worldPos, oldBlock, newBlock, ChunkletLayer.Liquid);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Records two entries at one position: the liquid layer cleared to NoLiquid, and a
        /// main-layer change from tempBlock to newBlock.
        /// </summary>
        private bool UpdateBlock(IChunk chunk, Vector2i worldPos, TileData oldBlock, TileData tempBlock, TileData newBlock)
        {
            lock (Lock)
            {
                if (_updates == null) _updates = new EvolvedBlocks();

                _updates.AddUpdatedBlock(chunk, worldPos, oldBlock, NoLiquid, ChunkletLayer.Liquid);
                _updates.AddUpdatedBlock(chunk, worldPos, tempBlock, newBlock, ChunkletLayer.Main);
            }

            return true;
        }

        #endregion

    }
}
