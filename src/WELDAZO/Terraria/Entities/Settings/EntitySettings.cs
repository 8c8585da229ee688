/*
 * Builds the fixed stats of each creature kind from one table: Get matches an EntityId to a row of
 * plain numbers, and Row turns that row into attack, size, movement, health and search settings.
 * Every call builds new objects, so a caller may change what it gets without touching other
 * creatures. AttackSettings and MovementBaseData are the plain holders Row fills;
 * MovementController reads the latter.
 */
using System;
using Terraria.Enums;
using static Terraria.Enums.EntityAttackType;

namespace WELDAZO.Terraria.Entities.Settings
{
    /// <summary>
    /// What a kind of creature is: its attack, size, movement, health and senses.
    /// </summary>
    public class EntitySettings
    {
        public EntityId EntityId;
        public AttackSettings Attack;
        public SizeSettings Size;
        public MovementBaseData Movement;
        public float MaxHealth;
        public float WalkAnimationSpeed;
        public float SearchRadius;

        /// <summary>
        /// Lets a row name one way of moving; Row turns it into the IsFlying and IsSwimming flags,
        /// and Walks leaves both false.
        /// </summary>
        private enum Way
        {
            Walks,
            Flies,
            Swims
        }

        public static EntitySettings Get(EntityId entityId)
        {
            // Reading a row: Zombie attacks in melee every 20 ticks for 10 damage within 1.5, is 1
            // by 2 in size, walks at 2, has knockback resistance 0.3 and 60 health, animates at 1
            // and has search radius 16. Player's search radius is 0.
            EntitySettings settings = entityId switch
            {
                // Columns: attack type, cooldown (ticks), damage, range, width, height, speed, way, knockback
                // resistance, max health, walk animation speed, search radius.
                EntityId.Player => Row(Melee, 10, 10, 1.5f, 1, 2, 5, Way.Walks, 0, 100, 1, 0),
                EntityId.Zombie => Row(Melee, 20, 10, 1.5f, 1, 2, 2, Way.Walks, 0.3f, 60, 1, 16),
                EntityId.Skeleton => Row(Ranged, 40, 8, 12, 1, 2, 2.5f, Way.Walks, 0.2f, 50, 1, 20),
                EntityId.ArmoredSkeleton => Row(Melee, 20, 18, 1.5f, 1, 2, 2, Way.Walks, 0.6f, 120, 1, 16),
                EntityId.Imp => Row(Ranged, 40, 10, 10, 1, 1.5f, 3, Way.Walks, 0.2f, 45, 1.2f, 18),
                EntityId.FireImp => Row(Ranged, 30, 14, 10, 1, 1.5f, 3, Way.Walks, 0.3f, 60, 1.2f, 18),
                EntityId.Demon => Row(Ranged, 50, 20, 14, 2, 2, 3, Way.Flies, 0.5f, 150, 1, 24),
                EntityId.Spawn => Row(Ranged, 40, 10, 10, 1, 1, 2, Way.Walks, 0.2f, 40, 1, 16),
                EntityId.SpickedSlimeDesert or EntityId.SpickedSlimeJungle or EntityId.SpickedSlimeSnow
                    => Row(Ranged, 40, 8, 8, 1, 1, 1.5f, Way.Walks, 0.1f, 35, 1, 14),
                EntityId.WizardOfFire or EntityId.WizardOfCold or EntityId.WizardOfPoison
                    => Row(Ranged, 50, 16, 14, 1, 2, 2, Way.Walks, 0.2f, 70, 1, 22),
                EntityId.SpiderBlack => Row(Melee, 15, 8, 1.5f, 1.5f, 1, 4, Way.Walks, 0.1f, 40, 1.5f, 16),
                EntityId.SpiderBrown => Row(Melee, 15, 10, 1.5f, 1.5f, 1, 4, Way.Walks, 0.1f, 45, 1.5f, 16),
                EntityId.AirWhelp => Row(Melee, 20, 12, 1.5f, 1.5f, 1, 4, Way.Flies, 0.2f, 50, 1, 20),
                EntityId.Bat => Row(Melee, 15, 6, 1.2f, 1, 1, 5, Way.Flies, 0, 25, 1.5f, 18),
                EntityId.FlyingBug => Row(Melee, 15, 5, 1.2f, 1, 1, 4, Way.Flies, 0, 20, 1.5f, 14),
                EntityId.FlyingInsect => Row(Ranged, 40, 8, 10, 1, 1, 3.5f, Way.Flies, 0.1f, 30, 1.5f, 18),
                EntityId.Crow => Row(Melee, 20, 0, 0, 1, 1, 3, Way.Flies, 0, 10, 1, 0),
                EntityId.Heartmob => Row(Melee, 20, 0, 0, 1, 1, 1.5f, Way.Walks, 0, 20, 1, 0),
                EntityId.Hound => Row(Melee, 20, 25, 2, 3, 2, 5, Way.Walks, 0.8f, 500, 1.5f, 30),
                EntityId.Bug => Row(Melee, 20, 0, 0, 1, 0.5f, 1, Way.Walks, 0, 5, 1.5f, 0),
                EntityId.Butterfly => Row(Melee, 20, 0, 0, 1, 1, 2, Way.Flies, 0, 5, 1, 0),
                EntityId.Chicken => Row(Melee, 20, 0, 0, 1, 1, 1.5f, Way.Walks, 0, 15, 1.2f, 0),
                EntityId.Cow => Row(Melee, 20, 0, 0, 2, 1.5f, 1.2f, Way.Walks, 0.3f, 40, 0.8f, 0),
                EntityId.Pig => Row(Melee, 20, 0, 0, 1.5f, 1, 1.5f, Way.Walks, 0.2f, 30, 1, 0),
                EntityId.Rabbit => Row(Melee, 20, 0, 0, 1, 1, 3, Way.Walks, 0, 10, 1.5f, 0),
                EntityId.Sheep => Row(Melee, 20, 0, 0, 1.5f, 1.5f, 1.2f, Way.Walks, 0.2f, 30, 0.8f, 0),
                EntityId.Worm => Row(Melee, 20, 0, 0, 1, 0.5f, 0.8f, Way.Walks, 0, 5, 1, 0),
                EntityId.Piranha => Row(Melee, 15, 8, 1.2f, 1, 1, 4, Way.Swims, 0.1f, 30, 1.5f, 12),
                EntityId.Shark => Row(Melee, 25, 20, 1.5f, 3, 1.5f, 5, Way.Swims, 0.5f, 120, 1, 16),
                EntityId.Golem => Row(Melee, 30, 25, 1.8f, 2, 3, 1.5f, Way.Walks, 0.9f, 300, 0.8f, 16),
                EntityId.SnowMan => Row(Melee, 20, 12, 1.5f, 1, 2, 2, Way.Walks, 0.3f, 80, 1, 16),
                EntityId.SwampThing => Row(Melee, 20, 15, 1.5f, 1, 2, 2, Way.Walks, 0.4f, 100, 1, 16),
                EntityId.Werewolf => Row(Melee, 15, 18, 1.5f, 1, 2, 4, Way.Walks, 0.4f, 120, 1.5f, 20),
                _ => throw new ArgumentOutOfRangeException(nameof(entityId))
            };
            // Row leaves EntityId unset, so it is filled in here for every row. This includes the
            // shared rows, where the three slimes or the three wizards use one row and differ only
            // in this field.
            settings.EntityId = entityId;
            return settings;
        }

