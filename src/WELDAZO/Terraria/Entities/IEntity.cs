/*
 * Contracts that movement and combat code read from any entity, with living creatures adding
 * attack settings, stats and status effects.
 */
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities.Settings;

namespace WELDAZO.Terraria.Entities
{
    public interface IEntity
    {
        EntityId EntityId { get; }
        /// <summary>
        /// The bottom-left corner of the entity in world units.
        /// </summary>
        Vector2 TrPosition { get; set; }
        Bounds Bounds { get; }
        MovementBaseData MovementBaseData { get; }
    }

    /// <summary>
    /// MovementController casts its entity to this interface to read EffectManager, so anything it
    /// moves must implement it.
    /// </summary>
    public interface ILivingCreature : IEntity
    {
        AttackSettings AttackSettings { get; }
        ILivingCreatureStatsController StatsController { get; }
        IEffectManager EffectManager { get; }
        float WalkAnimationSpeed { get; }
    }

    public interface ILivingCreatureStatsController
    {
        bool IsAlive { get; }
        float Health { get; }
        float MaxHealth { get; }
    }
}
