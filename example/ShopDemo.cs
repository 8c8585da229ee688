using System;
using UnityEngine;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace Example
{
    /// <summary>
    /// The player opens the merchant's shop on two in-game days and reads his goods.
    /// </summary>
    public static class ShopDemo
    {
        public static void Run()
        {
            GameObject scene = Game.Start();
            ShopSorter.Sort();
            for (int day = 0; day < 2; day++)
            {
                // A day is 24000 ticks of 3 frames: the second opening is on the next day.
                Engine.Frames(day * 72000);
                Console.WriteLine($"day {Main.Instance.UnityEvents.Time / 24000} (tick {Main.Instance.UnityEvents.Time}):");
                foreach (Item item in ShopSorter.GetRotationItems())
                {
                    Console.WriteLine($"  {item.Name,-18} {item.BuyPrice,5}");
                }
            }
            Console.WriteLine("potions:");
            foreach (Item item in ShopSorter.GetPotions())
            {
                Console.WriteLine($"  {item.Name,-18} {item.BuyPrice,5} {item.Properties.BuffId}");
            }
            Game.Leave(scene);
        }
    }
}
