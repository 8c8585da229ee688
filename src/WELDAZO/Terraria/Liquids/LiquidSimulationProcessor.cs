using System.Collections.Generic;
using Utilities;

namespace WELDAZO.Terraria.Liquids
{
    /// <summary>
    /// Runs the liquid rules over the repository's cells.
    /// </summary>
    public class LiquidSimulationProcessor
    {
        private readonly LiquidCellRepository _repository;

        public LiquidSimulationProcessor(IWorldAccessor accessor)
        {
            _repository = new LiquidCellRepository(accessor);
        }

        public void Tick()
        {
        }

        public void UpdateWater(Vector2i worldPos, bool containsLiquid)
        {
        }

        public void SetLiquidsFromsave(List<Vector2i> liquids)
        {
        }

        public void CheckChunk(int worldX, int width)
        {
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
    }
}
