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

        public void Dispose()
        {
            SetActive(false);
        }
    }
}
