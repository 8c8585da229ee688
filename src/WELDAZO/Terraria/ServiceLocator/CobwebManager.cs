/*
 * Counts how often creatures move within each cobweb tile and destroys the cobweb once the count
 * reaches MovementsToTear.
 */
using System.Collections.Generic;
using Terraria.Enums;
using Utilities;

namespace WELDAZO.Terraria.ServiceLocator
{
    /// <summary>
    /// A cobweb tears after a creature has struggled in it a handful of times.
    /// </summary>
    public class CobwebManager
    {
        public const int MovementsToTear = 5;

        private readonly IMainInstance _mainInstance;
        private readonly Dictionary<Vector2i, int> _movements = new Dictionary<Vector2i, int>();

        public CobwebManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }

        public void MovementInCobweb(Vector2i worldPos)
        {
            // Positions that no longer hold a cobweb are ignored, and nothing is counted for them.
            if (_mainInstance.World.GetTileData(worldPos).TileId != ItemId.Cobweb)
            {
                return;
            }
            int count;
            _movements.TryGetValue(worldPos, out count);
            // A missing key reads as 0, so the first movement counts 1; with the limit of 5, the
            // fifth movement tears the cobweb.
            if (++count < MovementsToTear)
            {
                _movements[worldPos] = count;
                return;
            }
            // The count is dropped before destroying, so a new cobweb placed there starts from
            // zero.
            _movements.Remove(worldPos);
            _mainInstance.BuildManager.Destroy(null, false, worldPos, true, true, ChunkletLayer.Main);
        }
    }
}
