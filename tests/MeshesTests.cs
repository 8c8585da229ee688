/*
 * Places tiles in one chunklet of a fresh test world, advances the engine so the chunklet's mesh
 * is built, and reads each submesh back as quads to compare with atlas entries. Put writes through
 * world.UpdateBlock at a fixed offset, and Water writes the liquid layer without raising a tile
 * change. Quads walks the triangle indices six at a time and recovers each quad's cell, its
 * lower-left uv and the heights of its top corners. Faces and Face reduce both the measured and
 * the expected quads to a cell and an uv so they can be compared directly.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cells are given inside chunklet 6 of chunk 1: world (32 + x, 192 + y).
    /// </summary>
    public class MeshesTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every fact, so each test starts its own
        /// game and world.
        /// </summary>
        private IWorld _world = TestGame.Start().World;

        private IChunklet Chunklet => _world.Chunks[1].Chunklets[6];

        private void Put(int x, int y, TileData tile, ChunkletLayer layer = ChunkletLayer.Main, bool raiseTileChanged = true)
        {
            // Cells are chunklet-local, so the world position is offset here. Only the layer and
            // raiseTileChanged vary between calls.
            _world.UpdateBlock(new Vector2i(32 + x, 192 + y), tile, layer, raiseTileChanged, false, true);
        }

        private void Put(int x, int y, ItemId id) => Put(x, y, new TileData(id));

        /// <summary>
        /// Still water: the liquid code is not told, so the mesh sees it as placed.
        /// </summary>
        private void Water(int x, int y, byte depth) =>
            Put(x, y, new TileData(ItemId.Air, 0, ItemId.Air, 0, depth, LiquidType.Water), ChunkletLayer.Liquid, false);

        /// <summary>
        /// Each quad of a submesh: its cell, the uv of its lower left corner and its top corners' heights.
        /// </summary>
        private List<(Vector2i Cell, Vector2 Uv, float Left, float Right)> Quads(Submesh submesh)
        {
            // Every call advances three frames before the mesh is read, so two calls in one test
            // advance six frames.
            Engine.Frames(3);
            Vector3[] vertices = Chunklet.Mesh.vertices;
            Vector2[] uv = Chunklet.Mesh.uv;
            int[] triangles = Chunklet.Mesh.GetTriangles((int)submesh);
            var quads = new List<(Vector2i, Vector2, float, float)>();
            // A quad is two triangles, or six indices. The first index is taken as the lower-left
            // corner, the next two as the top-left and top-right corners, and their heights are
            // measured from that corner. The cell is the corner's truncated position, which
            // matches the local coordinates given to Put.
            for (int i = 0; i < triangles.Length; i += 6)
            {
                Vector3 corner = vertices[triangles[i]];
                quads.Add((new Vector2i((int)corner.x, (int)corner.y), uv[triangles[i]],
                    vertices[triangles[i + 1]].y - corner.y, vertices[triangles[i + 2]].y - corner.y));
            }
            return quads;
        }

        /// <summary>
        /// Drops the corner heights for submeshes whose quads are all compared by position and uv
        /// alone.
        /// </summary>
        private List<(Vector2i, Vector2)> Faces(Submesh submesh) => Quads(submesh).Select(q => (q.Cell, q.Uv)).ToList();

        private static (Vector2i, Vector2) Face(int x, int y, ItemId id, byte decor) => (new Vector2i(x, y), MeshData.AtlasUv(id, decor));

        [Fact]
        public void PlacedStoneAndTorchAreRenderedWithTheTorchKept()
        {
            // The torch is expected in the NonColliders submesh, not MainTiles, and it is recorded
            // as a special block under its world position: (32 + 4, 192 + 4) = (36, 196).
            Put(3, 4, ItemId.Stone);
            Put(4, 4, ItemId.Torch);

            Assert.Equal(new[] { Face(3, 4, ItemId.Stone, 7) }, Faces(Submesh.MainTiles));
            Assert.Equal(new[] { Face(4, 4, ItemId.Torch, 0) }, Faces(Submesh.NonColliders));
            Assert.True(Chunklet.IsRendered);
            var torch = Assert.Single(Chunklet.SpecialBlocks);
            Assert.Equal(new Vector2i(36, 196), torch.Key);
            Assert.Equal(SpecialBlockType.Torch, torch.Value);
        }

        [Fact]
        public void SeamGoesToTheTransparentSideElseByParityAndNotWithinAGroup()
        {
            // Glass beside stone puts the seam in the glass cell with stone's uv. The two
            // dirt–stone pairs differ only in row: at row 6 the seam sits in the dirt cell with
            // stone's uv, at row 9 in the stone cell with dirt's uv. Dirt beside grass gives no
            // seam at all.
            Put(3, 2, ItemId.Glass);
            Put(4, 2, ItemId.Stone);
            Put(10, 6, ItemId.Dirt);
            Put(11, 6, ItemId.Stone);
            Put(10, 9, ItemId.Dirt);
            Put(11, 9, ItemId.Stone);
            Put(10, 12, ItemId.Dirt);
            Put(11, 12, ItemId.Grass);

            Assert.Equal(new[] { Face(3, 2, ItemId.Stone, 24), Face(10, 6, ItemId.Stone, 24), Face(11, 9, ItemId.Dirt, 22) },
                Faces(Submesh.Mask));
        }

        [Fact]
        public void RopesJoinAndHangFromSolidTilesAndPlatformsEndAtColliders()
        {
            // Both ropes hang from the stone: the one touching it gets decor 5 and the one above
            // gets 4. The platforms at 11–13 form a run with end and middle decors 0, 1 and 2, and
            // the lone platform at 17, between stones at 16 and 18, gets 3.
            Put(5, 20, ItemId.Stone);
            Put(5, 19, ItemId.Rope);
            Put(5, 18, ItemId.Rope);
            foreach (int x in new[] { 10, 14, 16, 18 })
            {
                Put(x, 20, ItemId.Stone);
            }
            foreach (int x in new[] { 11, 12, 13, 17 })
            {
                Put(x, 20, ItemId.WoodPlatform);
            }

            List<(Vector2i, Vector2)> faces = Faces(Submesh.NonColliders);
            Assert.Contains(Face(5, 19, ItemId.Rope, 5), faces);
            Assert.Contains(Face(5, 18, ItemId.Rope, 4), faces);
            Assert.Contains(Face(11, 20, ItemId.WoodPlatform, 0), faces);
            Assert.Contains(Face(12, 20, ItemId.WoodPlatform, 1), faces);
            Assert.Contains(Face(13, 20, ItemId.WoodPlatform, 2), faces);
            Assert.Contains(Face(17, 20, ItemId.WoodPlatform, 3), faces);
        }

        [Fact]
        public void WallMaskMergesTheSidesOfEachWall()
        {
            // Cell (5,25) holds no wall but borders stone wall on two sides and wood wall on one.
            // It gets one face per wall type, stone first, so sides of the same wall are merged
            // into a single face.
            Put(4, 25, new TileData(ItemId.Air, 0, ItemId.StoneWall), ChunkletLayer.Wall);
            Put(5, 24, new TileData(ItemId.Air, 0, ItemId.StoneWall), ChunkletLayer.Wall);
            Put(6, 25, new TileData(ItemId.Air, 0, ItemId.WoodWall), ChunkletLayer.Wall);

            Assert.Equal(new[] { Face(5, 25, ItemId.StoneWall, 3), Face(5, 25, ItemId.WoodWall, 8) },
                Faces(Submesh.Wall).Where(f => f.Item1 == new Vector2i(5, 25)));
        }

        [Fact]
        public void LiquidSurfaceIsMarkedAndLiquidUnderTheSameLiquidIsFull()
        {
            // A depth of 128 is a full cell. Cell (5,11) has water above it and is drawn full with
            // the plain water uv, while (5,12) is the top cell and gets the surface uv at 32/128 =
            // 0.25.
            Water(5, 10, 128);
            Water(5, 11, 64);
            Water(5, 12, 32);
            // Water under stone uses the plain uv, not the surface uv; only the uv is checked for
            // this cell.
            Water(20, 10, 128);
            Put(20, 11, new TileData(ItemId.Stone), ChunkletLayer.Main, false);
            // Neighbours shape the top edge: the left corner of (30,1) is 64/128 = 0.5, and the
            // right corner is the mean with the deeper cell beside it, (64 + 128) / 2 / 128 =
            // 0.75.
            Water(30, 1, 64);
            Water(31, 1, 128);

            var quads = Quads(Submesh.Water).ToDictionary(q => q.Cell);
            Vector2 water = MeshData.AtlasUv(ItemId.WaterMask, 0), surface = MeshData.AtlasUv(ItemId.WaterMask, 2);
            Assert.Equal((new Vector2i(5, 11), water, 1f, 1f), quads[new Vector2i(5, 11)]);
            Assert.Equal((new Vector2i(5, 12), surface, 0.25f, 0.25f), quads[new Vector2i(5, 12)]);
            Assert.Equal(water, quads[new Vector2i(20, 10)].Uv);
            Assert.Equal((new Vector2i(30, 1), surface, 0.5f, 0.75f), quads[new Vector2i(30, 1)]);
        }

        [Fact]
        public void SpecialBlocksAreKeptOnlyFromTheFirstRender()
        {
            // The chunklet is rendered once while still empty, before any tile is placed.
            Engine.Frames(3);
            Put(3, 4, ItemId.Torch);
            Put(4, 4, ItemId.CopperOre);

            // Only the ore lands in MainTiles. The torch placed after the first render is not
            // added to SpecialBlocks, and the rebuilt chunklet no longer reports a change.
            Assert.Single(Quads(Submesh.MainTiles));
            Assert.False(Chunklet.IsChanged);
            Assert.Empty(Chunklet.SpecialBlocks);
        }
    }
}
