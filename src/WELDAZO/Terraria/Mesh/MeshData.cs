using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Liquid;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.Mesh
{
    /// <summary>
    /// The faces of one chunklet, built off the main thread.
    /// </summary>
    public class MeshData
    {
        public void BuildFace(int x, int y, TileData tile, LightDatas lights, Submesh submesh, ChunkletLayer layer, IChunk chunk, int newY)
        {
        }

        public void BuildFaceLiquid(int x, int y, TileData tile, LightDatas lights, Submesh submesh, float height, LiquidNeighbors neighbors)
        {
        }

        public void AddSpecialBlock(Vector2i worldPos, SpecialBlockType type)
        {
        }
    }
}
