using System.Collections.Generic;
using UnityEngine;

namespace WELDAZO.Terraria.Particles
{
    /// <summary>
    /// Throws a dead creature's pieces apart.
    /// </summary>
    public class ExplodingCorpseController
    {
        public void StartExploding(Vector2 hitDirection, List<Anima2D.SpriteMeshInstance> spriteMeshes)
        {
        }
    }
}
