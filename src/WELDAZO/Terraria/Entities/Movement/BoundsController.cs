using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Movement
{
    /// <summary>
    /// Tests an entity's box against the collider tiles.
    /// </summary>
    public class BoundsController
    {
        private readonly SurroundingController _surroundingController;
        private readonly float _collisionDistance;
        private readonly Bounds _bounds;

        public BoundsController(SurroundingController surroundingController, float collisionDistance, Bounds bounds)
        {
            _surroundingController = surroundingController;
            _collisionDistance = collisionDistance;
            _bounds = bounds;
        }

        /// <summary>
        /// Finds a collider tile in the box whose bottom-left corner is at position. The box is narrowed
        /// by the collision distance across the move, so a wall beside a faller or the floor under a
        /// walker does not stop it.
        /// </summary>
        public bool Collides(Vector2 position, bool isHorizontalMove, out Vector2i tile)
        {
            float dx = isHorizontalMove ? 0 : _collisionDistance;
            float dy = isHorizontalMove ? _collisionDistance : 0;
            for (int x = Mathf.FloorToInt(position.x + dx); x < Mathf.CeilToInt(position.x + _bounds.size.x - dx); x++)
            {
                for (int y = Mathf.FloorToInt(position.y + dy); y < Mathf.CeilToInt(position.y + _bounds.size.y - dy); y++)
                {
                    tile = new Vector2i(x, y);
                    if (_surroundingController.IsCollider(tile))
                    {
                        return true;
                    }
                }
            }
            tile = Vector2i.Zero;
            return false;
        }
    }
}
