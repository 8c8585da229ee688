using System.Collections.Generic;
using System.Linq;

namespace WELDAZO.Terraria.Items
{
    /// <summary>
    /// The item table.
    /// </summary>
    public static class ItemSet
    {
        public static List<Item> Items { get; } = new List<Item>
        {
            new Item { ItemId = ItemId.Torch, Name = "Torch", BuyPrice = 50 },
        };

        public static Item GetItem(ItemId itemId)
        {
            return Items.FirstOrDefault(item => item.ItemId == itemId);
        }
    }
}
