/*
 * Small enums shared by the tile, item, creature and combat code, holding only named values. A
 * member declared without a value takes its number from its position, so reordering or inserting
 * members renumbers the ones after it.
 */
namespace Terraria.Enums
{
    public enum ChunkletLayer
    {
        Main,
        Wall,
        Liquid
    }

    /// <summary>
    /// Stored as a byte; None is 0, so a default value means no liquid.
    /// </summary>
    public enum LiquidType : byte
    {
        None,
        Water,
        Lava
    }

    public enum MoveDirection : byte
    {
        Undefined
    }

    public enum BrickStyle : byte
    {
        Full
    }

    public enum DamageType
    {
        Ray,
        Melee,
        Projectile
    }

    public enum BuffId
    {
        None,
        OnFire,
        Poisoned,
        Chilled,
        SwiftStep,
        ToughSkin
    }

    public enum EntityAttackType
    {
        Melee,
        Ranged
    }

    /// <summary>
    /// EntitySettings.Get has a row for every member here and throws for any other value.
    /// </summary>
    public enum EntityId
    {
        Player,
        Zombie,
        Skeleton,
        ArmoredSkeleton,
        Imp,
        FireImp,
        Demon,
        Spawn,
        SpickedSlimeDesert,
        SpickedSlimeJungle,
        SpickedSlimeSnow,
        WizardOfFire,
        WizardOfCold,
        WizardOfPoison,
        SpiderBlack,
        SpiderBrown,
        AirWhelp,
        Bat,
        FlyingBug,
        FlyingInsect,
        Crow,
        Heartmob,
        Hound,
        Bug,
        Butterfly,
        Chicken,
        Cow,
        Pig,
        Rabbit,
        Sheep,
        Worm,
        Piranha,
        Shark,
        Golem,
        SnowMan,
        SwampThing,
        Werewolf
    }

    /// <summary>
    /// None, which is 0 in ArmorType, WeaponType, ToolType, ProjectileType and AccessoryType, marks
    /// an item that is not of that kind; ItemSet.Make fills it in by default.
    /// </summary>
    public enum ArmorType
    {
        None,
        Helmet,
        Chestplate,
        Greaves
    }

    public enum WeaponType
    {
        None,
        Shortsword,
        Broadsword,
        Bow,
        Spear,
        SnowCannon
    }

    public enum ToolType
    {
        None,
        Pickaxe,
        Hammer,
        Umbrella,
        EmptyBucket,
        FullBucket
    }

    public enum ProjectileType
    {
        None,
        Arrow,
        ThrowingKnife,
        Shuriken,
        Boomerang,
        Magic
    }

    public enum AccessoryType
    {
        None,
        Boots,
        Charm
    }
}
