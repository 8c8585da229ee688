/*
 * Builds render mesh data for one chunklet, a band of Chunk.ChunkletSize rows inside a chunk.
 * CalculateChunkletMesh takes a pooled MeshData and, unless the chunklet is empty, walks every
 * cell column by column. For each cell it gathers lighting and neighbor tiles, picks edge decor
 * bits, and emits several kinds of faces: main-layer faces, transition masks between differing
 * blocks, liquid faces, wall faces or wall masks, and special-block markers. The filled MeshData
 * is then queued as a main-thread RenderTask through OnComplete. The same path is taken for empty
 * chunklets, so every request ends in exactly one queued task.
 */
using EnumHelper = WELDAZO.Terraria.Helpers.EnumHelper;
using Helper = WELDAZO.Terraria.Helpers.Helper;
using WELDAZO.Terraria.Helpers;
using Terraria.Enums;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.ThreadTask;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Terraria.Liquid;
using Terraria.ThreadPool;
using Utilities;
using System.Collections.Generic;

namespace WELDAZO.Terraria.Mesh
{
    using ServiceLocator = WELDAZO.Terraria.ServiceLocator.Main;

    public static class MeshBuilder
    {
        #region Methods

        /// <summary>
        /// Entry point for one chunklet. A MeshData is taken from the pool even when the chunklet
        /// is empty. That MeshData is then handed on in the RenderTask, so the render side always
        /// receives a task, even if it has no geometry.
        /// </summary>
        public static void CalculateChunkletMesh(IChunk currentChunk, int chunkletIndex)
        {
            IChunklet chunklet = currentChunk.Chunklets[chunkletIndex];
            MeshData meshData = ServiceLocator.Instance.PoolManager.GetMeshData();
            if (chunklet.IsEmpty)
            {
                OnComplete(chunklet, meshData);
                return;
            }

            CalculateChunkMeshData(currentChunk, chunkletIndex, chunklet, meshData);
        }

