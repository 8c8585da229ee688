using UnityEngine;

namespace WELDAZO.Terraria.Particles
{
    /// <summary>
    /// A pooled particle effect.
    /// </summary>
    public class ParticlesGO : MonoBehaviour
    {
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Gives the particles back to the pool.
        /// </summary>
        public void Dispose()
        {
            SetActive(false);
            transform.SetParent(null, false);
        }
    }
}
