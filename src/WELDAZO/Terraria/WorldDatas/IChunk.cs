using System.Collections.Generic;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.WorldDatas
{
    public interface IChunk
    {
        Vector2i WorldPos { get; }
        IChunklet[] Chunklets { get; }
        TileData GetTile(Vector2i inChunkPos);
        TileData GetTile(int x, int y);
        void SetTile(Vector2i inChunkPos, TileData tile, ChunkletLayer layer, bool markChanged);
        LightData GetLight(int x, int y);
    }

    public interface IChunklet
    {
        int Index { get; }
        Vector2i WorldPos { get; }
        /// <summary>
        /// True when no tile, wall or liquid stands in the chunklet.
        /// </summary>
        bool IsEmpty { get; }
        bool IsRendered { get; set; }
        /// <summary>
        /// Set when a tile of the chunklet changed since its mesh was last built.
        /// </summary>
        bool IsChanged { get; set; }
        /// <summary>
        /// The chunklet's mesh, filled by its render task.
        /// </summary>
        UnityEngine.Mesh Mesh { get; }
        /// <summary>
        /// The glowing and burning blocks found when the chunklet was first rendered.
        /// </summary>
        Dictionary<Vector2i, SpecialBlockType> SpecialBlocks { get; }
    }
}
