/*
 * Groups ItemId values that the tile and item code treats alike; each test is a plain comparison
 * against fixed members.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Tiles;

namespace WELDAZO.Terraria.Helpers
{
    /// <summary>
    /// Names the kinds of tiles and items that the game treats alike.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// The Wall layer reads WallId; Main and Liquid both read TileId.
        /// </summary>
        public static bool IsAir(TileData tile, ChunkletLayer layer)
        {
            return (layer == ChunkletLayer.Wall ? tile.WallId : tile.TileId) == ItemId.Air;
        }

        /// <summary>
        /// Grass grows on dirt, so the two join without a seam.
        /// </summary>
        public static bool IsSameGroup(ItemId first, ItemId second)
        {
            // Dirt and Grass match each other in either order, while Dirt and Stone do not match.
            return first == second || IsDirtGroup(first) && IsDirtGroup(second);
        }

        private static bool IsDirtGroup(ItemId id) => id == ItemId.Dirt || id == ItemId.Grass;

        public static bool IsRope(ItemId id) => id == ItemId.Rope;

        public static bool IsPlatform(ItemId id) => id == ItemId.WoodPlatform;

        public static bool IsDoor(ItemId id) => id == ItemId.WoodenDoor;

        public static bool IsStalactite(ItemId id) => id == ItemId.Stalactite;

        /// <summary>
        /// The only extension method here, so it can be written as id.IsTorch().
        /// </summary>
        public static bool IsTorch(this ItemId id) => id == ItemId.Torch;

        public static bool IsOre(ItemId id) =>
            id == ItemId.CopperOre || id == ItemId.IronOre || id == ItemId.GoldOre || id == ItemId.ObsidianOre;

        public static bool IsShiningFlower(ItemId id) => id == ItemId.ShiningFlower;

        public static bool IsCampfire(ItemId id) => id == ItemId.Campfire;

        public static bool IsBar(ItemId id) => id == ItemId.CopperBar || id == ItemId.IronBar;

        public static bool IsGemstone(ItemId id) => id == ItemId.Ruby || id == ItemId.Sapphire;

        /// <summary>
        /// HealingPotion counts even though its table row carries no buff.
        /// </summary>
        public static bool IsPotion(ItemId id) =>
            id == ItemId.HealingPotion || id == ItemId.SwiftStepPotion || id == ItemId.ToughSkinPotion;
    }
}
