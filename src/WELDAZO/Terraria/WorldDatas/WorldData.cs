using System.Collections.Generic;
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    /// <summary>
    /// What a saved world keeps beside its tiles.
    /// </summary>
    public class WorldData
    {
        public int RandomSeed;
        public int WorldId;
        /// <summary>
        /// Liquid tiles that were still flowing when the world was saved.
        /// </summary>
        public List<Vector2i> UpdatedLiquids = new List<Vector2i>();
    }
}
