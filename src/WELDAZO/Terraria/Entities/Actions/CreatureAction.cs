using WELDAZO.Terraria.Entities.Movement;

namespace WELDAZO.Terraria.Entities.Actions
{
    /// <summary>
    /// One thing a creature does over several ticks, such as roaming or chasing.
    /// </summary>
    public abstract class CreatureAction
    {
        public static T Get<T>() where T : CreatureAction, new()
        {
            return new T();
        }

        public virtual void PlayOnCreature(LivingCreature entity, ILivingCreature target, long time, ref MovementUpdateData movementData)
        {
        }
    }

    public class RoamCreatureAction : CreatureAction
    {
    }

    public class RoamFlyingCreatureAction : RoamCreatureAction
    {
    }

    public class ChaseMeleeCreatureAction : CreatureAction
    {
    }

    public class ChaseRangedCreatureAction : CreatureAction
    {
    }

    public class ChaseRangedFlyingCreatureAction : ChaseRangedCreatureAction
    {
    }

    public class GoFromHazardAction : CreatureAction
    {
    }
}
