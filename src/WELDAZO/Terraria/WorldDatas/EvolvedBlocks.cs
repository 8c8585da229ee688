/*
 * Gathers tile changes into per-chunk buckets, so World.Raise can fire one event per chunk. Each
 * bucket holds four parallel lists, and entry i of WorldPositions, OldBlocks, NewBlocks and Layers
 * describes the same change.
 */
using System.Collections.Generic;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.WorldDatas
{
    /// <summary>
    /// A batch of tile changes already written to their chunks, grouped by chunk.
    /// </summary>
    public class EvolvedBlocks
    {
        public class ChunkChanges
        {
            public readonly List<Vector2i> WorldPositions = new List<Vector2i>();
            public readonly List<TileData> OldBlocks = new List<TileData>();
            public readonly List<TileData> NewBlocks = new List<TileData>();
            public readonly List<ChunkletLayer> Layers = new List<ChunkletLayer>();
        }

        public Dictionary<IChunk, ChunkChanges> Chunks { get; } = new Dictionary<IChunk, ChunkChanges>();

        /// <summary>
        /// Appends to all four lists together, which keeps them the same length. A position changed
        /// twice appears twice, in call order.
        /// </summary>
        public void AddUpdatedBlock(IChunk chunk, Vector2i worldPos, TileData oldBlock, TileData newBlock, ChunkletLayer layer)
        {
            ChunkChanges changes;
            if (!Chunks.TryGetValue(chunk, out changes))
            {
                changes = new ChunkChanges();
                Chunks.Add(chunk, changes);
            }
            changes.WorldPositions.Add(worldPos);
            changes.OldBlocks.Add(oldBlock);
            changes.NewBlocks.Add(newBlock);
            changes.Layers.Add(layer);
        }
    }
}
