/*
 * Serializable loot tables: LootData holds an array of LootItem entries, each naming an item, a
 * loot type, a count range and a probability.
 */
using System;

namespace WELDAZO.Terraria.Loot
{
    [Serializable]
    public class LootItem
    {
        /// <summary>
        /// The defaults give one Common Air item at probability 1. Values are stored as given, with
        /// no range checks.
        /// </summary>
        public LootItem(ItemId itemId = ItemId.Air, LootType lootType = LootType.Common, int minCount = 1,
            int maxCount = 1, float probability = 1f)
        {
            ItemId = itemId;
            LootType = lootType;
            MinCount = minCount;
            MaxCount = maxCount;
            Probability = probability;
        }

        public LootType LootType;
        public ItemId ItemId;
        public int MinCount;
        public int MaxCount;
        public float Probability;
    }

    [Serializable]
    public class LootData
    {
        public LootData(LootItem[] lootItems)
        {
            LootItems = lootItems;
        }

        public LootItem[] LootItems;
    }
}
