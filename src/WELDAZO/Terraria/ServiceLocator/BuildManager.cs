using Terraria.Enums;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.ServiceLocator
{
    public class BuildManager
    {
        private readonly IMainInstance _mainInstance;

        public BuildManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }

        /// <summary>
        /// Clears one layer of a tile. There is no item drop in this build, so dropItem only tells
        /// what the caller wanted.
        /// </summary>
        public bool Destroy(IEntity who, bool dropItem, Vector2i worldPos, bool raiseTileChanged, bool updateMesh, ChunkletLayer layer)
        {
            return _mainInstance.World.UpdateBlock(worldPos, TileSet.Air, layer, raiseTileChanged, false, updateMesh);
        }
    }
}
