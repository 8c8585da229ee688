using System;
using System.Collections.Generic;
using Utilities;

namespace WELDAZO.Terraria.Liquids
{
    /// <summary>
    /// Runs the liquid rules over the repository's cells. Each step reads Current and moves
    /// amounts between Next cells, so what one cell gives another receives.
    /// </summary>
    public class LiquidSimulationProcessor
    {
        private const int Full = 10000;

        private readonly IWorldAccessor _accessor;
        private readonly LiquidCellRepository _repository;
        private readonly ProcessingAdapter[] _liquids = { new ProcessingAdapter(), new LavaProcessingAdapter() };

        public LiquidSimulationProcessor(IWorldAccessor accessor)
        {
            _accessor = accessor;
            _repository = new LiquidCellRepository(accessor);
        }

        public void Tick()
        {
            foreach (var pos in _repository.GetWaters())
            {
                var cell = _repository.GetNeighbor(pos.x, pos.y);
                var top = _repository.GetNeighbor(pos.x, pos.y + 1);
                var bottom = _repository.GetNeighbor(pos.x, pos.y - 1);
                var right = _repository.GetNeighbor(pos.x + 1, pos.y);
                var left = _repository.GetNeighbor(pos.x - 1, pos.y);
                foreach (var liquid in _liquids)
                {
                    var amount = liquid.GetLiquidAmount(cell.Current);
                    if (amount == 0 || liquid.TryTransitionToObsidian(cell.Current, cell.Next, top, bottom, right, left))
                    {
                        continue;
                    }
                    if (liquid.CanEvaporate(cell.Current, right.Current, left.Current))
                    {
                        liquid.UpdateLiquidAmount(cell.Next, -liquid.GetLiquidAmount(cell.Next));
                        continue;
                    }
                    amount -= Move(liquid, cell, bottom, Full - liquid.GetLiquidAmount(bottom.Current));
                    // A third of the difference to each lower side, so three cells level out
                    // without overshooting; differences under 3 are left as they are.
                    var toRight = (amount - liquid.GetLiquidAmount(right.Current)) / 3;
                    var toLeft = (amount - liquid.GetLiquidAmount(left.Current)) / 3;
                    Move(liquid, cell, right, toRight);
                    Move(liquid, cell, left, toLeft);
                }
            }
            if (!_repository.SyncAndCompare().HasInternalChanges)
            {
                _repository.ClearUnused();
            }
        }

        public void UpdateWater(Vector2i worldPos, bool containsLiquid)
        {
            Vector2i waterPosition;
            if (_repository.Contains(worldPos, out waterPosition))
            {
                _repository.UpdateWaterByUser(worldPos.x, worldPos.y);
                _repository.UpdateWaterByUser(waterPosition.x, waterPosition.y);
            }
        }

        public void SetLiquidsFromSave(List<Vector2i> liquids)
        {
            foreach (var pos in liquids)
            {
                _repository.UpdateWaterByUser(pos.x, pos.y);
            }
        }

        /// <summary>
        /// Registers the liquid tiles of the columns from worldX, bottom to top of the world.
        /// </summary>
        public void CheckChunk(int worldX, int width)
        {
            for (var x = worldX; x < worldX + width; x++)
            {
                LiquidCell cell;
                for (var y = 0; (cell = _accessor.GetWaterCell(x, y)) != null; y++)
                {
                    if (!cell.IsEmpty)
                    {
                        _repository.UpdateWaterByUser(x, y);
                    }
                }
            }
        }

        public IEnumerable<Vector2i> GetLiquids()
        {
            return _repository.GetWaters();
        }

        public void Clear()
        {
            _repository.Clear();
        }

        public void OnExitWorld()
        {
            _repository.Clear();
        }

        /// <summary>
        /// Moves up to amount of the liquid from one cell's Next to another's, never more than the
        /// first still holds nor more than the second can take. Ground and a cell holding the other
        /// liquid take none: where water and lava meet, the lava's obsidian rule acts instead.
        /// </summary>
        private static int Move(ProcessingAdapter liquid, LiquidCellState from, LiquidCellState to, int amount)
        {
            var next = to.Next;
            if (liquid.IsObstacle(next) || next.Water + next.Lava != liquid.GetLiquidAmount(next)
                || to.Current.Water + to.Current.Lava != liquid.GetLiquidAmount(to.Current))
            {
                return 0;
            }
            amount = Math.Min(amount, Math.Min(liquid.GetLiquidAmount(from.Next), Full - liquid.GetLiquidAmount(next)));
            if (amount <= 0)
            {
                return 0;
            }
            liquid.UpdateLiquidAmount(from.Next, -amount);
            liquid.UpdateLiquidAmount(next, amount);
            return amount;
        }
    }
}
