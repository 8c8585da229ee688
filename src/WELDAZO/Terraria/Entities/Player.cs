/*
 * Each tick the player passes whatever Input was last set to EntityController.Move, so its motion
 * comes only from that input; GetStrategy returns null, so it gets no creature strategy, and its
 * death is reported to GAController after the base death handling.
 */
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Entities.Strategies;

namespace WELDAZO.Terraria.Entities
{
    /// <summary>
    /// The user's character: it follows no strategy and moves by its Input each tick.
    /// </summary>
    public class Player : LivingCreature
    {
        public MovementUpdateData Input { get; set; }

        public override void Tick(long tick)
        {
            EntityController.Move(Input);
        }

        protected override void Die(ILivingCreature attacker, DamageType type, Vector2 hitDirection)
        {
            base.Die(attacker, type, hitDirection);
            GAController.Instance.SendPlayerDied(attacker.EntityId, type);
        }

        protected override ICreatureActionStrategy GetStrategy()
        {
            return null;
        }
    }
}
