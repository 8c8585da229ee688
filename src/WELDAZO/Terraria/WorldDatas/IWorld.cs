using System;
using System.Collections.Generic;
using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.WorldDatas
{
    /// <summary>
    /// Handles tile changes of one chunk: positions, old and new tiles and the layer of each.
    /// </summary>
    public delegate void TileChangedHandler(IChunk chunk, List<Vector2i> worldPositions, List<TileData> oldBlocks,
        List<TileData> newBlocks, List<ChunkletLayer> layers);

    /// <summary>
    /// Where a world position lies: its chunk (null outside the world) and the position inside it.
    /// </summary>
    public struct TileDataPosition
    {
        public IChunk Chunk;
        public Vector2i InChunkPos;
        public Vector2i WorldPos;
    }

    public interface IWorld
    {
        WorldData WorldData { get; }
        IChunk[] Chunks { get; }

        event TileChangedHandler TileChanged;
        event TileChangedHandler LiquidTileChanged;
        event Action OnExitWorld;

        TileData GetTileData(Vector2i worldPos);
        TileDataPosition GetTileDataPosition(Vector2i worldPos);
        LightData GetLightData(Vector2i worldPos);
        bool UpdateBlock(Vector2i worldPos, TileData tile, ChunkletLayer layer, bool raiseTileChanged, bool raiseLiquidChanged, bool updateMesh);
        bool UpdateBlock(EvolvedBlocks blocks, bool raiseTileChanged, bool raiseLiquidChanged, bool updateMesh);
        void ExitWorld();
    }
}
