/*
 * Owns the row of chunks and is where tiles are read and changed by world position.
 * GetTileDataPosition splits a world position into a chunk and an in-chunk position, leaving the
 * chunk null out of range; reads there give Void tiles or undefined light. UpdateBlock writes one
 * layer and wraps the old and new cell in an EvolvedBlocks batch. That batch goes to Raise, the
 * same path used for batches already written elsewhere. Raise marks chunklets for remeshing and
 * fires the tile and liquid events the caller asked for.
 */
using System;
using System.Collections.Generic;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.WorldDatas
{
    /// <summary>
    /// The tile world: chunks side by side from x = 0, each 32 wide and 1184 high.
    /// </summary>
    public class World : IWorld
    {
        public World(int chunkCount, WorldData worldData)
        {
            WorldData = worldData;
            Chunks = new IChunk[chunkCount];
            for (int i = 0; i < chunkCount; i++)
            {
                Chunks[i] = new Chunk(i);
            }
        }

        public WorldData WorldData { get; }
        public IChunk[] Chunks { get; }

        public event TileChangedHandler TileChanged;
        public event TileChangedHandler LiquidTileChanged;
        public event Action OnExitWorld;

        public TileDataPosition GetTileDataPosition(Vector2i worldPos)
        {
            var position = new TileDataPosition { WorldPos = worldPos };
            // Valid positions satisfy 0 ≤ x < chunkCount * 32 and 0 ≤ y < 1184, so with 10 chunks
            // x = 320 is outside. The check must come before dividing, because in C# -1 / 32 is 0
            // and would otherwise pick chunk 0.
            if (worldPos.x >= 0 && worldPos.x < Chunks.Length * Chunk.Width && worldPos.y >= 0 && worldPos.y < Chunk.Height)
            {
                position.Chunk = Chunks[worldPos.x / Chunk.Width];
                // x = 70 gives chunk 70 / 32 = 2 and in-chunk x 70 % 32 = 6. y is kept unchanged
                // because each chunk spans the full height.
                position.InChunkPos = new Vector2i(worldPos.x % Chunk.Width, worldPos.y);
            }
            return position;
        }

        /// <summary>
        /// Outside the world every position reads as a Void tile.
        /// </summary>
        public TileData GetTileData(Vector2i worldPos)
        {
            var position = GetTileDataPosition(worldPos);
            return position.Chunk == null ? TileSet.Void : position.Chunk.GetTile(position.InChunkPos);
        }

        public LightData GetLightData(Vector2i worldPos)
        {
            var position = GetTileDataPosition(worldPos);
            return position.Chunk == null ? LightData.Undefined : position.Chunk.GetLight(position.InChunkPos.x, position.InChunkPos.y);
        }

        /// <summary>
        /// Sets one layer of one tile. Returns false outside the world.
        /// </summary>
        public bool UpdateBlock(Vector2i worldPos, TileData tile, ChunkletLayer layer, bool raiseTileChanged, bool raiseLiquidChanged, bool updateMesh)
        {
            var position = GetTileDataPosition(worldPos);
            if (position.Chunk == null)
            {
                return false;
            }

            // Reading the cell before and after SetTile puts the whole cell in the batch. Fields
            // of the other layers come from the world, not from tile.
            TileData oldTile = position.Chunk.GetTile(position.InChunkPos);
            // updateMesh is passed as markChanged, and Raise marks the same chunklet again when it
            // is set.
            position.Chunk.SetTile(position.InChunkPos, tile, layer, updateMesh);
            TileData newTile = position.Chunk.GetTile(position.InChunkPos);

            var changes = new EvolvedBlocks();
            changes.AddUpdatedBlock(position.Chunk, worldPos, oldTile, newTile, layer);
            Raise(changes, raiseTileChanged, raiseLiquidChanged, updateMesh);
            return true;
        }

        /// <summary>
        /// Announces changes that were already written to the chunks, such as the liquid code's.
        /// </summary>
        public bool UpdateBlock(EvolvedBlocks blocks, bool raiseTileChanged, bool raiseLiquidChanged, bool updateMesh)
        {
            Raise(blocks, raiseTileChanged, raiseLiquidChanged, updateMesh);
            // Returns true when the batch touched at least one chunk; an empty batch raises
            // nothing.
            return blocks.Chunks.Count > 0;
        }

        public void ExitWorld()
        {
            OnExitWorld?.Invoke();
        }

        private void Raise(EvolvedBlocks blocks, bool raiseTileChanged, bool raiseLiquidChanged, bool updateMesh)
        {
            foreach (var pair in blocks.Chunks)
            {
                EvolvedBlocks.ChunkChanges changes = pair.Value;
                if (updateMesh)
                {
                    foreach (Vector2i worldPos in changes.WorldPositions)
                    {
                        // The flag is per chunklet, so many positions within the same 32 rows all
                        // set the same flag.
                        pair.Key.Chunklets[worldPos.y / Chunk.ChunkletSize].IsChanged = true;
                    }
                }
                if (raiseTileChanged)
                {
                    // Both events receive the same per-chunk lists. With both flags set,
                    // TileChanged fires before LiquidTileChanged for each chunk.
                    TileChanged?.Invoke(pair.Key, changes.WorldPositions, changes.OldBlocks, changes.NewBlocks, changes.Layers);
                }
                if (raiseLiquidChanged)
                {
                    LiquidTileChanged?.Invoke(pair.Key, changes.WorldPositions, changes.OldBlocks, changes.NewBlocks, changes.Layers);
                }
            }
        }
    }
}
