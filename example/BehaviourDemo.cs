using System;
using System.Linq;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;

namespace Example
{
    /// <summary>
    /// The player stands in a walled stone arena with a zombie, a skeleton and a demon.
    /// </summary>
    public static class BehaviourDemo
    {
        public static void Run()
        {
            GameObject scene = Game.Start();
            IMainInstance game = Main.Instance;
            for (int i = 0; i <= 40; i++)
            {
                Game.Build(i, 99, ItemId.Stone);
                if (i < 16)
                {
                    Game.Build(0, 100 + i, ItemId.Stone);
                    Game.Build(40, 100 + i, ItemId.Stone);
                }
            }
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(20, 100));
            LivingCreature[] creatures =
            {
                game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(8, 100)),
                game.EntityRegistry.Spawn(EntityId.Skeleton, new Vector2(34, 100)),
                game.EntityRegistry.Spawn(EntityId.Demon, new Vector2(4, 106))
            };

            for (int second = 1; second <= 10; second++)
            {
                Engine.Frames(60);
                Console.WriteLine($"{second,2} s: " + string.Join(", ", creatures.Select(c =>
                    $"{c.EntityId} {c.ActiveAction?.GetType().Name ?? "-"} ({c.TrPosition.x:0.0}, {c.TrPosition.y:0.0})")));
                Console.WriteLine($"      in flight: [{string.Join(", ", game.EntityRegistry.Projectiles.InFlight.Select(p =>
                    $"{p.Ammo.Name} ({p.Position.x:0.0}, {p.Position.y:0.0})"))}], player health {player.StatsController.Health}");
            }
            Game.Leave(scene);
        }
    }
}
