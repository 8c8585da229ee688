/*
 * Caches LiquidCellState entries keyed by world position, filling gaps from the world accessor on
 * demand. Positions for which the accessor returns no cell become ground with no liquid. Cells
 * obtained through GetWaters and GetNeighbor persist in the cache, so writes to their Next survive
 * until SyncAndCompare. That step copies each Next into Current and pushes changed cells back
 * through the accessor. ClearUnused then drops cells with no liquid in themselves or in a cached
 * neighbour.
 */
using System.Collections.Generic;
using Utilities;

namespace WELDAZO.Terraria.Liquids
{
    public class LiquidCellRepository
    {
        private readonly IWorldAccessor _accessor;
        private readonly Dictionary<Vector2i, LiquidCellState> _cells = new Dictionary<Vector2i, LiquidCellState>();
        private readonly Queue<Vector2i> _cellsToProcess = new Queue<Vector2i>(1024);

        public LiquidCellRepository(IWorldAccessor accessor)
        {
            _accessor = accessor;
        }

        public int Count => _cells.Count;

        /// <summary>
        /// A cached position matches itself. Otherwise the first non-empty liquid among the
        /// position and its neighbours at y+1, y-1, x+1 and x-1 is searched, first in the cache and
        /// then in the world, and its position is returned.
        /// </summary>
        public bool Contains(Vector2i worldPos, out Vector2i waterPosition)
        {
            if (_cells.ContainsKey(worldPos))
            {
                waterPosition = worldPos;
                return true;
            }
            return HasConnectionToWater(worldPos.x, worldPos.y, out waterPosition)
                || HasWaterInTheWorld(worldPos.x, worldPos.y, out waterPosition);
        }
        /// <summary>
        /// Unlike GetNeighbor, this does not add the state to the cache, so writes to an uncached
        /// result's Next are never synced.
        /// </summary>
        public LiquidCellState GetLiquidCellByCoord(int x, int y)
        {
            var cell = ExtractCell(x, y);
            return cell ?? GetWaterCellState(x, y, _accessor.GetWaterCell(x, y));
        }
        /// <summary>
        /// Positions are queued before any are yielded, so callers such as Tick can add entries to
        /// the dictionary while they iterate.
        /// </summary>
        public IEnumerable<Vector2i> GetWaters()
        {
            foreach (var cell in _cells)
            {
                // Ground and empty cells are not returned, so only cells holding liquid are
                // processed.
                if (cell.Value.Current.IsGround || cell.Value.Current.IsEmpty)
                {
                    continue;
                }
                _cellsToProcess.Enqueue(cell.Key);
            }
            while (_cellsToProcess.Count > 0)
            {
                yield return _cellsToProcess.Dequeue();
            }
        }
        public LiquidCellState GetNeighbor(int x, int y)
        {
            var cell = ExtractCell(x, y);
            if (cell != null)
            {
                return cell;
            }
            cell = GetWaterCellState(x, y, _accessor.GetWaterCell(x, y));
            // This is reached only when ExtractCell found nothing, so Dictionary.Add cannot hit a
            // duplicate key.
            _cells.Add(new Vector2i(x, y), cell);
            return cell;
        }
        /// <summary>
        /// There are four cases. When both world and cache have the cell, the cached state is
        /// refreshed. When only the cache has it, the state is emptied but kept. When only the
        /// world has it, a new state is added. When neither has it, nothing happens.
        /// </summary>
        public void UpdateWaterByUser(int x, int y)
        {
            var waterCell = _accessor.GetWaterCell(x, y);
            var liquidState = ExtractCell(x, y);
            if (waterCell != null && liquidState != null)
            {
                liquidState.Update(waterCell);
            }
            else if (liquidState != null)
            {
                liquidState.Clear();
            }
            else if (waterCell != null)
            {
                _cells.Add(new Vector2i(x, y), GetWaterCellState(x, y, waterCell));
            }
        }

