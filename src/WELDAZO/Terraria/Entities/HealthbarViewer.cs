using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    /// <summary>
    /// The bar over a creature that shows its health over its max health.
    /// </summary>
    public class HealthbarViewer : MonoBehaviour
    {
        private ILivingCreatureStatsController _stats;

        public void Init(ILivingCreatureStatsController statsController)
        {
            _stats = statsController;
        }

        /// <summary>
        /// The bar's filled part, 0..1.
        /// </summary>
        public float Fill => _stats.Health / _stats.MaxHealth;
    }
}
