/*
 * Describes an item's price and damage and which kinds it belongs to, with a part for every kind
 * always present.
 */
using Terraria.Enums;

namespace WELDAZO.Terraria.Items
{
    public class Item
    {
        public ItemId ItemId;
        public string Name;
        /// <summary>
        /// The merchant's price; 0 when the item is not sold.
        /// </summary>
        public int BuyPrice;
        public float Damage;
        /// <summary>
        /// Created with every part filled in, so code can read Properties.Weapon.WeaponType and the
        /// like without null checks; a None value says the item is not of that kind.
        /// </summary>
        public ItemProperties Properties = new ItemProperties();
    }

    public class ItemProperties
    {
        public ArmorProperties Armor = new ArmorProperties();
        public WeaponProperties Weapon = new WeaponProperties();
        public ToolProperties Tool = new ToolProperties();
        public ProjectileProperties Projectile = new ProjectileProperties();
        public AccessoryProperties Accessory = new AccessoryProperties();
        /// <summary>
        /// None for items that carry no buff, which is what ItemSet leaves by default.
        /// </summary>
        public BuffId BuffId;
    }

    public class ArmorProperties
    {
        public ArmorType ArmorType;
    }

    public class WeaponProperties
    {
        public WeaponType WeaponType;
    }

    public class ToolProperties
    {
        public ToolType ToolType;
    }

    public class ProjectileProperties
    {
        public ProjectileType ProjectileType;
    }

    public class AccessoryProperties
    {
        public AccessoryType AccessoryType;
    }
}
