/*
 * Creature kinds differ here only in the action strategy each builds in GetStrategy, which decides
 * whether it walks, flies, swims or roams, and whether it hunts or stays peaceful. The hostile
 * kinds inherit HostileEntity's Create, which arms them with a melee attack when nothing else was
 * set. Every strategy gets the same three things: the main instance, the creature itself and its
 * Settings.
 */
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
    /// <summary>
    /// A walker that hunts the player; it strikes in melee unless a subclass arms it otherwise.
    /// </summary>
    public class HostileEntity : LivingCreature
    {
        public override void Create(IMainInstance mainInstance)
        {
            // Filled only while still null, so a behaviour assigned before Create is kept; it is
            // set before base.Create runs.
            if (AttackBehaviour == null)
            {
                AttackBehaviour = new MeleeAttackBehaviour();
            }
            base.Create(mainInstance);
        }

        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileWalkingStrategy<ChaseMeleeCreatureAction>(MainInstance, this, Settings);
        }
    }

    public class HostileFlyingEntity : HostileEntity
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileFlyingStrategy(MainInstance, this, Settings);
        }
    }

    /// <summary>
    /// A flyer that keeps its range and shoots its Ammo.
    /// </summary>
    public class HostileFlyingShootingEntity : HostileFlyingEntity
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileFlyingShootingStrategy(MainInstance, this, Settings);
        }
    }

    public class HostileSwimmingEntity : HostileEntity
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileSwimmingStrategy(MainInstance, this, Settings);
        }
    }

    /// <summary>
    /// Adds nothing of its own, so a boss walks, chases and fights as HostileEntity does.
    /// </summary>
    public class HostileBoss : HostileEntity
    {
    }

    /// <summary>
    /// The type argument picks the walking action; it must derive from CreatureAction and have a
    /// parameterless constructor.
    /// </summary>
    public class PeacefulWalkingEntity<TAction> : LivingCreature where TAction : CreatureAction, new()
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new PeacefulStrategy<TAction>(MainInstance, this, Settings);
        }
    }

    public class PeacefulFlyingEntity : LivingCreature
    {
        protected override ICreatureActionStrategy GetStrategy()
        {
            return new PeacefulStrategy<RoamFlyingCreatureAction>(MainInstance, this, Settings);
        }
    }
}
