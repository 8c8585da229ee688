using UnityEngine;
using Utilities;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Helpers;

namespace WELDAZO.Terraria.Entities.Actions
{
    /// <summary>
    /// One thing a creature does over several ticks, such as roaming or chasing. Each tick Step sets
    /// the movement input that its strategy passes to EntityController.Move.
    /// </summary>
    public abstract class CreatureAction
    {
        protected LivingCreature Entity;
        protected ILivingCreature Target;
        protected long StartTime;

        public static T Get<T>() where T : CreatureAction, new()
        {
            return new T();
        }

        public virtual void PlayOnCreature(LivingCreature entity, ILivingCreature target, long time, ref MovementUpdateData movementData)
        {
            Entity = entity;
            Target = target;
            StartTime = time;
            movementData = new MovementUpdateData();
        }

        public abstract void Step(long time, ref MovementUpdateData movementData);

        /// <summary>
        /// A collider tile a quarter unit that way (a unit vector on one axis), or for a swimmer no
        /// water there.
        /// </summary>
        protected bool IsBlocked(Vector2 direction)
        {
            Bounds bounds = Entity.Bounds;
            Vector2 edge = new Vector2(bounds.center.x + direction.x * (bounds.extents.x + 0.25f), bounds.center.y + direction.y * (bounds.extents.y + 0.25f));
            return Entity.EntityController.BoundsController.Collides(Entity.TrPosition + direction * 0.25f, direction.x != 0, out _)
                || Entity.MovementBaseData.IsSwimming && !Entity.MainInstance.World.GetTileData(edge.ToV2i()).ContainsWater();
        }

        /// <summary>
        /// Heads by the offset: a walker moves on x and jumps at a wall; a flyer or swimmer moves on
        /// both axes, a swimmer only where there is water.
        /// </summary>
        protected void Head(Vector2 offset, ref MovementUpdateData movementData)
        {
            MovementBaseData data = Entity.MovementBaseData;
            float x = Mathf.Clamp(offset.x, -1, 1);
            float y = Mathf.Clamp(offset.y, -1, 1);
            bool isBlocked = x != 0 && IsBlocked(new Vector2(Mathf.Sign(x), 0));
            movementData.HorizontalInput = isBlocked && data.IsSwimming ? 0 : x;
            if (data.IsFlying || data.IsSwimming)
            {
                movementData.VerticalInput = data.IsSwimming && y != 0 && IsBlocked(new Vector2(0, Mathf.Sign(y))) ? 0 : y;
            }
            else
            {
                movementData.VerticalInput = isBlocked ? 1 : 0;
            }
        }
    }

    /// <summary>
    /// Walks one way for three seconds and pauses for one; turns at a wall.
    /// </summary>
    public class RoamCreatureAction : CreatureAction
    {
        private const int WALK_TICKS = 60;
        private const int PAUSE_TICKS = 20;

        private float _direction = 1;

        public override void Step(long time, ref MovementUpdateData movementData)
        {
            if (IsBlocked(new Vector2(_direction, 0)))
            {
                _direction = -_direction;
            }
            bool isPaused = (time - StartTime) % (WALK_TICKS + PAUSE_TICKS) >= WALK_TICKS;
            movementData.HorizontalInput = isPaused ? 0 : _direction;
            movementData.VerticalInput = isPaused ? 0 : Vertical(time);
        }

        protected virtual float Vertical(long time)
        {
            return 0;
        }
    }

    /// <summary>
    /// Roams, rising and sinking in turns of two seconds.
    /// </summary>
    public class RoamFlyingCreatureAction : RoamCreatureAction
    {
        protected override float Vertical(long time)
        {
            return (time - StartTime) / 40 % 2 == 0 ? 0.5f : -0.5f;
        }
    }

    /// <summary>
    /// Goes to the target and strikes in reach once the cooldown has passed.
    /// </summary>
    public class ChaseMeleeCreatureAction : CreatureAction
    {
        private long _nextAttack;

        public override void Step(long time, ref MovementUpdateData movementData)
        {
            bool isInReach = MeleeAttackBehaviour.IsInReach(Entity, Target);
            Head(isInReach ? Vector2.zero : (Vector2)(Target.Bounds.center - Entity.Bounds.center), ref movementData);
            if (isInReach && time >= _nextAttack)
            {
                Entity.AttackBehaviour.Attack(Entity, Target);
                _nextAttack = time + Entity.AttackSettings.AttackCooldown;
            }
        }
    }

    /// <summary>
    /// Keeps within its range of the target and shoots when in range and sight once the cooldown
    /// has passed.
    /// </summary>
    public class ChaseRangedCreatureAction : CreatureAction
    {
        private long _nextAttack;

        public override void Step(long time, ref MovementUpdateData movementData)
        {
            Vector2 offset = Target.Bounds.center - Entity.Bounds.center;
            float range = Entity.AttackSettings.Range;
            Head(Goal(offset, range), ref movementData);
            if (time >= _nextAttack && offset.magnitude <= range && Entity.EntityController.CanReachTarget(Target.Bounds))
            {
                Entity.AttackBehaviour.Attack(Entity, Target);
                _nextAttack = time + Entity.AttackSettings.AttackCooldown;
            }
        }

        /// <summary>
        /// Which way to go: nearer beyond 0.8 of the range, away within 0.4 of it.
        /// </summary>
        protected virtual Vector2 Goal(Vector2 offset, float range)
        {
            float distance = Mathf.Abs(offset.x);
            return new Vector2(distance > range * 0.8f ? offset.x : distance < range * 0.4f ? -offset.x : 0, 0);
        }
    }

    /// <summary>
    /// Flies to a point four units above the target and 0.6 of the range to its side.
    /// </summary>
    public class ChaseRangedFlyingCreatureAction : ChaseRangedCreatureAction
    {
        protected override Vector2 Goal(Vector2 offset, float range)
        {
            return new Vector2(offset.x - Mathf.Sign(offset.x) * range * 0.6f, offset.y + 4);
        }
    }

    /// <summary>
    /// Goes away from the lava around the creature for a second, then ends.
    /// </summary>
    public class GoFromHazardAction : CreatureAction
    {
        private const int DURATION_TICKS = 20;

        private float _direction;

        public override void PlayOnCreature(LivingCreature entity, ILivingCreature target, long time, ref MovementUpdateData movementData)
        {
            base.PlayOnCreature(entity, target, time, ref movementData);
            Bounds bounds = entity.Bounds;
            float side = 0;
            for (int x = Mathf.FloorToInt(bounds.min.x) - 1; x <= Mathf.CeilToInt(bounds.max.x); x++)
            {
                for (int y = Mathf.FloorToInt(bounds.min.y) - 1; y <= Mathf.CeilToInt(bounds.max.y); y++)
                {
                    if (entity.MainInstance.World.GetTileData(new Vector2i(x, y)).ContainsLava())
                    {
                        side += x + 0.5f - bounds.center.x;
                    }
                }
            }
            _direction = side > 0 ? -1 : 1;
        }

        public override void Step(long time, ref MovementUpdateData movementData)
        {
            if (time - StartTime >= DURATION_TICKS)
            {
                Entity.ActiveAction = null;
                movementData = new MovementUpdateData();
                return;
            }
            Head(new Vector2(_direction, 1), ref movementData);
        }
    }
}