        /// <summary>
        /// Movement gets one speed for both walking and flying; attack type, cooldown, damage and
        /// range go into AttackSettings, and width and height go to SizeSettings in that order.
        /// </summary>
        private static EntitySettings Row(EntityAttackType attackType, int cooldown, float damage, float range, float width,
            float height, float speed, Way way, float knockbackResistance, float maxHealth, float walkAnimationSpeed, float searchRadius)
        {
            return new EntitySettings
            {
                Attack = new AttackSettings { BaseAttackType = attackType, AttackCooldown = cooldown, Damage = damage, Range = range },
                Size = new SizeSettings(width, height),
                Movement = new MovementBaseData { WalkSpeed = speed, HorizontalFlySpeed = speed, IsFlying = way == Way.Flies,
                    IsSwimming = way == Way.Swims, KnockbackResistance = knockbackResistance },
                MaxHealth = maxHealth,
                WalkAnimationSpeed = walkAnimationSpeed,
                SearchRadius = searchRadius
            };
        }
    }

    public class AttackSettings
    {
        /// <summary>
        /// Melee or Ranged, from the first column of the settings table.
        /// </summary>
        public EntityAttackType BaseAttackType;
        /// <summary>
        /// Ticks between two attacks.
        /// </summary>
        public int AttackCooldown;
        public float Damage;
        public float Range;
    }

    /// <summary>
    /// Flags and speeds the movement controller reads: IsFlying picks HorizontalFlySpeed over
    /// WalkSpeed, and IsSwimming frees vertical movement only while in water.
    /// </summary>
    public class MovementBaseData
    {
        /// <summary>
        /// Units a second; a swimmer swims at this speed too.
        /// </summary>
        public float WalkSpeed;
        /// <summary>
        /// Row sets it equal to WalkSpeed, so the two differ only if changed afterwards.
        /// </summary>
        public float HorizontalFlySpeed;
        public bool IsFlying;
        public bool IsSwimming;
        /// <summary>
        /// 0 takes the whole knockback, 1 or more none.
        /// </summary>
        public float KnockbackResistance;
    }
}
