/*
 * Tests ShopSorter: Sort builds the shop lists from the shared ItemSet.Items table,
 * GetRotationItems returns the daily rotation, and GetPotions returns the potion list. Sort is
 * called before either getter in every test.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        [Fact]
        public void RotationIsSixteenByPriceAndChangesOnlyWithTheDay()
        {
            IMainInstance game = TestGame.Start();
            // A fixed seed makes the rotation repeatable between runs.
            game.World.WorldData.RandomSeed = 7;
            ShopSorter.Sort();
            List<Item> morning = ShopSorter.GetRotationItems();
            // At three frames per tick, 71997 frames still fall within the first day of 24000
            // ticks, and three more frames reach day 1.
            Engine.Frames(71997);
            List<Item> evening = ShopSorter.GetRotationItems();
            Engine.Frames(3);
            List<Item> nextDay = ShopSorter.GetRotationItems();

            Assert.Equal(16, morning.Count);
            Assert.Equal(morning.Select(i => i.BuyPrice).OrderBy(p => p), morning.Select(i => i.BuyPrice));
            Assert.Contains(ItemSet.GetItem(ItemId.Torch), morning);
            Assert.Equal(morning, evening);
            Assert.Equal(1, game.UnityEvents.Time / 24000);
            Assert.NotEqual(morning, nextDay);
        }

        [Fact]
        public void FirstMatchingCategoryWinsAndItemsWithoutPriceAreNeverOffered()
        {
            TestGame.Start();
            // With every helmet removed from the table, this potion is the only helmet. It should
            // land in the rotation and not among the potions, because the helmet category is
            // checked first.
            var helmetPotion = new Item { ItemId = ItemId.HealingPotion, BuyPrice = 10 };
            helmetPotion.Properties.Armor.ArmorType = ArmorType.Helmet;
            // It has no BuyPrice set, so it must never appear among the potions.
            var freePotion = new Item { ItemId = ItemId.SwiftStepPotion };
            List<Item> table = ItemSet.Items.ToList();
            ItemSet.Items.RemoveAll(i => i.Properties.Armor.ArmorType == ArmorType.Helmet);
            ItemSet.Items.AddRange(new[] { helmetPotion, freePotion });
            try
            {
                ShopSorter.Sort();
                Assert.Contains(helmetPotion, ShopSorter.GetRotationItems());
                Assert.Equal(3, ShopSorter.GetPotions().Count);
                Assert.DoesNotContain(helmetPotion, ShopSorter.GetPotions());
                Assert.DoesNotContain(freePotion, ShopSorter.GetPotions());
            }
            finally
            {
                // ItemSet.Items is shared by every test, so the original table is restored even if
                // an assertion fails.
                ItemSet.Items.Clear();
                ItemSet.Items.AddRange(table);
            }
        }

        [Fact]
        public void GetPotionsReturnsASortedCopy()
        {
            TestGame.Start();
            ShopSorter.Sort();
            // Clearing the returned list must leave the sorter's own list untouched, so the next
            // call still returns all three potions in order.
            ShopSorter.GetPotions().Clear();

            Assert.Equal(new[] { ItemId.SwiftStepPotion, ItemId.ToughSkinPotion, ItemId.HealingPotion },
                ShopSorter.GetPotions().Select(i => i.ItemId));
        }
    }
}
