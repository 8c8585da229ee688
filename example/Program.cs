using System;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Example
{
    /// <summary>
    /// Plays the engine's part: loads the scene that starts the game, runs five game seconds of
    /// frames, prints what the game computed and leaves.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The scene: a GameObject holding the game's start component, a stone floor, the
            // player and a zombie.
            var scene = new GameObject("Game");
            scene.AddComponent<GameStart>();
            IMainInstance game = WELDAZO.Terraria.ServiceLocator.Main.Instance;
            for (int x = 0; x < 40; x++)
            {
                game.World.UpdateBlock(new Vector2i(x, 99), new TileData(ItemId.Stone), ChunkletLayer.Main, true, false, true);
            }
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(20, 100));
            LivingCreature zombie = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(12, 100));

            for (int frame = 1; frame <= 300; frame++)
            {
                Engine.Frame();
                if (frame % 60 == 0)
                {
                    Console.WriteLine($"{frame / 60} s: ticks {game.UnityEvents.Time}, zombie {zombie.ActiveAction?.GetType().Name ?? "-"} " +
                        $"at ({zombie.TrPosition.x:0.0}, {zombie.TrPosition.y:0.0}), player health {player.StatsController.Health}");
                }
            }

            UnityEngine.Object.Destroy(scene);
            Console.WriteLine($"scene destroyed: game left {WELDAZO.Terraria.ServiceLocator.Main.Instance == null}");
        }
    }
}
