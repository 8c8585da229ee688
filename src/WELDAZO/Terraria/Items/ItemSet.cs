/*
 * Holds every item definition the game knows in one list built from Make calls, and finds one by
 * id. Make turns a short argument list into an Item with all its property parts set, defaulting
 * any kind not named to None. The list and the Item objects in it are shared: GetItem returns the
 * stored instance, so every other caller sees a change made to it.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    /// <summary>
    /// The item table: what creatures use (no price) and the merchant's goods.
    /// </summary>
    public static class ItemSet
    {
        /// <summary>
        /// Built once when ItemSet is first used. Each row gives id, display name and price, then
        /// damage; the item's kind and buff follow by name, except a weapon type, which may be
        /// passed positionally as the fifth argument.
        /// </summary>
        public static List<Item> Items { get; } = new List<Item>
        {
            // Creatures' ammo and weapons
            Make(ItemId.Fire, "Fire", 0, 14, projectile: ProjectileType.Magic, buff: BuffId.OnFire),
            Make(ItemId.Cold, "Cold", 0, 12, projectile: ProjectileType.Magic, buff: BuffId.Chilled),
            Make(ItemId.Poison, "Poison", 0, 10, projectile: ProjectileType.Magic, buff: BuffId.Poisoned),
            Make(ItemId.FireBallDemon, "Demon Fireball", 0, 20, projectile: ProjectileType.Magic, buff: BuffId.OnFire),
            Make(ItemId.FireBallImp, "Imp Fireball", 0, 12, projectile: ProjectileType.Magic, buff: BuffId.OnFire),
            Make(ItemId.Prickle, "Prickle", 0, 8),
            Make(ItemId.Poison_Arrow, "Poison Arrow", 0, 9, projectile: ProjectileType.Arrow, buff: BuffId.Poisoned),
            Make(ItemId.SpikeIce, "Ice Spike", 0, 10),
            Make(ItemId.SpickeDesert, "Desert Spike", 0, 9),
            Make(ItemId.SpickeJungle, "Jungle Spike", 0, 11),
            Make(ItemId.WoodenArrow, "Wooden Arrow", 5, 5, projectile: ProjectileType.Arrow),
            Make(ItemId.CopperBow, "Copper Bow", 100, 4, weapon: WeaponType.Bow),

            // Merchant's goods
            Make(ItemId.Torch, "Torch", 50),
            Make(ItemId.CopperHelmet, "Copper Helmet", 375, armor: ArmorType.Helmet),
            Make(ItemId.IronHelmet, "Iron Helmet", 750, armor: ArmorType.Helmet),
            Make(ItemId.CopperGreaves, "Copper Greaves", 250, armor: ArmorType.Greaves),
            Make(ItemId.IronGreaves, "Iron Greaves", 500, armor: ArmorType.Greaves),
            Make(ItemId.CopperChainmail, "Copper Chainmail", 500, armor: ArmorType.Chestplate),
            Make(ItemId.IronChainmail, "Iron Chainmail", 1000, armor: ArmorType.Chestplate),
            Make(ItemId.CopperShortsword, "Copper Shortsword", 100, 7, WeaponType.Shortsword),
            Make(ItemId.IronShortsword, "Iron Shortsword", 250, 9, WeaponType.Shortsword),
            Make(ItemId.CopperBroadsword, "Copper Broadsword", 150, 9, WeaponType.Broadsword),
            Make(ItemId.IronBroadsword, "Iron Broadsword", 350, 12, WeaponType.Broadsword),
            Make(ItemId.IronBow, "Iron Bow", 300, 6, WeaponType.Bow),
            Make(ItemId.Spear, "Spear", 400, 8, WeaponType.Spear),
            Make(ItemId.Trident, "Trident", 900, 11, WeaponType.Spear),
            Make(ItemId.CopperPickaxe, "Copper Pickaxe", 200, 4, tool: ToolType.Pickaxe),
            Make(ItemId.IronPickaxe, "Iron Pickaxe", 400, 5, tool: ToolType.Pickaxe),
            Make(ItemId.CopperHammer, "Copper Hammer", 160, 3, tool: ToolType.Hammer),
            Make(ItemId.IronHammer, "Iron Hammer", 320, 5, tool: ToolType.Hammer),
            Make(ItemId.FlamingArrow, "Flaming Arrow", 10, 7, projectile: ProjectileType.Arrow, buff: BuffId.OnFire),
            Make(ItemId.ThrowingKnife, "Throwing Knife", 15, 12, projectile: ProjectileType.ThrowingKnife),
            Make(ItemId.Shuriken, "Shuriken", 20, 10, projectile: ProjectileType.Shuriken),
            Make(ItemId.Boomerang, "Boomerang", 500, 13, projectile: ProjectileType.Boomerang),
            Make(ItemId.SnowCannon, "Snow Cannon", 2000, 15, WeaponType.SnowCannon),
            Make(ItemId.Umbrella, "Umbrella", 1000, tool: ToolType.Umbrella),
            Make(ItemId.SpeedBoots, "Speed Boots", 5000, accessory: AccessoryType.Boots),
            Make(ItemId.FeatherCharm, "Feather Charm", 3000, accessory: AccessoryType.Charm),
            Make(ItemId.EmptyBucket, "Empty Bucket", 100, tool: ToolType.EmptyBucket),
            Make(ItemId.WaterBucket, "Water Bucket", 150, tool: ToolType.FullBucket),
            Make(ItemId.LavaBucket, "Lava Bucket", 300, tool: ToolType.FullBucket),
            Make(ItemId.CopperBar, "Copper Bar", 75),
            Make(ItemId.IronBar, "Iron Bar", 150),
            Make(ItemId.Ruby, "Ruby", 1500),
            Make(ItemId.Sapphire, "Sapphire", 1000),
            Make(ItemId.HealingPotion, "Healing Potion", 300),
            Make(ItemId.SwiftStepPotion, "Swift Step Potion", 200, buff: BuffId.SwiftStep),
            Make(ItemId.ToughSkinPotion, "Tough Skin Potion", 250, buff: BuffId.ToughSkin),
        };

        /// <summary>
        /// A linear search; ids without a row, such as Air or Dirt, give null, so callers must
        /// check. If two rows shared an id, the earlier one would win.
        /// </summary>
        public static Item GetItem(ItemId itemId)
        {
            return Items.FirstOrDefault(item => item.ItemId == itemId);
        }

        /// <summary>
        /// With every kind defaulted to None and damage to 0, a row such as Torch at price 50
        /// becomes an item with no kind, no damage and no buff. For Spear, 400 and 8 fill price and
        /// damage, and WeaponType.Spear lands in the weapon slot.
        /// </summary>
        private static Item Make(ItemId id, string name, int buyPrice, float damage = 0, WeaponType weapon = WeaponType.None,
            ArmorType armor = ArmorType.None, ToolType tool = ToolType.None, ProjectileType projectile = ProjectileType.None,
            AccessoryType accessory = AccessoryType.None, BuffId buff = BuffId.None)
        {
            // Item has already allocated the Properties parts, so Make only assigns their type
            // fields.
            Item item = new Item { ItemId = id, Name = name, BuyPrice = buyPrice, Damage = damage };
            // Each kind is written even when None, so every item answers every kind query.
            item.Properties.Armor.ArmorType = armor;
            item.Properties.Weapon.WeaponType = weapon;
            // Water and lava buckets share ToolType.FullBucket, so only their ItemId tells them
            // apart.
            item.Properties.Tool.ToolType = tool;
            item.Properties.Projectile.ProjectileType = projectile;
            item.Properties.Accessory.AccessoryType = accessory;
            // Only a few rows set a buff; a Fire bolt, for instance, gets OnFire.
            item.Properties.BuffId = buff;
            return item;
        }
    }
}
