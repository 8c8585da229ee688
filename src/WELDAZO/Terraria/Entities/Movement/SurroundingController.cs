using UnityEngine;
using Utilities;
using WELDAZO.Terraria.ServiceLocator;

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

        public bool IsInCobweb { get; private set; }

        public void UpdateBlocks(Vector2 position)
        {
        }

        public void UpdateTile(Vector2i worldPosition)
        {
        }
    }
}
