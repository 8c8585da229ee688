/*
 * Advances an entity through the tile grid one step at a time, applying gravity, jumps, cobweb
 * slowdown and tile collisions, and reports the result through events rather than moving the
 * entity itself. Both Move overloads end in Step: one runs on tick input and the movement data,
 * the other on a caller's velocity and the frame time. Vertical speed, ground and falling state
 * carry over between calls, so one entity's steps must come in order, and Reset clears that state.
 */
using System;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Movement
{
    /// <summary>
    /// Moves an entity over the tiles; speeds are in units a second.
    /// </summary>
    public class MovementController
    {
        private const float GRAVITY = 30f;
        private const float MAX_FALL_SPEED = 15f;
        private const float UMBRELLA_FALL_SPEED = 2f;
        private const float JUMP_SPEED = 10f;
        private const float SAFE_FALL_HEIGHT = 5f;
        private const float FALL_DAMAGE_PER_TILE = 10f;
        private const float COBWEB_SLOWDOWN = 0.2f;

        private readonly IMainInstance _mainInstance;
        private readonly IEntity _entity;
        private readonly SurroundingController _surroundingController;
        private readonly BoundsController _boundsController;
        private readonly MovementBaseData _movementBaseData;

        private float _verticalSpeed;
        private bool _isGrounded;
        private bool _isFalling;
        private float _fallStartY;

        public MovementController(IMainInstance mainInstance, IEntity entity, SurroundingController surroundingController,
            BoundsController boundsController, MovementBaseData movementBaseData)
        {
            _mainInstance = mainInstance;
            _entity = entity;
            _surroundingController = surroundingController;
            _boundsController = boundsController;
            _movementBaseData = movementBaseData;
        }

        /// <summary>
        /// Each event starts with an empty handler, so Step can raise it without a null check. The
        /// controller never writes TrPosition, so a PositionChanged handler has to apply the new
        /// position, or the next tick-based Move starts from the same spot.
        /// </summary>
        public event Action<Vector2, bool, Vector2i> PositionChanged = (position, collided, collisionPos) => { };
        public event Action<bool, float> FallingStateChanged = (isFalling, fallingDamage) => { };
        public event Action<bool> GroundStateChanged = isGrounded => { };

        public bool Enabled { get; set; }

        /// <summary>
        /// One tick's step. A walker's upward input is a jump; a swimmer out of water walks.
        /// </summary>
        public void Move(MovementUpdateData movementData)
        {
            if (!Enabled)
            {
                return;
            }
            // The cast is unchecked, so an entity that is not an ILivingCreature fails here.
            IEffectManager effects = ((ILivingCreature)_entity).EffectManager;
            MovementBaseData data = _movementBaseData;
            bool isFree = data.IsFlying || (data.IsSwimming && _surroundingController.IsInWater);
            float speed = (data.IsFlying ? data.HorizontalFlySpeed : data.WalkSpeed) + effects.MoveSpeedBonus;
            // For example, a walker with WalkSpeed 2, no bonus and both inputs at 1 gets
            // propulsion (2, 10): unless the entity is free to move up, vertical input is a jump
            // at JUMP_SPEED.
            Vector2 propulsion = new Vector2(movementData.HorizontalInput * speed, movementData.VerticalInput * (isFree ? speed : JUMP_SPEED));
            Step(_entity.TrPosition, propulsion, isFree, !isFree, effects.IsUmbrella, 1f / _mainInstance.UnityEvents.TicksInSecond);
        }

        /// <summary>
        /// One frame's step by a velocity. Without flying or swimming gravity pulls, unless the
        /// propulsion lifts (a jump only from the ground). The umbrella slows the fall and spares
        /// its damage.
        /// </summary>
        public void Move(Vector2 position, Vector2 propulsion, bool isFlying, bool isSwimming, bool isJumping, bool ignoreEnabled, bool isUmbrella)
        {
            if (Enabled || ignoreEnabled)
            {
                Step(position, propulsion, isFlying || isSwimming, isJumping, isUmbrella, Time.deltaTime);
            }
        }

        public void Reset()
        {
            _verticalSpeed = 0;
            _isGrounded = false;
            _isFalling = false;
        }

        private void Step(Vector2 position, Vector2 propulsion, bool isFree, bool isJumping, bool isUmbrella, float dt)
        {
            // With dt 0.02 and no lift, a speed of 0 becomes -0.6, and repeated steps stop at -15,
            // or at -2 with an umbrella. A walker that is not grounded gets no lift from upward
            // input, so it cannot jump in mid-air.
            _verticalSpeed = isFree || (propulsion.y > 0 && (!isJumping || _isGrounded))
                ? propulsion.y
                : Mathf.Max(_verticalSpeed - GRAVITY * dt, isUmbrella ? -UMBRELLA_FALL_SPEED : -MAX_FALL_SPEED);
            if (_surroundingController.IsInCobweb)
            {
                // Scaled after the vertical speed is set, so a cobweb shortens the distance moved
                // this step but not how fast gravity builds.
                dt *= COBWEB_SLOWDOWN;
            }
            Vector2 size = _entity.Bounds.size;
            bool collided = false;
            Vector2i collisionPos = Vector2i.Zero;
            Vector2i tile;

            float x = position.x + propulsion.x * dt;
            if (_boundsController.Collides(new Vector2(x, position.y), true, out tile))
            {
                collided = true;
                collisionPos = tile;
                // TrPosition is the bottom-left corner, so moving right puts the right edge at the
                // tile's left side, and otherwise the left edge goes to the tile's right side.
                x = propulsion.x > 0 ? tile.x - size.x : tile.x + 1;
            }

            float y = position.y + _verticalSpeed * dt;
            bool isGrounded = false;
            if (_boundsController.Collides(new Vector2(x, y), false, out tile))
            {
                // Landing is no collision; a head or a flyer's bump is.
                isGrounded = _verticalSpeed < 0;
                collided |= !isGrounded;
                collisionPos = isGrounded ? collisionPos : tile;
                y = isGrounded ? tile.y + 1 : tile.y - size.y;
                // Gravity runs even while standing, so each step hits the floor again, and that
                // keeps the entity grounded.
                _verticalSpeed = 0;
            }

            if (isGrounded != _isGrounded)
            {
                _isGrounded = isGrounded;
                GroundStateChanged(isGrounded);
            }
            bool isFalling = !isFree && !isGrounded && _verticalSpeed < 0;
            if (isFalling != _isFalling)
            {
                _isFalling = isFalling;
                if (isFalling)
                {
                    _fallStartY = position.y;
                }
                // Fall damage counts from where the fall began: falling from y 20 to 12 is 8
                // tiles, 3 beyond the safe 5, so 30 damage. The event also fires when a fall
                // starts, with 0.
                float damage = isFalling || isUmbrella ? 0 : Mathf.Max(0, _fallStartY - y - SAFE_FALL_HEIGHT) * FALL_DAMAGE_PER_TILE;
                FallingStateChanged(isFalling, damage);
            }
            PositionChanged(new Vector2(x, y), collided, collisionPos);
        }
    }
}
