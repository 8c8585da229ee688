/*
 * Health starts full at the given maximum, and damage lowers it, clamped at zero, so IsAlive turns
 * false once damage reaches the remaining health. Example: 10 health taking 15 leaves 0.
 */
namespace WELDAZO.Terraria.Entities.Statistics
{
    /// <summary>
    /// A creature's health.
    /// </summary>
    public class StatsController : ILivingCreatureStatsController
    {
        public StatsController(float maxHealth)
        {
            MaxHealth = maxHealth;
            Health = maxHealth;
        }

        public bool IsAlive => Health > 0;
        public float Health { get; private set; }
        public float MaxHealth { get; }

        /// <summary>
        /// Lowers the health, never below 0.
        /// </summary>
        public void TakeDamage(float damage)
        {
            Health = System.Math.Max(0, Health - damage);
        }
    }
}
