using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.Entities.Movement
{
    /// <summary>
    /// Keeps what the tiles around an entity are.
    /// </summary>
    public class SurroundingController
    {
        private readonly IEntity _entity;
        private readonly IMainInstance _mainInstance;

        public SurroundingController(IEntity entity, IMainInstance mainInstance)
        {
            _entity = entity;
            _mainInstance = mainInstance;
        }

        /// <summary>
        /// The tile at the entity's position (its bottom-left corner) is a cobweb.
        /// </summary>
        public bool IsInCobweb { get; private set; }
        /// <summary>
        /// The tile at the entity's centre holds water.
        /// </summary>
        public bool IsInWater { get; private set; }
        /// <summary>
        /// A tile in the box or next to it holds lava.
        /// </summary>
        public bool IsBesideLava { get; private set; }

        public void UpdateBlocks(Vector2 position)
        {
            Vector2 size = _entity.Bounds.size;
            IsInCobweb = Tile(position.ToV2i()).TileId == ItemId.Cobweb;
            IsInWater = Tile((position + size / 2).ToV2i()).ContainsWater();
            IsBesideLava = false;
            for (int x = Mathf.FloorToInt(position.x) - 1; x <= Mathf.CeilToInt(position.x + size.x); x++)
            {
                for (int y = Mathf.FloorToInt(position.y) - 1; y <= Mathf.CeilToInt(position.y + size.y); y++)
                {
                    IsBesideLava |= Tile(new Vector2i(x, y)).ContainsLava();
                }
            }
        }

        /// <summary>
        /// A changed tile in the box or next to it renews what is kept.
        /// </summary>
        public void UpdateTile(Vector2i worldPosition)
        {
            Bounds around = new Bounds(_entity.Bounds.center, _entity.Bounds.size + new Vector3(3, 3));
            if (around.Contains(new Vector3(worldPosition.x + 0.5f, worldPosition.y + 0.5f)))
            {
                UpdateBlocks(_entity.TrPosition);
            }
        }

        public bool IsCollider(Vector2i worldPosition)
        {
            return Tile(worldPosition).TileSettings(ChunkletLayer.Main).IsCollider;
        }

        private TileData Tile(Vector2i worldPosition)
        {
            return _mainInstance.World.GetTileData(worldPosition);
        }
    }
}
