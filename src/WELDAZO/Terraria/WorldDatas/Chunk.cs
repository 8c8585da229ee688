/*
 * Stores one 32-wide, full-height column of tiles and lights in flat row-major arrays addressed by
 * in-chunk coordinates. The column is split into chunklets of 32 rows, each carrying the mesh, the
 * changed flag and the special blocks used for drawing. World maps a world x to a chunk and calls
 * SetTile, which writes only the fields of the chosen layer and can mark the chunklet holding that
 * row as changed. Chunklets read their owner's tile array directly to decide whether they are
 * empty.
 */
using System.Collections.Generic;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.WorldDatas
{
    /// <summary>
    /// A column of the world, 32 tiles wide and 1184 high, drawn as 37 chunklets of 32 rows.
    /// </summary>
    public class Chunk : IChunk
    {
        public const int Width = 32;
        /// <summary>
        /// 1184 = 37 × 32, so Height / ChunkletSize covers every row; a height that is not a
        /// multiple of 32 would leave rows with no chunklet.
        /// </summary>
        public const int Height = 1184;
        public const int ChunkletSize = 32;

        /// <summary>
        /// Row-major: cell (x 5, y 2) sits at 2 * 32 + 5 = 69. Callers must keep x in 0..31, since
        /// x = 32 reads row y + 1 instead of failing.
        /// </summary>
        private readonly TileData[] _tiles = new TileData[Width * Height];
        private readonly LightData[] _lights = new LightData[Width * Height];

        public Chunk(int index)
        {
            // Chunk i starts at world x = i * 32, and every chunk starts at y = 0.
            WorldPos = new Vector2i(index * Width, 0);
            Chunklets = new IChunklet[Height / ChunkletSize];
            for (int i = 0; i < Chunklets.Length; i++)
            {
                Chunklets[i] = new Chunklet(this, i);
            }
            // Every light starts as Daylight, while tiles start as the default TileData with all
            // fields zero.
            for (int i = 0; i < _lights.Length; i++)
            {
                _lights[i] = LightData.Daylight;
            }
        }

        public Vector2i WorldPos { get; }
        public IChunklet[] Chunklets { get; }

        public TileData GetTile(Vector2i inChunkPos) => GetTile(inChunkPos.x, inChunkPos.y);

        public TileData GetTile(int x, int y) => _tiles[y * Width + x];

        public LightData GetLight(int x, int y) => _lights[y * Width + x];

        /// <summary>
        /// Writes only the fields of the given layer: the tile, its decor and brick on Main; the
        /// wall and its decor on Wall; the depth and liquid type on Liquid.
        /// </summary>
        public void SetTile(Vector2i inChunkPos, TileData tile, ChunkletLayer layer, bool markChanged)
        {
            int index = inChunkPos.y * Width + inChunkPos.x;
            // A layer not listed here writes nothing, but can still mark the chunklet as changed.
            switch (layer)
            {
                case ChunkletLayer.Main:
                    _tiles[index].TileId = tile.TileId;
                    _tiles[index].TileDecorId = tile.TileDecorId;
                    _tiles[index].BrickStyle = tile.BrickStyle;
                    break;
                case ChunkletLayer.Wall:
                    _tiles[index].WallId = tile.WallId;
                    _tiles[index].WallDecorId = tile.WallDecorId;
                    break;
                case ChunkletLayer.Liquid:
                    _tiles[index].Depth = tile.Depth;
                    _tiles[index].LiquidType = tile.LiquidType;
                    break;
            }
            if (markChanged)
            {
                // Row 100 belongs to chunklet 100 / 32 = 3.
                Chunklets[inChunkPos.y / ChunkletSize].IsChanged = true;
            }
        }

        private class Chunklet : IChunklet
        {
            private readonly Chunk _chunk;

            public Chunklet(Chunk chunk, int index)
            {
                _chunk = chunk;
                Index = index;
                // Shares the chunk's x and starts at y = index * 32, so chunklet 3 begins at row
                // 96.
                WorldPos = new Vector2i(chunk.WorldPos.x, index * ChunkletSize);
            }

            public int Index { get; }
            public Vector2i WorldPos { get; }
            public bool IsRendered { get; set; }
            public bool IsChanged { get; set; }
            public UnityEngine.Mesh Mesh { get; } = new UnityEngine.Mesh();
            public Dictionary<Vector2i, SpecialBlockType> SpecialBlocks { get; } = new Dictionary<Vector2i, SpecialBlockType>();

            public bool IsEmpty
            {
                get
                {
                    // The chunklet's rows are one contiguous slice of the array: chunklet 3 covers
                    // indexes 3 * 32 * 32 = 3072 through 4095.
                    for (int i = Index * ChunkletSize * Width; i < (Index + 1) * ChunkletSize * Width; i++)
                    {
                        TileData tile = _chunk._tiles[i];
                        // Any tile, wall or liquid makes the chunklet non-empty; decor ids and
                        // light are not checked.
                        if (tile.TileId != ItemId.Air || tile.WallId != ItemId.Air || tile.ContainsLiquid)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }
    }
}
