/*
 * One numbering covers tiles, walls, liquid masks and items, so a tile's TileId or WallId is
 * compared directly with item ids.
 */
namespace WELDAZO.Terraria
{
    /// <summary>
    /// Every tile, wall and item of the game. Air is 0, so a default tile holds nothing.
    /// </summary>
    public enum ItemId : short
    {
        Air = 0,
        /// <summary>
        /// Values after Air are implicit: Void is 1 and Dirt is 2. Inserting or moving a member
        /// renumbers every later one, which changes any number saved for it.
        /// </summary>
        Void,

        // Tiles
        Dirt,
        Grass,
        Stone,
        Sand,
        Glass,
        Wood,
        CopperOre,
        IronOre,
        GoldOre,
        ObsidianOre,
        Torch,
        Campfire,
        WoodPlatform,
        Rope,
        WoodenDoor,
        Stalactite,
        ShiningFlower,
        /// <summary>
        /// A tile creatures can get caught in; CobwebManager destroys it after enough movements.
        /// </summary>
        Cobweb,

        // Walls
        DirtWall,
        StoneWall,
        WoodWall,

        // Liquid masks
        WaterMask,
        LavaMask,

        // Creatures' ammo and weapons
        Fire,
        Cold,
        Poison,
        FireBallDemon,
        FireBallImp,
        Prickle,
        WoodenArrow,
        Poison_Arrow,
        SpikeIce,
        SpickeDesert,
        SpickeJungle,
        CopperBow,

        // Merchant's goods
        CopperHelmet,
        IronHelmet,
        CopperGreaves,
        IronGreaves,
        CopperChainmail,
        IronChainmail,
        CopperShortsword,
        IronShortsword,
        CopperBroadsword,
        IronBroadsword,
        IronBow,
        Spear,
        Trident,
        CopperPickaxe,
        IronPickaxe,
        CopperHammer,
        IronHammer,
        FlamingArrow,
        ThrowingKnife,
        Shuriken,
        Boomerang,
        SnowCannon,
        Umbrella,
        SpeedBoots,
        FeatherCharm,
        EmptyBucket,
        WaterBucket,
        LavaBucket,
        CopperBar,
        IronBar,
        Ruby,
        Sapphire,
        HealingPotion,
        SwiftStepPotion,
        ToughSkinPotion
    }
}
