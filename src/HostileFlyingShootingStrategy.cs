/*
 * Runs a hostile flying entity once per tick: a dead entity drops its action, and a live one looks
 * for a target, roams or chases through the base class, then starts a ranged chase.
 */
using System;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Entities.Statistics;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Random = UnityEngine.Random;

public class HostileFlyingShootingStrategy : HostileFlyingStrategy
{
    public HostileFlyingShootingStrategy(
        IMainInstance mainInstance, WELDAZO.Terraria.Entities.HostileEntity entity, EntitySettings entitySettings)
        : base(mainInstance, entity, entitySettings)
    {
    }
    
    public override void ApplyStrategy(long tick)
    {
        if (!Entity.StatsController.IsAlive)
        {
            // With no active action, a dead entity stops acting, and the early return skips
            // targeting.
            Entity.ActiveAction = null;
            return;
        }

        SearchTarget();
        ApplyRoamWithChase<RoamFlyingCreatureAction, ChaseRangedFlyingCreatureAction>(
            MainInstance.UnityEvents.Time, LostTarget);
        // Runs last, so it can replace the action the roam step set this tick.
        ApplyChase();
    }

    protected override void ApplyChase()
    {
        // The type checks stop a running ranged chase from restarting every tick and let a hazard
        // escape finish first.
        if (Target != null
            && Target.StatsController.IsAlive
            && !(Entity.ActiveAction is ChaseRangedFlyingCreatureAction)
            && !(Entity.ActiveAction is GoFromHazardAction))
        {
            ChaseRangedFlyingCreatureAction chaseRangedFlying = CreatureAction.Get<ChaseRangedFlyingCreatureAction>();
            Entity.ActiveAction = chaseRangedFlying;
            chaseRangedFlying.PlayOnCreature(Entity, Target, MainInstance.UnityEvents.Time, ref MovementData);
        }
    }
}
