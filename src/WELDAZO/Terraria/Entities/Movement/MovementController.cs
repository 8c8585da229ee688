using System;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Movement
{
    /// <summary>
    /// Moves an entity over the tiles.
    /// </summary>
    public class MovementController
    {
        private readonly IMainInstance _mainInstance;
        private readonly IEntity _entity;
        private readonly SurroundingController _surroundingController;
        private readonly BoundsController _boundsController;
        private readonly MovementBaseData _movementBaseData;

        public MovementController(IMainInstance mainInstance, IEntity entity, SurroundingController surroundingController,
            BoundsController boundsController, MovementBaseData movementBaseData)
        {
            _mainInstance = mainInstance;
            _entity = entity;
            _surroundingController = surroundingController;
            _boundsController = boundsController;
            _movementBaseData = movementBaseData;
        }

        public event Action<Vector2, bool, Vector2i> PositionChanged = (position, collided, collisionPos) => { };
        public event Action<bool, float> FallingStateChanged = (isFalling, fallingDamage) => { };
        public event Action<bool> GroundStateChanged = isGrounded => { };

        public bool Enabled { get; set; }

        public void Move(MovementUpdateData movementData)
        {
        }

        public void Move(Vector2 position, Vector2 propulsion, bool isFlying, bool isSwimming, bool isJumping, bool ignoreEnabled, bool isUmbrella)
        {
        }

        public void Reset()
        {
        }
    }
}
