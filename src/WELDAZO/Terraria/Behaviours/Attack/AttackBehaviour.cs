using System.Collections.Generic;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Behaviours.Attack
{
    public interface IAttackBehaviour
    {
        void Attack(LivingCreature attacker, ILivingCreature target);
    }

    /// <summary>
    /// Plays the attack; at its launch a target still in reach takes the attack's damage.
    /// </summary>
    public class MeleeAttackBehaviour : IAttackBehaviour
    {
        private const float FORCE = 2f;

        public void Attack(LivingCreature attacker, ILivingCreature target)
        {
            attacker.EntityController.Attack(target, () =>
            {
                if (IsInReach(attacker, target))
                {
                    ((LivingCreature)target).Hit(attacker, attacker.ItemInHand, attacker.AttackSettings.Damage, DamageType.Melee,
                        target.Bounds.center - attacker.Bounds.center, FORCE);
                }
            });
        }

        /// <summary>
        /// The target's box meets the attacker's box grown by half the range on each side.
        /// </summary>
        public static bool IsInReach(LivingCreature attacker, ILivingCreature target)
        {
            float range = attacker.AttackSettings.Range;
            return new Bounds(attacker.Bounds.center, attacker.Bounds.size + new Vector3(range, range)).Intersects(target.Bounds);
        }
    }

    /// <summary>
    /// Plays the attack; at its launch the attacker's Ammo flies toward the target.
    /// </summary>
    public class RangedAttackBehaviour : IAttackBehaviour
    {
        public void Attack(LivingCreature attacker, ILivingCreature target)
        {
            attacker.EntityController.Attack(target, () => attacker.MainInstance.EntityRegistry.Projectiles.Fire(attacker, target));
        }
    }

    public class Projectile
    {
        public LivingCreature Attacker;
        public Item Ammo;
        public Vector2 Position;
        /// <summary>
        /// Units a second.
        /// </summary>
        public Vector2 Velocity;
    }

    /// <summary>
    /// The creatures' shots in flight: each tick they fly on, stop at a collider tile and hit the
    /// living player when they reach its box.
    /// </summary>
    public class Projectiles
    {
        private const float SPEED = 15f;
        private const float FORCE = 1f;

        private readonly IMainInstance _mainInstance;

        public Projectiles(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }

        public List<Projectile> InFlight { get; } = new List<Projectile>();

        /// <summary>
        /// Shoots the attacker's Ammo from its centre toward the target's.
        /// </summary>
        public void Fire(LivingCreature attacker, ILivingCreature target)
        {
            Vector2 from = attacker.Bounds.center;
            InFlight.Add(new Projectile
            {
                Attacker = attacker,
                Ammo = attacker.Ammo,
                Position = from,
                Velocity = ((Vector2)target.Bounds.center - from).normalized * SPEED
            });
        }

        public void Tick()
        {
            Player player = _mainInstance.EntityRegistry.Player;
            foreach (Projectile projectile in InFlight.ToArray())
            {
                projectile.Position += projectile.Velocity / _mainInstance.UnityEvents.TicksInSecond;
                if (player != null && player.StatsController.IsAlive && player.Bounds.Contains(projectile.Position))
                {
                    InFlight.Remove(projectile);
                    player.Hit(projectile.Attacker, projectile.Ammo, projectile.Ammo.Damage, DamageType.Projectile, projectile.Velocity.normalized, FORCE);
                }
                else if (_mainInstance.World.GetTileData(projectile.Position.ToV2i()).TileSettings(ChunkletLayer.Main).IsCollider)
                {
                    InFlight.Remove(projectile);
                }
            }
        }
    }
}
