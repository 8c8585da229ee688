/*
 * Puts every item with a positive buy price from ItemSet into one of several static category
 * lists, then builds shop stock from those lists. Sort must run before either getter, since both
 * only read what it fills. GetRotationItems draws one item per category with a generator seeded
 * from the current day and two world values, adds a torch, and orders the result by buy price.
 * GetPotions returns a price-ordered copy of the potion list.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria
{
    public class ShopSorter
    {
        /// <summary>
        /// These lists are static state shared by all callers: Sort rebuilds them and the getters
        /// read them.
        /// </summary>
        private static List<Item> _helmets = new List<Item>();
        private static List<Item> _greaves = new List<Item>();
        private static List<Item> _chestplates = new List<Item>();

        private static List<Item> _shortSwords = new List<Item>();
        private static List<Item> _broadSwords = new List<Item>();
        private static List<Item> _spears = new List<Item>();
        private static List<Item> _bows = new List<Item>();
        private static List<Item> _otherWeapons = new List<Item>();

        private static List<Item> _pickaxes = new List<Item>();
        private static List<Item> _hammers = new List<Item>();

        private static List<Item> _arrows = new List<Item>();

        private static List<Item> _accessories = new List<Item>();
        private static List<Item> _buckets = new List<Item>();
        private static List<Item> _gemstone = new List<Item>();
        private static List<Item> _bars = new List<Item>();
        private static List<Item> _potions = new List<Item>();
        
        public static void Sort()
        {
            // Clearing first keeps a repeated Sort from adding every item a second time.
            _helmets.Clear();
            _greaves.Clear();
            _chestplates.Clear();
            
            _shortSwords.Clear();
            _broadSwords.Clear();
            _spears.Clear();
            _bows.Clear();
            _otherWeapons.Clear();
            
            _pickaxes.Clear();
            _hammers.Clear();
            
            _arrows.Clear();

            _accessories.Clear();
            _buckets.Clear();
            _gemstone.Clear();
            _bars.Clear();
            _potions.Clear();

            for(int i=0; i < ItemSet.Items.Count; i++)
            {
                var item = ItemSet.Items.ElementAt(i);

                // Items priced at zero or below never reach any list.
                if (item.BuyPrice <= 0) continue; // Buying price

                // First match wins, so an item lands in at most one list and armor checks take
                // precedence over weapon, tool and projectile checks. For example, an item with
                // ArmorType Helmet that also has a weapon type goes only into _helmets. An item
                // that matches no branch is left out.
                if (item.Properties.Armor.ArmorType == ArmorType.Helmet)
                {
                    _helmets.Add(item);
                }
                else if(item.Properties.Armor.ArmorType == ArmorType.Greaves)
                {
                    _greaves.Add(item);
                }
                else if (item.Properties.Armor.ArmorType == ArmorType.Chestplate)
                {
                    _chestplates.Add(item);
                }
                else if (item.Properties.Weapon.WeaponType == WeaponType.Shortsword)
                {
                    _shortSwords.Add(item);
                }
                else if (item.Properties.Weapon.WeaponType == WeaponType.Broadsword)
                {
                    _broadSwords.Add(item);
                }
                else if (item.Properties.Weapon.WeaponType == WeaponType.Bow)
                {
                    _bows.Add(item);
                }
                else if (item.Properties.Weapon.WeaponType == WeaponType.Spear)
                {
                    _spears.Add(item);
                }
                else if (item.Properties.Tool.ToolType == ToolType.Pickaxe)
                {
                    _pickaxes.Add(item);
                    }
                else if (item.Properties.Tool.ToolType == ToolType.Hammer)
                {
                    _hammers.Add(item);
                    }
                else if (item.Properties.Projectile.ProjectileType == ProjectileType.Arrow)
                {
                    _arrows.Add(item);
                    }
                else if (item.Properties.Projectile.ProjectileType == ProjectileType.ThrowingKnife 
                    || item.Properties.Projectile.ProjectileType == ProjectileType.Shuriken
                    || item.Properties.Weapon.WeaponType == WeaponType.SnowCannon
                    || item.Properties.Projectile.ProjectileType == ProjectileType.Boomerang
                    || item.Properties.Tool.ToolType == ToolType.Umbrella)
                {
                    _otherWeapons.Add(item);
                    }
                else if (item.Properties.Accessory.AccessoryType != AccessoryType.None)
                {
                    _accessories.Add(item);
                }
                else if(item.Properties.Tool.ToolType == ToolType.FullBucket
                    || item.Properties.Tool.ToolType == ToolType.EmptyBucket)
                {
                    _buckets.Add(item);
                }
                else if (EnumHelper.IsBar(item.ItemId))
                {
                    _bars.Add(item);
                }
                else if (EnumHelper.IsGemstone(item.ItemId))
                {
                    _gemstone.Add(item);
                }
                else if (EnumHelper.IsPotion(item.ItemId))
                {
                    _potions.Add(item);
                }
                
            }
        }

        public static List<Item> GetRotationItems()
        {
            List<Item> items = new List<Item>();
            
            // Rotation change every day
            long day = ServiceLocator.Main.Instance.UnityEvents.Time / 24000;
            // Time / 24000 is integer division, so every time from 48000 to 71999 gives day 2.
            // Adding RandomSeed and WorldId then casting to int yields a seed that stays fixed for
            // a world all day and changes when the day number changes.
            var random = new System.Random((int)(day + ServiceLocator.Main.Instance.World.WorldData.RandomSeed + ServiceLocator.Main.Instance.World.WorldData.WorldId));

            // Each Next(n) returns a value from 0 to n-1 and consumes one draw, so changing the
            // order or number of picks changes every later pick for the same seed. An empty
            // category gives Next(0), which returns 0, and indexing an empty list then throws.
            items.Add(_helmets[random.Next(_helmets.Count)]);
            items.Add(_greaves[random.Next(_greaves.Count)]);
            items.Add(_chestplates[random.Next(_chestplates.Count)]);

            items.Add(_shortSwords[random.Next(_shortSwords.Count)]);
            items.Add(_broadSwords[random.Next(_broadSwords.Count)]);
            items.Add(_bows[random.Next(_bows.Count)]);
            items.Add(_spears[random.Next(_spears.Count)]);

            items.Add(_pickaxes[random.Next(_pickaxes.Count)]);
            items.Add(_hammers[random.Next(_hammers.Count)]);

            items.Add(_arrows[random.Next(_arrows.Count)]);
            items.Add(_otherWeapons[random.Next(_otherWeapons.Count)]);

            items.Add(_accessories[random.Next(_accessories.Count)]);
            items.Add(_bars[random.Next(_bars.Count)]);
            items.Add(_gemstone[random.Next(_gemstone.Count)]);
            items.Add(_buckets[random.Next(_buckets.Count)]);
            
            // The torch is added on every call without the price filter, so the list always holds
            // 16 items: 15 category picks plus this one.
            items.Add(ItemSet.GetItem(ItemId.Torch));

            // Ascending sorting
            for (int i = 0; i < items.Count; i++)
            {
                // After pass i, position i holds the lowest price among positions i onward. With
                // prices [5,3,4], pass 0 swaps to [3,5,4] and pass 1 swaps to [3,4,5]. Equal
                // prices are never swapped, but earlier swaps can still reorder them.
                for (int j = (i + 1); j < items.Count; j++)
                {
                    if (items[i].BuyPrice > items[j].BuyPrice)
                    {
                        Item tmp = items[i];
                        items[i] = items[j];
                        items[j] = tmp;
                    }
                }
            }

            return items;
        }
        public static List<Item> GetPotions()
        {
            // Copying into a new list means the sort below reorders only the caller's list, never
            // _potions.
            List<Item> items = new List<Item>() ;
            
            foreach (var potion in _potions)
            {
                items.Add(potion);
            }
            
            // Ascending sorting
            for (int i = 0; i < items.Count; i++)
            {
                // This uses the same ascending exchange sort as GetRotationItems.
                for (int j = (i + 1); j < items.Count; j++)
                {
                    if (items[i].BuyPrice > items[j].BuyPrice)
                    {
                        Item tmp = items[i];
                        items[i] = items[j];
                        items[j] = tmp;
                    }
                }
            }

            // The result is empty when Sort has not run or no potion had a positive price.
            return items;
        }
    }
}
