/*
 * Each tick a concrete strategy may first look for the player as a target, then ApplyRoamWithChase
 * picks one CreatureAction for the creature, steps it and moves the creature. Fleeing nearby lava
 * comes first, then roaming without a target or chasing with one. The chosen action writes into
 * the shared MovementData, which then goes to the entity controller's Move. The swimming strategy
 * also requires the target to be in water, and the peaceful one never searches.
 */
using System;
using UnityEngine;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities.Strategies
{
    public interface ICreatureActionStrategy
    {
        void ApplyStrategy(long tick);
    }

    /// <summary>
    /// What a creature does each tick: finds its target, roams without one and chases with one.
    /// </summary>
    public abstract class CreatureActionStrategy : ICreatureActionStrategy
    {
        protected readonly IMainInstance MainInstance;
        protected readonly LivingCreature Entity;
        protected readonly EntitySettings EntitySettings;
        /// <summary>
        /// Passed by ref to PlayOnCreature and Step, then to Move; as a field it carries over
        /// between ticks unless an action overwrites it.
        /// </summary>
        protected MovementUpdateData MovementData;

        protected CreatureActionStrategy(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings)
        {
            MainInstance = mainInstance;
            Entity = entity;
            EntitySettings = entitySettings;
        }

        public ILivingCreature Target { get; protected set; }

        public abstract void ApplyStrategy(long tick);

        /// <summary>
        /// Takes the player as the target once it is seen.
        /// </summary>
        protected void SearchTarget()
        {
            Player player = MainInstance.EntityRegistry.Player;
            // A target already held is kept; in the shown code this is the only place Target is
            // set to a creature, and Sees must accept the registered player first.
            if (Target == null && player != null && Sees(player))
            {
                Target = player;
            }
        }

        /// <summary>
        /// Drops a target no longer seen through lostTarget, then keeps or starts a move from lava,
        /// else TRoam without a target or TChase with one; steps the action and moves the creature.
        /// </summary>
        protected void ApplyRoamWithChase<TRoam, TChase>(long time, Action lostTarget)
            where TRoam : CreatureAction, new()
            where TChase : CreatureAction, new()
        {
            // The check runs before an action is chosen, and every shown strategy passes
            // LostTarget, so losing sight switches to roaming in this same tick.
            if (Target != null && !Sees(Target))
            {
                lostTarget();
            }
            CreatureAction action = Entity.ActiveAction;
            // None of these branches replaces an active GoFromHazardAction, even after
            // IsBesideLava turns false; only lava can interrupt a roam or chase.
            if (Entity.EntityController.SurroundingController.IsBesideLava && !(action is GoFromHazardAction))
            {
                Play<GoFromHazardAction>(time);
            }
            else if (Target == null && !(action is TRoam) && !(action is GoFromHazardAction))
            {
                // Starts roaming only when not already roaming, so a running roam action is not
                // restarted every tick.
                Play<TRoam>(time);
            }
            else if (Target != null && !(action is TChase) && !(action is GoFromHazardAction))
            {
                // Replacing a roam with a chase hands the current Target to the new action through
                // Play.
                Play<TChase>(time);
            }
            // With no ActiveAction no step runs, and Move still gets the MovementData left from
            // earlier ticks.
            Entity.ActiveAction?.Step(time, ref MovementData);
            Entity.EntityController.Move(MovementData);
        }

        /// <summary>
        /// Forgets the target; roaming then takes over from the chase.
        /// </summary>
        protected void LostTarget()
        {
            Target = null;
        }

        protected virtual void ApplyChase()
        {
        }

        /// <summary>
        /// Alive, within the search radius and with no collider tile in between.
        /// </summary>
        protected virtual bool Sees(ILivingCreature target)
        {
            // IsAlive is checked first, so a dead target fails regardless of distance. The
            // distance is between bounds centres: centres at (0,0) and (3,4) are 5 apart and pass
            // with SearchRadius 5, if CanReachTarget also agrees.
            return target.StatsController.IsAlive
                && Vector2.Distance(target.Bounds.center, Entity.Bounds.center) <= EntitySettings.SearchRadius
                && Entity.EntityController.CanReachTarget(target.Bounds);
        }

        private void Play<T>(long time) where T : CreatureAction, new()
        {
            // The action is set as ActiveAction before PlayOnCreature, so the creature already
            // holds it while it starts.
            T action = CreatureAction.Get<T>();
            Entity.ActiveAction = action;
            action.PlayOnCreature(Entity, Target, time, ref MovementData);
        }
    }

    public class HostileWalkingStrategy<TChase> : CreatureActionStrategy where TChase : CreatureAction, new()
    {
        public HostileWalkingStrategy(IMainInstance mainInstance, HostileEntity entity, EntitySettings entitySettings)
            : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
            SearchTarget();
            // Searching first lets a newly seen player start a chase within the same tick.
            ApplyRoamWithChase<RoamCreatureAction, TChase>(tick, LostTarget);
        }
    }

    public class HostileFlyingStrategy : CreatureActionStrategy
    {
        public HostileFlyingStrategy(IMainInstance mainInstance, HostileEntity entity, EntitySettings entitySettings)
            : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
            SearchTarget();
            // Flying creatures always chase with ChaseMeleeCreatureAction.
            ApplyRoamWithChase<RoamFlyingCreatureAction, ChaseMeleeCreatureAction>(tick, LostTarget);
        }
    }

    /// <summary>
    /// Hunts only a target in water; its moves keep it in water.
    /// </summary>
    public class HostileSwimmingStrategy : HostileWalkingStrategy<ChaseMeleeCreatureAction>
    {
        public HostileSwimmingStrategy(IMainInstance mainInstance, HostileEntity entity, EntitySettings entitySettings)
            : base(mainInstance, entity, entitySettings)
        {
        }

        protected override bool Sees(ILivingCreature target)
        {
            // The tile at the target's bounds centre must hold water, so a target leaving the
            // water fails Sees and is dropped at the next ApplyRoamWithChase.
            return base.Sees(target) && MainInstance.World.GetTileData(target.Bounds.center.ToV2i()).ContainsWater();
        }
    }

    public class PeacefulStrategy<TRoam> : CreatureActionStrategy where TRoam : CreatureAction, new()
    {
        public PeacefulStrategy(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings)
            : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
            // Without SearchTarget, Target stays null, so TRoam fills both type parameters and the
            // chase branch is never taken.
            ApplyRoamWithChase<TRoam, TRoam>(tick, LostTarget);
        }
    }
}
