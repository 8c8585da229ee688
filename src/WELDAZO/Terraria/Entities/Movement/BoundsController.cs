using UnityEngine;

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
    }
}
