using System;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Entities.Settings;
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
        protected MovementUpdateData MovementData;

        protected CreatureActionStrategy(IMainInstance mainInstance, LivingCreature entity, EntitySettings entitySettings)
        {
            MainInstance = mainInstance;
            Entity = entity;
            EntitySettings = entitySettings;
        }

        public ILivingCreature Target { get; protected set; }

        public abstract void ApplyStrategy(long tick);

        protected void SearchTarget()
        {
        }

        protected void ApplyRoamWithChase<TRoam, TChase>(long time, Action lostTarget)
            where TRoam : CreatureAction, new()
            where TChase : CreatureAction, new()
        {
        }

        protected void LostTarget()
        {
        }

        protected virtual void ApplyChase()
        {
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
        }
    }

    public class HostileSwimmingStrategy : CreatureActionStrategy
    {
        public HostileSwimmingStrategy(IMainInstance mainInstance, HostileEntity entity, EntitySettings entitySettings)
            : base(mainInstance, entity, entitySettings)
        {
        }

        public override void ApplyStrategy(long tick)
        {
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
        }
    }
}
