using Terraria.Enums;

namespace WELDAZO.Terraria.Entities.Settings
{
    /// <summary>
    /// What a kind of creature is: its attack, size, movement, health and senses.
    /// </summary>
    public class EntitySettings
    {
        public EntityId EntityId;
        public AttackSettings Attack = new AttackSettings();
        public SizeSettings Size = new SizeSettings(1, 1);
        public MovementBaseData Movement = new MovementBaseData();
        public float MaxHealth = 10;
        public float WalkAnimationSpeed = 1;
        public float SearchRadius = 10;

        public static EntitySettings Get(EntityId entityId)
        {
            return new EntitySettings { EntityId = entityId };
        }
    }

    public class AttackSettings
    {
        public EntityAttackType BaseAttackType;
        /// <summary>
        /// Ticks between two attacks.
        /// </summary>
        public int AttackCooldown = 20;
        public float Damage = 1;
        public float Range = 1.5f;
    }

    public class MovementBaseData
    {
        public float WalkSpeed = 2;
        public float HorizontalFlySpeed = 2;
        public bool IsFlying;
        public bool IsSwimming;
        /// <summary>
        /// 0 takes the whole knockback, 1 or more none.
        /// </summary>
        public float KnockbackResistance;
    }
}
