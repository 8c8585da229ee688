using System;
using System.Linq;
using Anima2D;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Example
{
    /// <summary>
    /// Creatures of several kinds come into the world on a stone floor; the player walks right.
    /// </summary>
    public static class CreaturesDemo
    {
        public static void Run()
        {
            GameObject scene = Game.Start();
            IMainInstance game = Main.Instance;
            for (int x = 0; x < 60; x++)
            {
                Game.Build(x, 99, ItemId.Stone);
            }
            // A pool between two stone walls.
            for (int y = 100; y < 102; y++)
            {
                Game.Build(49, y, ItemId.Stone);
                Game.Build(55, y, ItemId.Stone);
                for (int x = 50; x < 55; x++)
                {
                    game.World.UpdateBlock(new Vector2i(x, y), TileSet.GetEmptyLiquidSource(LiquidType.Water), ChunkletLayer.Liquid, false, true, true);
                }
            }

            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(10, 100));
            var kinds = new[] { (EntityId.Skeleton, 16), (EntityId.Imp, 20), (EntityId.WizardOfCold, 24), (EntityId.SpickedSlimeDesert, 28), (EntityId.Demon, 32), (EntityId.Cow, 40), (EntityId.Piranha, 51) };
            foreach ((EntityId id, int x) in kinds)
            {
                LivingCreature creature = game.EntityRegistry.Spawn(id, new Vector2(x, 100));
                Console.WriteLine($"{id}: {Name(creature.GetType())}, ammo {creature.Ammo?.Name ?? "-"}, in hand {creature.ItemInHand?.Name ?? "-"}, " +
                    $"attack {Name(creature.AttackBehaviour?.GetType())}, strategy {Name(creature.Strategy?.GetType())}");
            }

            player.Input = new MovementUpdateData { HorizontalInput = 1 };
            Engine.Frames(60);
            Animator animator = player.EntityGO.GetComponent<Animator>();
            float facing = player.EntityGO.GetComponentsInChildren<SpriteMeshInstance>()[0].transform.localScale.x;
            Console.WriteLine($"player after 1 s walking right: position {player.TrPosition}, facing {facing}, " +
                $"IsWalking {animator.GetBool("IsWalking")}, WalkSpeed {animator.GetFloat("WalkSpeed")}");
            Game.Leave(scene);
        }

        private static string Name(Type type)
        {
            if (type == null)
            {
                return "-";
            }
            return type.IsGenericType ? $"{type.Name.Split('`')[0]}<{string.Join(", ", type.GetGenericArguments().Select(Name))}>" : type.Name;
        }
    }
}
