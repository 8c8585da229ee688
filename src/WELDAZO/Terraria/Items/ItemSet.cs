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
            new Item { ItemId = ItemId.WoodenArrow, Name = "Wooden arrow" },
            new Item { ItemId = ItemId.CopperBow, Name = "Copper bow" },
            new Item { ItemId = ItemId.Cold, Name = "Cold" },
            new Item { ItemId = ItemId.Fire, Name = "Fire" },
            new Item { ItemId = ItemId.Poison, Name = "Poison" },
            new Item { ItemId = ItemId.SpickeDesert, Name = "Desert spike" },
            new Item { ItemId = ItemId.SpikeIce, Name = "Ice spike" },
            new Item { ItemId = ItemId.SpickeJungle, Name = "Jungle spike" },
            new Item { ItemId = ItemId.Poison_Arrow, Name = "Poison arrow" },
            new Item { ItemId = ItemId.Prickle, Name = "Prickle" },
            new Item { ItemId = ItemId.FireBallDemon, Name = "Demon's fireball" },
            new Item { ItemId = ItemId.FireBallImp, Name = "Imp's fireball" },
        };

        public static Item GetItem(ItemId itemId)
        {
            return Items.FirstOrDefault(item => item.ItemId == itemId);
        }
    }
}