        private static void CalculateChunkMeshData(IChunk chunk, int chunkletIndex, IChunklet chunklet, MeshData meshData)
        {
            TileData currentTile;
            // Checkerboard parity of the cell, recomputed per cell. When two touching blocks would
            // otherwise tie, it decides which of them draws the transition mask.
            int offset = 0;
            // Reused for every cell that needs wall masks and cleared before each use. Capacity 4
            // matches the at most four side neighbors that can add an entry.
            Dictionary<ItemId, byte> masks = new Dictionary<ItemId, byte>(4);
            Vector2i worldChunkPos = chunk.WorldPos;
            for (byte x = 0; x < Chunk.Width; x++)
            {
                for (byte y = 0; y < Chunk.ChunkletSize; y++)
                {
                    currentTile = chunk.GetTile(x, y + chunkletIndex * Chunk.ChunkletSize);
                    LightDatas lightDatas = new LightDatas
                    {
                        Current = chunk.GetLight(x, y + chunkletIndex * Chunk.ChunkletSize)
                    };
                    int worldCoordX = worldChunkPos.x + x;
                    // Chunk-relative row of the cell. y alone is relative to the chunklet. For
                    // example, chunkletIndex 2 with y 3 gives newY = 2 * ChunkletSize + 3.
                    int newY = y + chunkletIndex * Chunk.ChunkletSize;
                    // Example: x=3, y=4 gives 1 and x=3, y=5 gives 0, so neighboring cells
                    // alternate.
                    offset = (x + y) % 2;

                    // Vertical neighbors outside the chunk's height are not looked up anywhere
                    // else and fall back to LightData.Undefined. Horizontal and diagonal neighbors
                    // past the chunk edge are read through the world at the neighbor's world X.
                    lightDatas.Top = BlockInRange(x, newY + 1) ? chunk.GetLight(x, newY + 1) : LightData.Undefined;
                    lightDatas.Bottom = BlockInRange(x, newY - 1) ? chunk.GetLight(x, newY - 1) : LightData.Undefined;
                    lightDatas.Right = BlockInRange(x + 1, newY) ?
                        chunk.GetLight(x + 1, newY) :
                        ServiceLocator.Instance.World.GetLightData(new Vector2i(worldCoordX + 1, newY));
                    lightDatas.Left = BlockInRange(x - 1, newY) ?
                        chunk.GetLight(x - 1, newY) :
                        ServiceLocator.Instance.World.GetLightData(new Vector2i(worldCoordX - 1, newY));

                    lightDatas.TopRight = BlockInRange(x + 1, newY + 1) ?
                        chunk.GetLight(x + 1, newY + 1) :
                        ServiceLocator.Instance.World.GetLightData(new Vector2i(worldCoordX + 1, newY + 1));
                    lightDatas.BottomRight = BlockInRange(x + 1, newY - 1) ?
                        chunk.GetLight(x + 1, newY - 1) :
                        ServiceLocator.Instance.World.GetLightData(new Vector2i(worldCoordX + 1, newY - 1));
                    lightDatas.BottomLeft = BlockInRange(x - 1, newY - 1) ?
                        chunk.GetLight(x - 1, newY - 1) :
                        ServiceLocator.Instance.World.GetLightData(new Vector2i(worldCoordX - 1, newY - 1));
                    lightDatas.TopLeft = BlockInRange(x - 1, newY + 1) ?
                        chunk.GetLight(x - 1, newY + 1) :
                        ServiceLocator.Instance.World.GetLightData(new Vector2i(worldCoordX - 1, newY + 1));

                    //Preload neighbors for sake of speed
                    TileData topTile = BlockInRange(x, newY + 1) ? chunk.GetTile(x, newY + 1) : TileSet.Air;
                    // Same rule as lighting: a missing vertical neighbor counts as air, while side
                    // neighbors past the chunk edge come from the world.
                    TileData bottomTile = BlockInRange(x, newY - 1) ? chunk.GetTile(x, newY - 1) : TileSet.Air;
                    TileData rightTile = BlockInRange(x + 1, newY) ?
                        chunk.GetTile(x + 1, newY) :
                        ServiceLocator.Instance.World.GetTileData(new Vector2i(worldCoordX + 1, newY));
                    TileData leftTile = BlockInRange(x - 1, newY) ?
                    chunk.GetTile(x - 1, newY) :
                    ServiceLocator.Instance.World.GetTileData(new Vector2i(worldCoordX - 1, newY));

                    // The bottom diagonals are only looked up when the row below exists inside the
                    // chunk; otherwise they are air regardless of the side column.
                    TileData leftBottomTile = BlockInRange(x, newY - 1) ?
                        (BlockInRange(x - 1, newY - 1) ? chunk.GetTile(x - 1, newY - 1) : ServiceLocator.Instance.World.GetTileData(new Vector2i(worldCoordX - 1, newY - 1))) : TileSet.Air;
                    TileData rightBottomTile = BlockInRange(x, newY - 1) ?
                        (BlockInRange(x + 1, newY - 1) ? chunk.GetTile(x + 1, newY - 1) : ServiceLocator.Instance.World.GetTileData(new Vector2i(worldCoordX + 1, newY - 1))) : TileSet.Air;

                    TileSettings currentTileSettings = currentTile.TileSettings(ChunkletLayer.Main);
                    TileSettings bottomTileSettings = bottomTile.TileSettings(ChunkletLayer.Main);
                    TileSettings leftTileSettings = leftTile.TileSettings(ChunkletLayer.Main);

                    // Air cells produce no main-layer geometry, though they can still produce
                    // liquid, wall and special-block output below.
                    if (currentTile.TileId != ItemId.Air)
                    {
                        // Decor is recomputed from the neighbors and written back into the tile
                        // before building, so the face built next uses the new edge bits.
                        currentTile.UpdateDecorId(GetDecorForMainTile(currentTile, bottomTile, leftTile, topTile, rightTile, leftBottomTile, rightBottomTile), ChunkletLayer.Main);
                        meshData.BuildFace(x, y, currentTile, lightDatas, currentTile.TileSettings(ChunkletLayer.Main).Submesh, ChunkletLayer.Main, chunk, newY);
                        // A transition mask is drawn only between two different, non-air,
                        // multi-tile blocks of different groups, and neither may be a
                        // non-collider.
                        if (
                            bottomTile.TileId != ItemId.Air &&
                            !EnumHelper.IsSameGroup(currentTile.TileId, bottomTile.TileId) &&
                            currentTileSettings.MultipleTiles &&
                            bottomTileSettings.MultipleTiles &&
                            bottomTile.TileId != currentTile.TileId &&
                            currentTileSettings.Submesh != Submesh.NonColliders &&
                             bottomTileSettings.Submesh != Submesh.NonColliders
                            )
                        {
                            // The mask always belongs to the opaque block and is laid over the
                            // transparent one. Decor 21 draws the bottom block's mask in this
                            // cell; decor 23 draws this block's mask one row down.
                            if (currentTileSettings.IsTransparent && !bottomTileSettings.IsTransparent)
                            {
                                meshData.BuildFace(x, y, new TileData(bottomTile.TileId, 21), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                            }
                            else if (!currentTileSettings.IsTransparent && bottomTileSettings.IsTransparent)
                            {
                                meshData.BuildFace(x, y - 1, new TileData(currentTile.TileId, 23), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY - 1);
                            }
                            else if (offset == 0 || currentTile.ContainsLiquid)
                            {
                                meshData.BuildFace(x, y, new TileData(bottomTile.TileId, 21), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                            }
                            else
                            {
                                meshData.BuildFace(x, y - 1, new TileData(currentTile.TileId, 23), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY - 1);
                            }
                        }

                        // A liquid-filled left neighbor always gets this block's decor 24 mask
                        // drawn into its cell, and this takes priority over the ordinary left
                        // transition test.
                        if (leftTile.ContainsLiquid && !currentTile.ContainsLiquid && currentTileSettings.MultipleTiles)
                        {
                            meshData.BuildFace(x - 1, y, new TileData(currentTile.TileId, 24), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                        }
                        else if (leftTile.TileId != ItemId.Air &&
                            !EnumHelper.IsSameGroup(currentTile.TileId, leftTile.TileId) &&
                            currentTileSettings.MultipleTiles &&
                             leftTileSettings.MultipleTiles &&
                             leftTile.TileId != currentTile.TileId &&
                             currentTileSettings.Submesh != Submesh.NonColliders &&
                             leftTileSettings.Submesh != Submesh.NonColliders)
                        {
                            // Mirrors the bottom rule horizontally: decor 22 puts the left block's
                            // mask in this cell, and decor 24 puts this block's mask in the left
                            // cell.
                            if (currentTileSettings.IsTransparent && !leftTileSettings.IsTransparent)
                            {
                                meshData.BuildFace(x, y, new TileData(leftTile.TileId, 22), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                            }
                            else if (!currentTileSettings.IsTransparent && leftTileSettings.IsTransparent)
                            {
                                meshData.BuildFace(x - 1, y, new TileData(currentTile.TileId, 24), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                            }
                            else if (offset == 0 || currentTileSettings.IsTransparent)
                            {
                                meshData.BuildFace(x, y, new TileData(leftTile.TileId, 22), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                            }
                            else
                            {
                                meshData.BuildFace(x - 1, y, new TileData(currentTile.TileId, 24), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                            }
                        }
                    }

                    if (currentTile.ContainsLiquid)
                    {
                        // 1 when the same liquid fills the cell above, so a falling column renders
                        // full height; otherwise -1, which means use the tile's own Height.
                        float fallingLiquidHeight = GetFallingLiquidHeight(currentTile, topTile, currentTile.LiquidType);
                        float currentLiquidHeight = fallingLiquidHeight < 0 ? currentTile.Height : fallingLiquidHeight;
                        // A side neighbor of the same liquid contributes its own height; any other
                        // neighbor repeats the current height, which gives a level edge on that
                        // side.
                        LiquidNeighbors liquidNeighbors = new LiquidNeighbors
                        {
                            RightUp = IsLiquidSuit(currentTile.LiquidType, rightTile) ? rightTile.Height : currentLiquidHeight,
                            LeftUp = IsLiquidSuit(currentTile.LiquidType, leftTile) ? leftTile.Height : currentLiquidHeight,
                            IsDown = IsLiquidSuit(currentTile.LiquidType, bottomTile)
                        };

                        // Liquid faces are built from a per-liquid template tile rather than from
                        // the cell itself. Decor 2 is set on it only when no liquid lies above and
                        // the cell is either not full or not covered by a collider.
                        TileData emptyLiquidSource = TileSet.GetEmptyLiquidSource(currentTile.LiquidType);
                        if (!topTile.ContainsLiquid)
                        {
                            if (!topTile.TileSettings(ChunkletLayer.Main).IsCollider || currentTile.Height < 1)
                            {
                                emptyLiquidSource.UpdateDecorId(2, ChunkletLayer.Liquid);
                            }
                        }

                        meshData.BuildFaceLiquid(x, y, emptyLiquidSource, lightDatas, Submesh.Water, currentLiquidHeight, liquidNeighbors);
                        // Liquid meeting a non-liquid multi-tile block on the left or below gets
                        // that block's mask (22 or 21) drawn over the liquid cell.
                        if (!leftTile.ContainsLiquid && leftTile.TileSettings(ChunkletLayer.Main).MultipleTiles)
                        {
                            meshData.BuildFace(x, y, new TileData(leftTile.TileId, 22), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                        }

                        if (!bottomTile.ContainsLiquid && bottomTile.TileSettings(ChunkletLayer.Main).MultipleTiles)
                        {
                            meshData.BuildFace(x, y, new TileData(bottomTile.TileId, 21), lightDatas, Submesh.Mask, ChunkletLayer.Main, chunk, newY);
                        }
                    }

                    // Walls are considered only where the main layer may leave them visible: air,
                    // transparent tiles, or multi-tile blocks carrying any decor bits. Because &&
                    // binds tighter than ||, the last test needs both conditions.
                    if (currentTile.TileId == ItemId.Air ||
                        currentTile.TileSettings(ChunkletLayer.Main).IsTransparent ||
                        currentTile.TileSettings(ChunkletLayer.Main).MultipleTiles && currentTile.TileDecorId != 0)
                    {
                        if (currentTile.WallId != ItemId.Air)
                        {
                            meshData.BuildFace(x, y, currentTile, lightDatas, Submesh.Wall, ChunkletLayer.Wall, chunk, newY);
                        }
                        else if (!EnumHelper.IsAir(bottomTile, ChunkletLayer.Wall) ||
                                !EnumHelper.IsAir(leftTile, ChunkletLayer.Wall) ||
                                !EnumHelper.IsAir(topTile, ChunkletLayer.Wall) ||
                                !EnumHelper.IsAir(rightTile, ChunkletLayer.Wall))
                        {
                            masks.Clear();
                            // Groups neighbor walls by wall id. One face is built per distinct
                            // wall, with the side bits of that wall combined.
                            ApplyWallMask(bottomTile, leftTile, topTile, rightTile, ref masks);
                            if (masks != null && masks.Count > 0)
                            {
                                foreach (var mask in masks)
                                {
                                    // Each mask face is an air tile whose wall id and wall decor
                                    // come from the dictionary entry.
                                    meshData.BuildFace(x, y, new TileData(ItemId.Air, 0, mask.Key, mask.Value, 0, LiquidType.None, MoveDirection.Undefined, BrickStyle.Full), lightDatas, Submesh.Wall, ChunkletLayer.Wall, chunk, newY);
                                }
                            }
                        }
                    }
                    // Special blocks are recorded only on the first build of the chunklet. The
                    // checks run in order and the first match wins, so a tile gets at most one
                    // marker.
                    if (!chunklet.IsRendered)
                    {
                        if (EnumHelper.IsOre(currentTile.TileId))
                        {
                            // The position is the chunklet's world origin plus the chunklet-local
                            // x and y.
                            meshData.AddSpecialBlock(chunklet.WorldPos + new Vector2i(x, y), SpecialBlockType.Ore);
                        }
                        else if (currentTile.TileId.IsTorch())
                        {
                            meshData.AddSpecialBlock(chunklet.WorldPos + new Vector2i(x, y), SpecialBlockType.Torch);
                        }
                        else if (EnumHelper.IsShiningFlower(currentTile.TileId))
                        {
                            meshData.AddSpecialBlock(chunklet.WorldPos + new Vector2i(x, y), SpecialBlockType.Flowers);
                        }
                        else if (EnumHelper.IsCampfire(currentTile.TileId) && currentTile.TileDecorId == 1)
                        {
                            meshData.AddSpecialBlock(chunklet.WorldPos + new Vector2i(x, y), SpecialBlockType.Campfire);
                        }
                    }
                }
            }
            OnComplete(chunklet, meshData);
        }

        /// <summary>
        /// Ropes and platforms have their own decor rules. Other tiles keep their stored decor, and
        /// only multi-tile blocks that are not big tile entities gain edge bits. Bits are only set
        /// here, never cleared, so a bit set earlier stays set.
        /// </summary>
        private static byte GetDecorForMainTile(TileData tile, TileData bottom, TileData left, TileData top, TileData right, TileData bottomLeft, TileData bottomRight)
        {
            if (EnumHelper.IsRope(tile.TileId))
            {
                return GetDecorForRope(tile, bottom, left, top, right, bottomLeft, bottomRight);
            }

            if (EnumHelper.IsPlatform(tile.TileId))
            {
                return GetDecorForPlatform(tile, left, right);
            }

            byte decor = tile.TileDecorId;

            if (tile.TileSettings(ChunkletLayer.Main).MultipleTiles && !tile.TileSettings(ChunkletLayer.Main).IsBigTileEntity)
            {
                // The bottom edge opens on air or on a different non-collider. Doors and
                // stalactites below are exceptions and leave the edge closed.
                if (bottom.TileId == ItemId.Air ||
                    (bottom.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders && tile.TileId != bottom.TileId && !EnumHelper.IsDoor(bottom.TileId) && !EnumHelper.IsStalactite(bottom.TileId)))
                {
                    Helper.SetBit(ref decor, (byte)BlockStyle.Bottom, true);
                }

                // The side and top tests are each an IsAir check OR a chain of AND conditions.
                // Non-colliders holding liquid never open an edge. On the sides, torches,
                // platforms and same-type neighbors keep the edge closed.
                if (EnumHelper.IsAir(left, ChunkletLayer.Main) || left.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders && !left.ContainsLiquid && tile.TileId != left.TileId && !EnumHelper.IsTorch(left.TileId) && !EnumHelper.IsPlatform(left.TileId))
                {
                    Helper.SetBit(ref decor, (byte)BlockStyle.Left, true);
                }
                // The top edge is not also limited to different tile types; a door above keeps the
                // edge closed.
                if (EnumHelper.IsAir(top, ChunkletLayer.Main) || top.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders && !top.ContainsLiquid && !EnumHelper.IsDoor(top.TileId))
                {
                    Helper.SetBit(ref decor, (byte)BlockStyle.Top, true);
                }

                if (EnumHelper.IsAir(right, ChunkletLayer.Main) || right.TileSettings(ChunkletLayer.Main).Submesh == Submesh.NonColliders && !right.ContainsLiquid && tile.TileId != right.TileId && !EnumHelper.IsTorch(right.TileId) && !EnumHelper.IsPlatform(right.TileId))
                {
                    Helper.SetBit(ref decor, (byte)BlockStyle.Right, true);
                }
            }
            return decor;
        }

        /// <summary>
        /// A rope connects toward same-type neighbors on every side. The top also connects to any
        /// non-air opaque tile, which lets a rope hang from a solid block.
        /// </summary>
        private static byte GetDecorForRope(TileData tile, TileData bottom, TileData left, TileData top, TileData right, TileData bottomLeft, TileData bottomRight)
        {
            byte decor = tile.TileDecorId;
            if (bottom.TileId != ItemId.Air && bottom.TileId == tile.TileId)
            {
                Helper.SetBit(ref decor, (byte)BlockStyle.Bottom, true);
            }
            if (left.TileId != ItemId.Air && left.TileId == tile.TileId)
            {
                Helper.SetBit(ref decor, (byte)BlockStyle.Left, true);
            }
            if (top.TileId != ItemId.Air && (top.TileId == tile.TileId || !top.TileSettings(ChunkletLayer.Main).IsTransparent))
            {
                Helper.SetBit(ref decor, (byte)BlockStyle.Top, true);
            }
            if (right.TileId != ItemId.Air && right.TileId == tile.TileId)
            {
                Helper.SetBit(ref decor, (byte)BlockStyle.Right, true);
            }
            return decor;
        }

        /// <summary>
        /// Picks one of four platform decor values from the two side neighbors. For example, a
        /// stone collider on the left and the same platform on the right fails the first two tests
        /// and yields 0.
        /// </summary>
        private static byte GetDecorForPlatform(TileData tile, TileData left, TileData right)
        {
            byte decor = tile.TileDecorId;

            if (left.TileId != tile.TileId &&
                left.TileSettings(ChunkletLayer.Main).IsCollider &&
                right.TileId != tile.TileId &&
                right.TileSettings(ChunkletLayer.Main).IsCollider)
            {
                // Both sides are solid blocks of another type.
                decor = 3;
            }
            else if (left.TileId == tile.TileId &&
                    right.TileId == tile.TileId)
            {
                // Both sides are the same platform, the middle of a run.
                decor = 1;
            }
            else if (left.TileId != tile.TileId &&
                left.TileSettings(ChunkletLayer.Main).IsCollider)
            {
                decor = 0;
            }
            else if (right.TileId != tile.TileId &&
                right.TileSettings(ChunkletLayer.Main).IsCollider)
            {
                decor = 2;
            }
            else
            {
                // Neither side is a solid block of another type, for example open air on both
                // sides, so the middle value is reused.
                decor = 1;
            }
            return decor;
        }

        /// <summary>
        /// Adds one dictionary entry per distinct neighbor wall id, setting the BlockStyle bit of
        /// each side where that wall appears.
        /// </summary>
        private static void ApplyWallMask(TileData bottom, TileData left, TileData top, TileData right, ref Dictionary<ItemId, byte> masks)
        {
            if (!EnumHelper.IsAir(bottom, ChunkletLayer.Wall))
            {
                UpdateDict(bottom.WallId, (byte)BlockStyle.Bottom, ref masks);
            }
            if (!EnumHelper.IsAir(left, ChunkletLayer.Wall))
            {
                UpdateDict(left.WallId, (byte)BlockStyle.Left, ref masks);
            }
            if (!EnumHelper.IsAir(top, ChunkletLayer.Wall))
            {
                UpdateDict(top.WallId, (byte)BlockStyle.Top, ref masks);
            }
            if (!EnumHelper.IsAir(right, ChunkletLayer.Wall))
            {
                UpdateDict(right.WallId, (byte)BlockStyle.Right, ref masks);
            }
        }

        /// <summary>
        /// ORs a side bit into the entry for the wall id, creating the entry if needed. Example: a
        /// wall seen on the left and then on top ends as a single entry holding both the Left and
        /// Top bits.
        /// </summary>
        private static void UpdateDict(ItemId maskId, byte bit, ref Dictionary<ItemId, byte> masks)
        {
            byte value = 0;
            if (masks.ContainsKey(maskId))
            {
                value = masks[maskId];
                Helper.SetBit(ref value, bit, true);
                masks[(maskId)] = value;
            }
            else
            {
                Helper.SetBit(ref value, bit, true);
                masks.Add(maskId, value);
            }
        }

        /// <summary>
        /// Linear scan; an empty array returns false.
        /// </summary>
        private static bool ContainsMask(ItemId[] masks, ItemId mask)
        {
            for (int i = 0; i < masks.Length; i++)
            {
                if (masks[i] == mask)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Liquids other than water and lava map to ItemId.Void.
        /// </summary>
        private static ItemId GetMaskForLiquid(LiquidType liquidType)
        {
            switch (liquidType)
            {
                case LiquidType.Water:
                    return ItemId.WaterMask;
                case LiquidType.Lava:
                    return ItemId.LavaMask;
            }
            return ItemId.Void;
        }

        /// <summary>
        /// Mesh application is deferred to the thread processor at main-thread priority. The
        /// MeshData travels with the task.
        /// </summary>
        private static void OnComplete(IChunklet chunklet, MeshData meshData)
        {
            ThreadProcessor.Instance.AddTask(new RenderTask(chunklet, meshData, Priority.MainThread));
        }

        /// <summary>
        /// Returns the value 1 or the sentinel -1, never a partial height; callers treat any
        /// negative value as no falling column.
        /// </summary>
        private static float GetFallingLiquidHeight(TileData currentBlockData, TileData aboveBlockData, LiquidType liquidType)
        {
            switch (liquidType)
            {
                case LiquidType.Water:
                    return currentBlockData.ContainsWater() && aboveBlockData.ContainsWater() ? 1 : -1;

                case LiquidType.Lava:
                    return currentBlockData.ContainsLava() && aboveBlockData.ContainsLava() ? 1 : -1;
            }
            return -1;
        }
        /// <summary>
        /// True only when the neighbor holds the same kind of liquid. LiquidType.None or other
        /// kinds give false.
        /// </summary>
        private static bool IsLiquidSuit(LiquidType liquidType, TileData dataToCheck)
        {
            switch (liquidType)
            {
                case LiquidType.Water:
                    return dataToCheck.ContainsWater();
                case LiquidType.Lava:
                    return dataToCheck.ContainsLava();
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Bounds are the whole chunk, not the chunklet, so rows belonging to neighboring chunklets
        /// of the same chunk are still read directly from the chunk.
        /// </summary>
        private static bool BlockInRange(int x, int y)
        {
            return
                x >= 0 && x < Chunk.Width &&
                y >= 0 && y < Chunk.Height;
        }
    }
}
