/*
 * Simulates one liquid type on a chunked tile grid. Tile changes reported by the world wake nearby
 * liquid cells into an active list. Every TickCount ticks, each active cell dries up, falls or
 * spreads sideways, writing new liquid tiles and queuing them into a batch that is sent to
 * World.UpdateBlock. Depth 0 marks a source and each sideways step adds one, so a flow ends once
 * depth would reach MaxDepth. Writes made by the simulation also run TryInteraction, which turns
 * meeting water and lava into stone or obsidian. Subclasses choose the liquid, the tick period and
 * how neighbour cells are described.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using Terraria.Structs;
using Terraria.Tiles;
using WELDAZO.Terraria.Executables;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Liquids
{
    /// <summary>
    /// Base for per-liquid controllers; a subclass overrides CurrentLiquid, TickCount and
    /// GetNeighbourBlockInfo, and everything else keys its rules off CurrentLiquid.
    /// </summary>
    public class BaseLiquidController
    {
        protected readonly IMainInstance Container;

        /// <summary>
        /// Cells to be evaluated on the next simulation step; FlowProcessingInternal rebuilds it
        /// each step, so a cell that neither spreads nor dries up drops out of it.
        /// </summary>
        private readonly List<Liquid> _liquids = new List<Liquid>();
        /// <summary>
        /// Batch of liquid-layer changes collected between flushes; FlowProcessing sends it to the
        /// world and then starts a fresh one.
        /// </summary>
        private EvolvedBlocks _updatedBlocks = new EvolvedBlocks();

        public BaseLiquidController(IMainInstance container)
        {
            Container = container;
            // Both subscriptions are made here, so the controller starts reacting to world edits
            // and ticks as soon as it is constructed.
            Container.World.TileChanged += CheckFlow;
            Container.UnityEvents.OnTick += FlowProcessing;
        }

        protected virtual LiquidType CurrentLiquid { get { return LiquidType.None; } }

        protected virtual byte TickCount { get { return 0; } }

        /// <summary>
        /// Handles a batch of tile changes; the four lists are parallel and indexed together, and
        /// the loop stops at the shortest of worldPos, oldBlock and newBlock.
        /// </summary>
        private void CheckFlow(IChunk chunk, List<Vector2i> worldPos, List<TileData> oldBlock, List<TileData> newBlock,
            List<ChunkletLayer> layers)
        {
            for(var i = 0; i < worldPos.Count; i++)
            {
                if (i >= oldBlock.Count || i >= newBlock.Count)
                {
                    break;
                }

                // Only changes whose new main tile is a collider or has the Air id go on; liquid
                // tiles written by this class use ItemId.Air as their id, so liquid changes pass
                // this filter.
                if (!newBlock[i].TileSettings(ChunkletLayer.Main).IsCollider &&
                    newBlock[i].TileId != ItemId.Air)
                {
                    continue;
                }

                // Chunks are offset along x only, so the in-chunk position keeps the world y.
                var inChunkPos = new Vector2i(worldPos[i].x - chunk.WorldPos.x, worldPos[i].y);

                // A change is ignored unless this liquid was there, is there now, or sits in one
                // of the four orthogonal neighbours.
                if (!IsCorrectLiquid(oldBlock[i]) && !IsCorrectLiquid(newBlock[i]) &&
                    !CheckLiquidNeighbour(chunk, inChunkPos))
                {
                    continue;
                }
                // Interactions run before the list update so that water and lava meeting is
                // resolved on the same change that caused it.
                TryInteraction(chunk, inChunkPos, newBlock[i], oldBlock[i]);
                UpdateList(chunk, inChunkPos, oldBlock[i], newBlock[i]);
            }
        }

        /// <summary>
        /// Called every tick; it does nothing when there are no active cells and no pending
        /// changes, and otherwise runs only when tickCount is a multiple of TickCount.
        /// </summary>
        private void FlowProcessing(long tickCount)
        {
            if (_liquids.Count == 0 && _updatedBlocks.Blocks.Count == 0)
            {
                return;
            }

            if (tickCount % TickCount != 0)
            {
                return;
            }

            if (_liquids.Count > 0)
            {
                FlowProcessingInternal();
            }

            // Pending changes are flushed even when no cell is active, so edits queued by
            // CheckFlow paths still reach the world.
            Container.World.UpdateBlock(_updatedBlocks, false, true, true);

            // A new batch object is used after the flush, so later additions never go into the
            // batch that was just handed to the world.
            _updatedBlocks = new EvolvedBlocks();
        }

        /// <summary>
        /// One simulation step: each active cell refreshes its left and right neighbours, then
        /// either dries up or spreads. All results go into a new list that replaces the active list
        /// at the end, so cells added during the step are only evaluated next step.
        /// </summary>
        private void FlowProcessingInternal()
        {
            if (_liquids.Count == 0)
            {
                return;
            }
            var liquids = new List<Liquid>();

            for (var i = 0; i < _liquids.Count; i++)
            {
                var liquid = _liquids[i];
                // Only Left and Right are refreshed here; Top and Bottom keep the values captured
                // when the cell was last added or updated by AddCollectionItem.
                liquid.Left = GetNeighbourBlockInfo(liquid.Chunk, liquid.ChunkPos.x - 1, liquid.ChunkPos.y);
                liquid.Right = GetNeighbourBlockInfo(liquid.Chunk, liquid.ChunkPos.x + 1, liquid.ChunkPos.y);

                if (IsSourceDriedUp(liquid))
                {
                    DryUp(liquids, liquid);
                    continue;
                }

                // A source (depth 0) over open space spreads sideways and also falls; a flowing
                // cell falls when it can and only spreads sideways when its way down is blocked.
                if (liquid.Depth == 0)
                {
                    if (CanSpread(liquid.Bottom))
                    {
                        if (CanSpreadHorizontal(liquid))
                        {
                            SpreadHorizontally(liquids, liquid);
                        }
                        SpreadVertically(liquids, liquid);
                    }
                    else
                    {
                        SpreadHorizontally(liquids, liquid);
                    }
                }
                else
                {
                    if (CanSpread(liquid.Bottom))
                    {
                        SpreadVertically(liquids, liquid);
                    }
                    else
                    {
                        SpreadHorizontally(liquids, liquid);
                    }
                }
            }

            // The list object is kept and refilled rather than replaced, since the field is
            // readonly and holds the one list every method works on.
            lock (_liquids)
            {
                _liquids.Clear();
                _liquids.AddRange(liquids);
            }
        }

        /// <summary>
        /// Resolves water meeting lava at a changed cell; which case applies depends on
        /// CurrentLiquid, and only the case matching the liquid in newBl runs.
        /// </summary>
        private void TryInteraction(IChunk chunk, Vector2i inChunkPos, TileData newBl, TileData oldBl)
        {
            if (CurrentLiquid == LiquidType.Water && newBl.ContainsWater())
            {
                // Water that is at depth 7 or deeper, before or after the change, never reacts.
                if (newBl.Depth >= 7 || oldBl.Depth >= 7)
                {
                    return;
                }

                var worldPos = Helper.ToV2i(chunk.WorldPos) + inChunkPos;
                // Water replacing lava turns the cell to obsidian when the lava was a source;
                // otherwise the tile one step along Vector2i.Left is checked for lava.
                if (oldBl.ContainsLava())
                {
                    if (oldBl.Depth == 0)
                    {
                        var data = Container.World.GetTileDataPosition(worldPos);
                        ProcessInteraction(data.Chunk, data.InChunkPos, InteractionType.LavaSourceAndWater);
                    }
                    else
                    {
                        SpreadHorizontaly(worldPos, LiquidType.Lava, -1);
                    }
                }

                // Water also reacts with lava directly below it: a lava source gives obsidian, and
                // flowing lava other than depth 7 goes through the horizontal case.
                var wp = worldPos + Vector2i.Down;
                var down = Container.World.GetTileData(wp);
                if (!down.ContainsLava())
                {
                    return;
                }

                var d = Container.World.GetTileDataPosition(wp);
                if (down.Depth == 0)
                {
                    ProcessInteraction(d.Chunk, d.InChunkPos, InteractionType.LavaSourceAndWater);
                }
                else if (down.Depth != 7)
                {
                    ProcessInteraction(d.Chunk, d.InChunkPos, InteractionType.LavaAndWaterHorizontaly);
                }
            }
            else if (CurrentLiquid == LiquidType.Lava && newBl.ContainsLava())
            {
                var wp = Helper.ToV2i(chunk.WorldPos) + inChunkPos;
                // Lava arriving as a source where water was gives obsidian at once.
                if (newBl.Depth == 0 && oldBl.ContainsWater())
                {
                    var data = Container.World.GetTileDataPosition(wp);
                    ProcessInteraction(data.Chunk, data.InChunkPos, InteractionType.LavaSourceAndWater);
                }
                else
                {
                    // Flowing lava checks the tile along Vector2i.Left for water, passing its own
                    // depth; at depth 7 it instead looks at the tile above, and water there makes
                    // stone through the vertical case.
                    if (newBl.Depth != 7)
                    {
                        SpreadHorizontaly(wp, LiquidType.Water, newBl.Depth);
                    }
                    else
                    {
                        var up = wp + Vector2i.Up;
                        if (Container.World.GetTileData(up).ContainsWater())
                        {
                            var d = Container.World.GetTileDataPosition(up);
                            ProcessInteraction(d.Chunk, d.InChunkPos, InteractionType.LavaAndWaterVerticaly);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the active list in step with one tile change. There are three cases: this liquid
        /// appearing where no source of it was; this liquid being replaced by a solid, air or
        /// another liquid; and a solid or this liquid giving way to a non-solid. Each case queues
        /// the four neighbours so they flow again.
        /// </summary>
        private void UpdateList(IChunk chunk, Vector2i inChunkPos, TileData oldBlock, TileData newBlock)
        {
            if (NonSourceBlock(oldBlock) && IsCorrectLiquid(newBlock))
            {
                MoveDirection direction;
                int depth;
                // New liquid is registered as generated by a source, with its own depth and no
                // direction.
                AddCollectionItem(_liquids, chunk, inChunkPos.x, inChunkPos.y, newBlock.Depth, true,
                    MoveDirection.Undefined, out direction, out depth);

                AddNeighbourLiquids(_liquids, chunk, inChunkPos, false);

                return;
            }

            if (IsCorrectLiquid(oldBlock))
            {
                if (IsCollider(newBlock) || EnumHelper.IsAir(newBlock, ChunkletLayer.Main) || IsAnotherLiquidSource(newBlock))
                {
                    // Cells are matched by the chunk's world x plus the in-chunk position, which
                    // is how this class identifies a cell everywhere.
                    _liquids.RemoveAll(liquid => liquid.Chunk.WorldPos.x == chunk.WorldPos.x && liquid.ChunkPos == inChunkPos);

                    AddNeighbourLiquids(_liquids, chunk, inChunkPos, false);

                    return;
                }
            }

            // Covers cases such as digging out a block or liquid leaving a cell: any non-collider
            // now there lets neighbours flow into it.
            if (IsCollider(oldBlock) || IsCorrectLiquid(oldBlock))
            {
                if (!IsCollider(newBlock))
                {
                    AddNeighbourLiquids(_liquids, chunk, inChunkPos, false);
                }
            }
        }

        /// <summary>
        /// Picks the product of an interaction: the vertical case gives stone, while the source
        /// case, or a lava source still at the position, gives obsidian. Any other case leaves the
        /// result as Void and changes nothing. For example, the horizontal case at flowing lava
        /// depth 3 does nothing.
        /// </summary>
        private void ProcessInteraction(IChunk chunk, Vector2i inChunkPos, InteractionType type)
        {
            var result = new TileData(ItemId.Void);
            if (type == InteractionType.LavaAndWaterVerticaly)
            {
                result = new TileData(ItemId.Stone);
            }
            if (type == InteractionType.LavaSourceAndWater || chunk.GetTile(inChunkPos).ContainsLava() && chunk.GetTile(inChunkPos).Depth == 0)
            {
                result = new TileData(ItemId.ObsidianOre);
            }
            if (result.TileId == ItemId.Void)
            {
                return;
            }

            var wp = Helper.ToV2i(chunk.WorldPos) + inChunkPos;
            // The liquid layer is destroyed first so the built block does not end up sharing the
            // cell with the liquid.
            Container.BuildManager.Destroy(null, false, wp, true, true, ChunkletLayer.Liquid);
            Container.BuildManager.Build(null, MoveDirection.Undefined, wp, result, true, true, false);
        }

        /// <summary>
        /// Checks the tile one step along Vector2i.Left for the given liquid. If it is there, the
        /// interaction at wp is the source kind when the caller's depth is 0 and the horizontal
        /// kind otherwise.
        /// </summary>
        private void SpreadHorizontaly(Vector2i wp, LiquidType liquidType, int whoFindDepth)
        {
            var d = Container.World.GetTileDataPosition(wp);
            var right = wp + Vector2i.Left;
            if (Container.World.GetTileData(right).EqualsLiquid(liquidType))
            {
                if (whoFindDepth == 0)
                {
                    ProcessInteraction(d.Chunk, d.InChunkPos, InteractionType.LavaSourceAndWater);
                }
                else
                {
                    ProcessInteraction(d.Chunk, d.InChunkPos, InteractionType.LavaAndWaterHorizontaly);
                }
            }
        }

        /// <summary>
        /// True only for a tile holding liquid of this controller's type.
        /// </summary>
        protected bool IsCorrectLiquid(TileData tileData)
        {
            return tileData.ContainsLiquid && tileData.LiquidType == CurrentLiquid;
        }

        /// <summary>
        /// True for a tile holding some liquid other than this controller's one.
        /// </summary>
        private bool IsAnotherLiquidSource(TileData tileData)
        {
            return tileData.ContainsLiquid && tileData.LiquidType != LiquidType.None && tileData.LiquidType != CurrentLiquid;
        }

        /// <summary>
        /// Visits only the four orthogonal neighbours; the Manhattan distance test skips the centre
        /// and the diagonals.
        /// </summary>
        private bool CheckLiquidNeighbour(IChunk chunk, Vector2i inChunkPos)
        {
            for (var i = -1; i <= 1; i++)
            {
                for (var j = -1; j <= 1; j++)
                {
                    if (Mathf.Abs(i) + Mathf.Abs(j) != 1)
                    {
                        continue;
                    }

                    var x = inChunkPos.x + i;
                    var y = inChunkPos.y + j;
                    var info = GetNeighbourBlockInfo(chunk, x, y);
                    if (CurrentLiquid == info.Type)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Subclasses describe a neighbour cell here; the base returns a default BlockInfo whose
        /// fields all hold their default values.
        /// </summary>
        protected virtual BlockInfo GetNeighbourBlockInfo(IChunk chunk, int x, int y)
        {
            return new BlockInfo();
        }

        protected bool IsCollider(TileData blockData)
        {
            return blockData.TileSettings(ChunkletLayer.Main).IsCollider;
        }

        /// <summary>
        /// A tile is a non-source unless it holds this liquid at depth 0; for example, air and this
        /// liquid at depth 3 both count.
        /// </summary>
        private bool NonSourceBlock(TileData block)
        {
            return !IsCorrectLiquid(block) || (IsCorrectLiquid(block) && block.Depth != 0);
        }

        private bool NonSourceBlock(BlockInfo info)
        {
            return EnumHelper.IsAir(info.TileData, ChunkletLayer.Main) || (IsCorrectLiquid(info.TileData) && info.Depth > 0);
        }

        /// <summary>
        /// Depths must stay below this value: AddCollectionItem rejects depth 8 and DryUp turns a
        /// cell into air once its depth would reach 8. Any other liquid type gets 0, which rejects
        /// every depth.
        /// </summary>
        private byte MaxDepth()
        {
            if (CurrentLiquid == LiquidType.Water)
            {
                return 8;
            }
            if (CurrentLiquid == LiquidType.Lava)
            {
                return 8;
            }
            return 0;
        }

        private bool CanSpreadHorizontal(Liquid liquid)
        {
            return CanSpread(liquid.Left) || CanSpread(liquid.Right);
        }

        /// <summary>
        /// A source, or a cell with this liquid directly above it, never dries up. Otherwise the
        /// cell dries when the shallowest same-liquid horizontal neighbour is at least as deep as
        /// the cell, meaning nothing shallower feeds it. Example: cell depth 3, neighbours 3 and 5,
        /// min 3 &gt;= 3, dries.
        /// </summary>
        private bool IsSourceDriedUp(Liquid liquid)
        {
            if (liquid.Depth == 0 || liquid.Top.Type == CurrentLiquid)
            {
                return false;
            }

            try
            {
                var min = -1;
                if (CurrentLiquid == LiquidType.Water)
                {
                    min = GetHorizontalNeighbours(liquid).Where(l => l.TileData.ContainsWater()).Min(l => l.Depth);
                }
                else if (CurrentLiquid == LiquidType.Lava)
                {
                    min = GetHorizontalNeighbours(liquid).Where(l => l.TileData.ContainsLava()).Min(l => l.Depth);
                }

                return min >= liquid.Depth;
            }
            catch (Exception)
            {
                // Min throws on an empty sequence, so a cell with no same-liquid horizontal
                // neighbour lands here and counts as dried up.
                return true;
            }
        }

        private IEnumerable<BlockInfo> GetHorizontalNeighbours(Liquid liquid)
        {
            yield return liquid.Left;
            yield return liquid.Right;
        }

        /// <summary>
        /// Drying adds one to depth. For example, depth 6 becomes 7 and stays liquid, and depth 7
        /// reaches MaxDepth and becomes air. Either way the neighbours are queued, so a whole flow
        /// thins out over successive steps.
        /// </summary>
        private void DryUp(List<Liquid> liquids, Liquid liquid)
        {
            var d = liquid.Depth + 1;

            var tileData = liquid.Chunk.GetTile(liquid.ChunkPos);
            if (IsCorrectLiquid(tileData))
            {
                if (d < MaxDepth())
                {
                    MoveDirection direction;
                    int overrideDepth;
                    AddCollectionItem(liquids, liquid.Chunk, liquid.ChunkPos.x, liquid.ChunkPos.y, d, false, liquid.Direction, out direction, out overrideDepth);
                    var newBlock = new TileData(ItemId.Air, 0, ItemId.Air, 0, (byte)d, CurrentLiquid, direction);
                    // The change is queued before SetTile so SetChunkForUpdate still reads the
                    // tile as it was before the write.
                    SetChunkForUpdate(liquid.Chunk, liquid.ChunkPos, newBlock);

                    liquid.Chunk.SetTile(liquid.ChunkPos, newBlock, ChunkletLayer.Liquid, true);
                }
                else
                {
                    SetChunkForUpdate(liquid.Chunk, liquid.ChunkPos, TileSet.Air);

                    liquid.Chunk.SetTile(liquid.ChunkPos, TileSet.Air, ChunkletLayer.Liquid, true);
                }
            }

            AddNeighbourLiquids(liquids, liquid.Chunk, liquid.ChunkPos, false);
        }

        /// <summary>
        /// Falling fills the cell below with depth 1, so liquid keeps its reach after each drop. It
        /// is marked source-generated only when the cell falling is itself a source.
        /// </summary>
        private void SpreadVertically(List<Liquid> liquids, Liquid liquid)
        {
            var worldPos = Helper.ToV2i(liquid.Chunk.WorldPos) + liquid.ChunkPos;
            if (!Container.World.CanChangeBlock(new Vector2i(worldPos.x, worldPos.y - 1)))
            {
                return;
            }

            AddNewLiquid(liquids, liquid.Chunk, liquid.ChunkPos.x, liquid.ChunkPos.y - 1, 1, liquid.Depth == 0, MoveDirection.Undefined);
        }

        /// <summary>
        /// Sideways flow adds one depth to each open side. With both left and right marked true,
        /// both sides are tried, each gated by IsFlowToBlock and by the world allowing a change to
        /// a non-collider neighbour.
        /// </summary>
        private void SpreadHorizontally(List<Liquid> liquids, Liquid liquid)
        {
            var newDepth = liquid.Depth + 1;

            var worldPos = Helper.ToV2i(liquid.Chunk.WorldPos) + liquid.ChunkPos;
            var canLeft = IsFlowToBlock(liquid.Left, newDepth) && IsNeighborSuitable(worldPos + Vector2i.Left, worldPos);
            var canRight = IsFlowToBlock(liquid.Right, newDepth) && IsNeighborSuitable(worldPos + Vector2i.Right, worldPos);

            if (!canLeft && !canRight)
            {
                return;
            }

            var left = false;
            var right = false;

            if (!left && !right)
            {
                left = right = true;
            }

            if (canLeft && left)
            {
                AddNewLiquid(liquids, liquid.Chunk, liquid.ChunkPos.x - 1, liquid.ChunkPos.y, newDepth, liquid.Depth == 0, MoveDirection.Left);
            }
            if (canRight && right)
            {
                AddNewLiquid(liquids, liquid.Chunk, liquid.ChunkPos.x + 1, liquid.ChunkPos.y, newDepth, liquid.Depth == 0, MoveDirection.Right);
            }
        }

        /// <summary>
        /// Writes liquid at a position given in chunk coordinates that may lie outside the chunk.
        /// The world position is resolved back to the owning chunk, so x of -1 or past the chunk
        /// width reaches the neighbouring chunk.
        /// </summary>
        private void AddNewLiquid(List<Liquid> liquids, IChunk chunk, int x, int y, int depth, bool isGeneratedBySource, MoveDirection direction)
        {
            var position = Container.World.GetTileDataPosition(Helper.ToV2i(chunk.WorldPos) + new Vector2i(x, y));
            try
            {
                var currentBlockData = position.Chunk.GetTile(position.InChunkPos);

                MoveDirection finalDirection;
                int newDepth;
                var needUpdate = AddCollectionItem(liquids, position.Chunk, position.InChunkPos.x, position.InChunkPos.y, depth, isGeneratedBySource,
                    direction, out finalDirection, out newDepth);

                if (needUpdate == false)
                {
                    return;
                }

                // Skips the write when the tile already holds this liquid at the same or a
                // shallower depth, facing the same way, so settled flow produces no redundant
                // changes.
                if (IsCorrectLiquid(currentBlockData) && currentBlockData.Depth <= newDepth &&
                    currentBlockData.FaceDirection == finalDirection)
                {
                    return;
                }

                var newBlock = new TileData(ItemId.Air, 0, ItemId.Air, 0, (byte)newDepth, CurrentLiquid, finalDirection);

                if (!IsCollider(currentBlockData))
                {
                    SetChunkForUpdate(position.Chunk, position.InChunkPos, newBlock);

                    position.Chunk.SetTile(position.InChunkPos, newBlock, ChunkletLayer.Liquid, true);
                }
            }
            catch (Exception ex)
            {
                // A position whose chunk is null fails on GetTile and is dropped here without
                // logging; only failures inside a loaded chunk are logged.
                if (position.Chunk != null)
                {
                    Debug.Log(string.Format("AddNewLiquid ex: {0}, data.Chunk = {1}, inChunkPos = {2})",
                        ex, position.Chunk, chunk.WorldPos.x + x));
                }
            }
        }

        /// <summary>
        /// Adds or updates the active entry for a cell and reports whether the tile should be
        /// written, along with the direction and depth to write. An existing source is never
        /// changed. An existing entry blocks a deeper arrival when that depth is above 1. An equal
        /// arrival merges directions. Anything else overwrites the depth.
        /// </summary>
        private bool AddCollectionItem(List<Liquid> liquids, IChunk chunk, int x, int y, int depth, bool isGeneratedBySource, MoveDirection direction, out MoveDirection finalDirection, out int newDepth)
        {
            finalDirection = direction;
            newDepth = -1;

            if (depth >= MaxDepth())
            {
                return false;
            }

            var index = liquids.FindIndex(w => w.Chunk.WorldPos.x == chunk.WorldPos.x && w.ChunkPos == new Vector2i(x, y));
            if (index >= 0 && liquids[index].Depth == 0)
            {
                return false;
            }

            // Example: an entry at depth 2 rejects an arrival of depth 3, so the path closest to
            // the source wins.
            if (index >= 0 && liquids[index].Depth < depth && depth > 1)
            {
                return false;
            }

            // Two flows meeting at the same depth merge their directions; for instance, Left and
            // Right cancel to Undefined.
            if (index >= 0 && liquids[index].Depth == depth && depth > 1)
            {
                var liquid = liquids[index];
                finalDirection = CalcDirection(liquid.Direction, direction);
                liquid.Direction = finalDirection;
                liquid.Left = GetNeighbourBlockInfo(chunk, x - 1, y);
                liquid.Right = GetNeighbourBlockInfo(chunk, x + 1, y);
                liquid.Top = GetNeighbourBlockInfo(chunk, x, y + 1);
                liquid.Bottom = GetNeighbourBlockInfo(chunk, x, y - 1);
                liquids[index] = liquid;
                newDepth = depth;
                return true;
            }

            if (index >= 0)
            {
                var liquid = liquids[index];
                liquid.Left = GetNeighbourBlockInfo(chunk, x - 1, y);
                liquid.Right = GetNeighbourBlockInfo(chunk, x + 1, y);
                liquid.Top = GetNeighbourBlockInfo(chunk, x, y + 1);
                liquid.Bottom = GetNeighbourBlockInfo(chunk, x, y - 1);

                // Water held between two water sources, with a solid or a water source below,
                // becomes a source itself, so a one-wide gap in a pool fills and stays.
                if (CurrentLiquid == LiquidType.Water)
                {
                    var count = 0;
                    if (liquid.Left.Type == LiquidType.Water && liquid.Left.Depth == 0)
                    {
                        count++;
                    }

                    if (liquid.Right.Type == LiquidType.Water && liquid.Right.Depth == 0)
                    {
                        count++;
                    }

                    if (count >= 2)
                    {
                        if (liquid.Bottom.IsCollider || liquid.Bottom.Type == LiquidType.Water && liquid.Bottom.Depth == 0)
                        {
                            liquid.Depth = 0;
                            liquids[index] = liquid;
                            finalDirection = MoveDirection.Undefined;
                            newDepth = 0;
                            return true;
                        }
                    }
                }

                liquid.Depth = depth;
                // Once a cell has been reached from a source it stays marked, because the flag is
                // only ever OR-ed.
                liquid.IsGeneratedBySource |= isGeneratedBySource;
                liquids[index] = liquid;

                // Liquid of this type directly above means a falling column, which has no sideways
                // direction.
                if (IsCorrectLiquid(liquid.Top.TileData))
                {
                    finalDirection = MoveDirection.Undefined;
                }
                else
                {
                    finalDirection = CalcDirection(liquid.Direction, direction);
                }

                newDepth = depth;
                return true;
            }

            // A cell not yet in the list gets a new entry with all four neighbours read now.
            var l = new Liquid
            {
                Chunk = chunk,
                ChunkPos = new Vector2i(x, y),
                Depth = depth,
                IsGeneratedBySource = isGeneratedBySource,
                Left = GetNeighbourBlockInfo(chunk, x - 1, y),
                Right = GetNeighbourBlockInfo(chunk, x + 1, y),
                Top = GetNeighbourBlockInfo(chunk, x, y + 1),
                Bottom = GetNeighbourBlockInfo(chunk, x, y - 1),
                Direction = direction,
            };

            if (CurrentLiquid == LiquidType.Water)
            {
                var count = 0;
                if (l.Left.Type == LiquidType.Water && l.Left.Depth == 0)
                {
                    count++;
                }

                if (l.Right.Type == LiquidType.Water && l.Right.Depth == 0)
                {
                    count++;
                }

                if (count >= 2)
                {
                    if (l.Bottom.IsCollider || l.Bottom.Type == LiquidType.Water && l.Bottom.Depth == 0)
                    {
                        l.Depth = 0;
                        l.Direction = MoveDirection.Undefined;
                        finalDirection = MoveDirection.Undefined;
                        liquids.Add(l);
                        newDepth = 0;
                        return true;
                    }
                }
            }

            liquids.Add(l);
            newDepth = depth;
            return true;
        }

        /// <summary>
        /// Queues each of the four neighbours that already hold this liquid, at its current depth.
        /// Left and right pass their side as the direction, and up and down pass none.
        /// </summary>
        private void AddNeighbourLiquids(List<Liquid> liquids, IChunk chunk, Vector2i inChunkPos, bool isGeneratedBySource)
        {
            AddNeighbour(liquids, chunk, inChunkPos.x - 1, inChunkPos.y, isGeneratedBySource, MoveDirection.Left); // left
            AddNeighbour(liquids, chunk, inChunkPos.x + 1, inChunkPos.y, isGeneratedBySource, MoveDirection.Right);// right
            AddNeighbour(liquids, chunk, inChunkPos.x, inChunkPos.y - 1, isGeneratedBySource, MoveDirection.Undefined);// down
            AddNeighbour(liquids, chunk, inChunkPos.x, inChunkPos.y + 1, isGeneratedBySource, MoveDirection.Undefined);// up
        }

        /// <summary>
        /// Only cells holding this liquid are queued, and the write flag from AddCollectionItem is
        /// ignored, so this only schedules cells for the next step.
        /// </summary>
        private void AddNeighbour(List<Liquid> liquids, IChunk chunk, int x, int y, bool isGeneratedBySource, MoveDirection direction)
        {
            var position = Container.World.GetTileDataPosition(Helper.ToV2i(chunk.WorldPos) + new Vector2i(x, y));
            try
            {
                var currentBlockData = position.Chunk.GetTile(position.InChunkPos);
                if (!IsCorrectLiquid(currentBlockData))
                {
                    return;
                }

                MoveDirection finalDirection;
                int newDepth;
                AddCollectionItem(liquids, position.Chunk, position.InChunkPos.x, position.InChunkPos.y, currentBlockData.Depth, isGeneratedBySource, direction,
                    out finalDirection, out newDepth);
            }
            catch (Exception ex)
            {
                if (position.Chunk != null)
                {
                    Debug.LogError(string.Format("AddNeighbour ex: {0}, data.Chunk = {1}, current = ({2},{3})",
                        ex, position.Chunk, chunk.WorldPos.x + x, y));
                }
            }
        }

        /// <summary>
        /// Sums Left as -1 and Right as +1 over both inputs and returns the sign. For example, Left
        /// with Undefined gives Left, and Left with Right gives Undefined.
        /// </summary>
        private MoveDirection CalcDirection(MoveDirection dir1, MoveDirection dir2)
        {
            var counter = 0;
            switch (dir1)
            {
                case MoveDirection.Left:
                    counter--;
                    break;
                case MoveDirection.Right:
                    counter++;
                    break;
            }
            switch (dir2)
            {
                case MoveDirection.Left:
                    counter--;
                    break;
                case MoveDirection.Right:
                    counter++;
                    break;
            }

            if (counter < 0)
            {
                return MoveDirection.Left;
            }

            if (counter > 0)
            {
                return MoveDirection.Right;
            }

            return MoveDirection.Undefined;
        }

        /// <summary>
        /// Queues a change and runs interactions for it. Callers must call this before writing the
        /// tile, because the current tile is read here as the old block.
        /// </summary>
        protected virtual void SetChunkForUpdate(IChunk chunk, Vector2i inChunkPos, TileData newBlock)
        {
            var oldBlock = chunk.GetTile(inChunkPos);
            SetChunkForUpdate(chunk, inChunkPos, oldBlock, newBlock);
            TryInteraction(chunk, inChunkPos, newBlock, oldBlock);
        }

        /// <summary>
        /// The queued position converts back to world x by adding the chunk's world x, while y is
        /// already world y.
        /// </summary>
        protected void SetChunkForUpdate(IChunk chunk, Vector2i inChunkPos, TileData oldBlock, TileData newBlock)
        {
            _updatedBlocks.AddUpdatedBlock(chunk, new Vector2i(inChunkPos.x + chunk.WorldPos.x, inChunkPos.y),
                oldBlock, newBlock, ChunkletLayer.Liquid);
        }

        /// <summary>
        /// A neighbour is usable when its main tile is not a collider and the world allows changing
        /// it; currentPos plays no part in the result.
        /// </summary>
        protected bool IsNeighborSuitable(Vector2i neighborPos, Vector2i currentPos)
        {
            var data = Container.World.GetTileData(neighborPos);
            var canChange = Container.World.CanChangeBlock(neighborPos);
            var collider = IsCollider(data);

            return !collider && canChange;
        }

        /// <summary>
        /// Liquid can move into a non-collider that holds either this liquid or neither water nor
        /// lava; the other liquid blocks it.
        /// </summary>
        private bool CanSpread(BlockInfo neighbor)
        {
            return !IsCollider(neighbor.TileData) && (
                CurrentLiquid == LiquidType.Water && neighbor.TileData.ContainsWater() ||
                CurrentLiquid == LiquidType.Lava && neighbor.TileData.ContainsLava() ||
                    (
                        !neighbor.TileData.ContainsWater() &&
                        !neighbor.TileData.ContainsLava()
                        )
                );
        }

        /// <summary>
        /// Liquid flows into a non-collider unless that cell already holds the same liquid at depth
        /// newDepth or less. For example, water arriving at 2 enters water at 3 but not at 2. Water
        /// alone also lets depth 1 refresh depth 1.
        /// </summary>
        private bool IsFlowToBlock(BlockInfo info, int newDepth)
        {
            if (CurrentLiquid == LiquidType.Water)
            {
                return (!info.IsCollider && (info.Type != LiquidType.Water || info.Depth > newDepth)) ||
                       info.Type == LiquidType.Water && info.Depth == 1 && newDepth == 1;
            }
            if (CurrentLiquid == LiquidType.Lava)
            {
                return !info.IsCollider && !(info.Type == LiquidType.Lava && !(info.Depth > newDepth));
            }
            return false;
        }

        /// <summary>
        /// Search window around x: five cells each way for water and three otherwise. For example,
        /// water at x 10 gives 5 to 15.
        /// </summary>
        private Borders GetBorders(int x)
        {
            return new Borders
            {
                Min = x - (CurrentLiquid == LiquidType.Water ? 5 : 3),
                Max = x + (CurrentLiquid == LiquidType.Water ? 5 : 3),
            };
        }

        /// <summary>
        /// Finds the first steps along the ground toward the nearest drop below startPoint within
        /// the window.
        /// </summary>
        private List<Vector2i> GetWaterDirections(Vector2i startPoint, Borders borders)
        {
            var points = Expansion(startPoint, borders);
            return BacktraceWater(points, startPoint, borders);
        }

        /// <summary>
        /// Breadth-first walk outward from start along a row of the window, one array slot per x.
        /// Each reached slot records the ground y found there and its step count from start, and
        /// the walk stops when a round reaches no new slot.
        /// </summary>
        private PathPoint[] Expansion(Vector2i start, Borders borders)
        {
            var result = new PathPoint[borders.Max - borders.Min + 1];

            for (var i = 0; i < result.Length; i++)
            {
                result[i] = new PathPoint
                {
                    Checked = false,
                    Coord = new Vector2i(borders.Min + i, 0),
                    Weight = -1,
                };
            }

            var relativeX = start.x - borders.Min;
            result[relativeX].Checked = true;
            result[relativeX].Block = Container.World.GetTileData(start);
            result[relativeX].Coord = start;
            result[relativeX].Weight = 0;

            bool isExpanded;
            var previous = new List<Vector1i>
            {
                new Vector1i(relativeX)
            };
            do
            {
                isExpanded = false;

                var currentPrevious = new List<Vector1i>();
                for (var i = 0; i < previous.Count; i++)
                {
                    var p = previous[i].x;

                    var r = p + 1;
                    int y;
                    var newW = ProcessPoint(result, r, result[p], borders, out y);
                    if (newW >= 0)
                    {
                        isExpanded = true;
                        currentPrevious.Add(new Vector1i(r));
                        result[r].Checked = true;
                        result[r].Coord = new Vector2i(r + borders.Min, y);
                        result[r].Block = Container.World.GetTileData(result[r].Coord);
                        result[r].Weight = newW;
                    }

                    r = p - 1;
                    newW = ProcessPoint(result, r, result[p], borders, out y);
                    if (newW >= 0)
                    {
                        isExpanded = true;
                        currentPrevious.Add(new Vector1i(r));
                        result[r].Checked = true;
                        result[r].Coord = new Vector2i(r + borders.Min, y);
                        result[r].Block = Container.World.GetTileData(result[r].Coord);
                        result[r].Weight = newW;
                    }
                }
                previous = currentPrevious;
            } while (isExpanded);
            return result;
        }

        /// <summary>
        /// Returns the neighbour slot's step count, one more than the previous point, when the slot
        /// is in range, not yet reached and passable at the previous point's height. It returns -1
        /// otherwise and sets y to the ground height found.
        /// </summary>
        private int ProcessPoint(PathPoint[] points, int x, PathPoint point, Borders borders, out int y)
        {
            y = 0;
            if (x < 0 || x >= points.Length)
            {
                return -1;
            }

            if (points[x].Checked)
            {
                return -1;
            }

            Vector2i newPos;
            if (IsPassable(new Vector2i(x + borders.Min, point.Coord.y), out newPos))
            {
                y = newPos.y;
                return point.Weight + 1;
            }
            return -1;
        }

        /// <summary>
        /// A cell is passable unless it is an obstacle or a liquid source; a passable cell is moved
        /// down to the ground beneath it.
        /// </summary>
        private bool IsPassable(Vector2i position, out Vector2i newPos)
        {
            var p = true;
            newPos = position;

            var data = Container.World.GetTileData(position);
            if (IsObstacle(position, data) || (data.ContainsLiquid && data.Depth == 0))
            {
                p = false;
            }
            if (p)
            {
                newPos = GetGround(newPos);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves down one cell at a time until the cell below is an obstacle.
        /// </summary>
        private Vector2i GetGround(Vector2i position)
        {
            var result = position;
            while (!IsObstacle(result + new Vector2i(0, -1),
                Container.World.GetTileData(result + new Vector2i(0, -1))))
            {
                result.y--;
            }
            return result;
        }

        /// <summary>
        /// A custom collider registered with the world decides first; otherwise a main-layer
        /// collider or a liquid source counts as an obstacle.
        /// </summary>
        private bool IsObstacle(Vector2i position, TileData blockData)
        {
            bool isCollider;
            return Container.World.IsCustomCollider(position, out isCollider) ? isCollider : blockData.TileSettings(ChunkletLayer.Main).IsCollider || (blockData.ContainsLiquid && blockData.Depth == 0);
        }

        /// <summary>
        /// Keeps the reached points that lie below startPoint and have the smallest positive step
        /// count. Earlier candidates with larger counts are removed once the minimum is known. The
        /// start-adjacent steps leading to each kept point are then collected without duplicates.
        /// </summary>
        private static List<Vector2i> BacktraceWater(PathPoint[] points, Vector2i startPoint, Borders borders)
        {
            var d = new List<PathPoint>();
            int minw = Int32.MaxValue;
            for (var i = 0; i < points.Length; i++)
            {
                if (points[i].Checked && points[i].Weight > 0 &&
                    points[i].Weight <= minw && points[i].Coord.y < startPoint.y)
                {
                    minw = points[i].Weight;
                    d.Add(points[i]);
                }
            }

            d.RemoveAll(p => p.Weight > minw);

            var result = new List<Vector2i>();
            foreach (var p in d)
            {
                GetDirection(ref result, points, p, borders);
            }

            return result.Distinct().ToList();
        }

        /// <summary>
        /// Walks back from endPoint through neighbours whose count is one lower, recording the
        /// point reached at count 1, which is the first step taken from the start.
        /// </summary>
        private static void GetDirection(ref List<Vector2i> directions, PathPoint[] points,
            PathPoint endPoint, Borders borders)
        {
            if (endPoint.Weight == 1)
            {
                directions.Add(endPoint.Coord);
                return;
            }

            var index = endPoint.Coord.x - borders.Min;
            var next = index + 1;
            if (next < points.Length)
            {
                if (points[next].Checked && points[next].Weight == endPoint.Weight - 1)
                {
                    GetDirection(ref directions, points, points[next], borders);
                }
            }

            next = index - 1;
            if (next >= 0)
            {
                if (points[next].Checked && points[next].Weight == endPoint.Weight - 1)
                {
                    GetDirection(ref directions, points, points[next], borders);
                }
            }
        }

        private enum InteractionType
        {
            LavaAndWaterVerticaly,
            LavaAndWaterHorizontaly,
            LavaSourceAndWater,
        }

        /// <summary>
        /// Groups a cell's chunk and position with its tile before and after a change.
        /// </summary>
        protected struct ChangedBlockDataInfo
        {
            public IChunk Chunk;
            public Vector2i InChunkPos;
            public TileData OldBlock;
            public TileData NewBlock;
        }

        /// <summary>
        /// A reference type, so changes made through a local variable apply to the entry held in
        /// the list.
        /// </summary>
        protected class Liquid
        {
            public IChunk Chunk;
            public Vector2i ChunkPos;
            /// <summary>
            /// 0 marks a source; each sideways step adds one, up to MaxDepth minus one.
            /// </summary>
            public int Depth;
            public bool IsGeneratedBySource;
            public BlockInfo Left;
            public BlockInfo Right;
            public BlockInfo Top;
            public BlockInfo Bottom;
            public MoveDirection Direction;
        }

        protected struct BlockInfo
        {
            public TileData TileData;
            public bool IsCollider;
            public LiquidType Type;
            public int Depth;
        }

        private struct Borders
        {
            public int Min;
            public int Max;
        }

        /// <summary>
        /// One slot of the search row; Weight is -1 until reached and then the step count from the
        /// start.
        /// </summary>
        public struct PathPoint
        {
            public bool Checked;
            public Vector2i Coord;
            public TileData Block;
            public int Weight;
        }
    }
}
