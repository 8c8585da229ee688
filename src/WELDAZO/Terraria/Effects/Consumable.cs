using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Effects
{
    /// <summary>
    /// An effect taken from an item, such as the burning of a fireball.
    /// </summary>
    public class Consumable
    {
        public Consumable(Item item)
        {
            Item = item;
        }

        public Item Item { get; }
        public ItemProperties Properties => Item.Properties;
    }
}