        public struct RepositoryChangesStatus
        {
            public bool HasInternalChanges;
            public bool HasVisibleChanges;
        }
        public RepositoryChangesStatus SyncAndCompare()
        {
            var hasInternalChanges = false;
            var hasVisibleChanges = false;
            // For each cell whose Next differed from Current, Current is overwritten and sent to
            // the accessor; a true reply from UpdateBlock marks the change as visible.
            foreach (var cell in _cells.Values)
            {
                if (cell.SyncAndCompare())
                {
                    hasInternalChanges = true;
                    if (_accessor.UpdateBlock(cell.Current))
                    {
                        hasVisibleChanges = true;
                    }
                }
            }
            return new RepositoryChangesStatus
                {
                    HasInternalChanges = hasInternalChanges,
                    HasVisibleChanges = hasVisibleChanges
                };
        }
        /// <summary>
        /// Drops tracked cells that have no liquid in themselves or in any tracked neighbour, so only
        /// the liquid and the cells beside it stay.
        /// </summary>
        public void ClearUnused()
        {
            // Keys are copied first, because removing from a Dictionary while enumerating its keys
            // throws.
            foreach (var pos in new List<Vector2i>(_cells.Keys))
            {
                if (HasConnectionToWater(pos.x, pos.y, out _))
                {
                    continue;
                }
                _cells.Remove(pos);
            }
        }
        public void Clear()
        {
            _cells.Clear();
        }

        private LiquidCellState ExtractCell(int x, int y)
        {
            LiquidCellState cell;
            return _cells.TryGetValue(new Vector2i(x, y), out cell) ? cell : null;
        }
        private LiquidCellState GetWaterCellState(int x, int y, LiquidCell liquidCell)
        {
            if (liquidCell == null)
            {
                liquidCell = new LiquidCell(x, y, 0, 0, true, false);
            }
            // A new state starts cleared on both sides; Update copies the source into Current and,
            // when that changed something, into Next too.
            var state = new LiquidCellState(x, y);
            state.Update(liquidCell);
            return state;
        }
        private bool HasConnectionToWater(int x, int y, out Vector2i waterPosition)
        {
            // Checks run in a fixed order: self, then y+1, y-1, x+1 and x-1. The first hit wins.
            if (IsLiquidCell(ExtractCell(x, y)))
            {
                waterPosition = new Vector2i(x, y);
                return true;
            }
            if (IsLiquidCell(ExtractCell(x, y + 1)))
            {
                waterPosition = new Vector2i(x, y + 1);
                return true;
            }
            if (IsLiquidCell(ExtractCell(x, y - 1)))
            {
                waterPosition = new Vector2i(x, y - 1);
                return true;
            }
            if (IsLiquidCell(ExtractCell(x + 1, y)))
            {
                waterPosition = new Vector2i(x + 1, y);
                return true;
            }
            if (IsLiquidCell(ExtractCell(x - 1, y)))
            {
                waterPosition = new Vector2i(x - 1, y);
                return true;
            }
            // On failure the out value is Zero, so callers must rely on the returned bool, not the
            // position.
            waterPosition = Vector2i.Zero;
            return false;
        }
        private bool HasWaterInTheWorld(int x, int y, out Vector2i waterPosition)
        {
            if (IsLiquidCell(_accessor.GetWaterCell(x, y)))
            {
                waterPosition = new Vector2i(x, y);
                return true;
            }
            if (IsLiquidCell(_accessor.GetWaterCell(x, y + 1)))
            {
                waterPosition = new Vector2i(x, y + 1);
                return true;
            }
            if (IsLiquidCell(_accessor.GetWaterCell(x, y - 1)))
            {
                waterPosition = new Vector2i(x, y - 1);
                return true;
            }
            if (IsLiquidCell(_accessor.GetWaterCell(x + 1, y)))
            {
                waterPosition = new Vector2i(x + 1, y);
                return true;
            }
            if (IsLiquidCell(_accessor.GetWaterCell(x - 1, y)))
            {
                waterPosition = new Vector2i(x - 1, y);
                return true;
            }
            waterPosition = Vector2i.Zero;
            return false;
        }
        private bool IsLiquidCell(LiquidCell cell)
        {
            return cell != null && !cell.IsEmpty;
        }
        private bool IsLiquidCell(LiquidCellState cell)
        {
            return cell != null && IsLiquidCell(cell.Current);
        }
    }
}
