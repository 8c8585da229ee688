using System;
using System.Linq;
using GameAnalyticsSDK;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;

namespace Example
{
    /// <summary>
    /// A short game in which a zombie finds the player, then the analytics events the game sent,
    /// and the points of a swoop along its curve.
    /// </summary>
    public static class AnalyticsDemo
    {
        public static void Run()
        {
            int before = GameAnalytics.DesignEvents.Count;
            GameObject scene = Game.Start();
            IMainInstance game = Main.Instance;
            for (int x = 0; x < 30; x++)
            {
                Game.Build(x, 99, ItemId.Stone);
            }
            LivingCreature player = game.EntityRegistry.Spawn(EntityId.Player, new Vector2(10, 100));
            game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(14, 100));
            int frames = 0;
            while (player.StatsController.IsAlive && frames++ < 6000)
            {
                Engine.Frame();
            }
            Game.Leave(scene);

            Console.WriteLine($"design events sent (the player fell after {frames} frames):");
            foreach (string designEvent in GameAnalytics.DesignEvents.Skip(before))
            {
                Console.WriteLine($"  {designEvent}");
            }

            var wave = new SineWave(1, -1, 0f, 0.125f);
            Console.WriteLine("sine wave points:");
            for (int i = 0; i < 9; i++)
            {
                Vector3 point = wave.Current;
                Console.WriteLine($"  t {wave.Parameter:0.000}: ({point.x:0.000}, {point.y:0.000})");
                wave.Update();
            }
        }
    }
}
