using System.Collections.Generic;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Liquid;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.Mesh
{
    /// <summary>
    /// The faces of one chunklet, built off the main thread. Cell (x, y) of the chunklet spans
    /// (x, y) to (x + 1, y + 1).
    /// </summary>
    public class MeshData
    {
        /// <summary>
        /// The placeholder atlas: 16 cells a row; each id has two rows, for decor 0..31.
        /// </summary>
        public const int AtlasColumns = 16;
        public const int AtlasRows = 512;

        public readonly List<Vector3> Vertices = new List<Vector3>();
        public readonly List<Vector2> Uv = new List<Vector2>();
        public readonly List<Color> Colors = new List<Color>();
        public readonly List<int>[] Triangles =
            { new List<int>(), new List<int>(), new List<int>(), new List<int>(), new List<int>() };
        public readonly Dictionary<Vector2i, SpecialBlockType> SpecialBlocks = new Dictionary<Vector2i, SpecialBlockType>();

        /// <summary>
        /// The lower left corner of the atlas cell of an id and decor.
        /// </summary>
        public static Vector2 AtlasUv(ItemId id, byte decor)
        {
            int cell = (short)id * 32 + decor % 32;
            return new Vector2(cell % AtlasColumns / (float)AtlasColumns, cell / AtlasColumns / (float)AtlasRows);
        }

        public void BuildFace(int x, int y, TileData tile, LightDatas lights, Submesh submesh, ChunkletLayer layer, IChunk chunk, int newY)
        {
            Vector2 uv = layer == ChunkletLayer.Wall ? AtlasUv(tile.WallId, tile.WallDecorId) : AtlasUv(tile.TileId, tile.TileDecorId);
            AddQuad(x, y, 1, 1, uv, lights, submesh);
        }

        /// <summary>
        /// A resting liquid's top corners meet its neighbours' heights halfway; a liquid that goes
        /// on below (IsDown) keeps its top level.
        /// </summary>
        public void BuildFaceLiquid(int x, int y, TileData tile, LightDatas lights, Submesh submesh, float height, LiquidNeighbors neighbors)
        {
            float left = neighbors.IsDown ? height : (height + neighbors.LeftUp) / 2;
            float right = neighbors.IsDown ? height : (height + neighbors.RightUp) / 2;
            ItemId id = tile.LiquidType == LiquidType.Lava ? ItemId.LavaMask : ItemId.WaterMask;
            AddQuad(x, y, left, right, AtlasUv(id, tile.LiquidDecorId), lights, submesh);
        }

        public void AddSpecialBlock(Vector2i worldPos, SpecialBlockType type)
        {
            SpecialBlocks[worldPos] = type;
        }

        /// <summary>
        /// Empties it for reuse from the pool.
        /// </summary>
        public void Clear()
        {
            Vertices.Clear();
            Uv.Clear();
            Colors.Clear();
            foreach (List<int> triangles in Triangles)
            {
                triangles.Clear();
            }
            SpecialBlocks.Clear();
        }

        /// <summary>
        /// Vertices run bottom left, top left, top right, bottom right; each corner's colour is the
        /// mean light of the four cells around it.
        /// </summary>
        private void AddQuad(int x, int y, float leftHeight, float rightHeight, Vector2 uv, LightDatas lights, Submesh submesh)
        {
            int first = Vertices.Count;
            Vertices.Add(new Vector3(x, y, 0));
            Vertices.Add(new Vector3(x, y + leftHeight, 0));
            Vertices.Add(new Vector3(x + 1, y + rightHeight, 0));
            Vertices.Add(new Vector3(x + 1, y, 0));
            float width = 1f / AtlasColumns, cellHeight = 1f / AtlasRows;
            Uv.Add(uv);
            Uv.Add(new Vector2(uv.x, uv.y + cellHeight));
            Uv.Add(new Vector2(uv.x + width, uv.y + cellHeight));
            Uv.Add(new Vector2(uv.x + width, uv.y));
            LightData c = lights.Current;
            Colors.Add(Corner(c, lights.Left, lights.Bottom, lights.BottomLeft));
            Colors.Add(Corner(c, lights.Left, lights.Top, lights.TopLeft));
            Colors.Add(Corner(c, lights.Right, lights.Top, lights.TopRight));
            Colors.Add(Corner(c, lights.Right, lights.Bottom, lights.BottomRight));
            Triangles[(int)submesh].AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
        }

        /// <summary>
        /// An Undefined neighbour counts as the current light.
        /// </summary>
        private static Color Corner(LightData current, LightData a, LightData b, LightData c)
        {
            float sum = current.Value + Value(a, current) + Value(b, current) + Value(c, current);
            float light = sum / (4f * LightData.Max);
            return new Color(light, light, light);
        }

        private static byte Value(LightData light, LightData current) => light.IsDefined ? light.Value : current.Value;
    }
}
