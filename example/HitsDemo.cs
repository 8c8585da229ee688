using System;
using System.Linq;
using Anima2D;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Particles;
using WELDAZO.Terraria.ServiceLocator;

namespace Example
{
    /// <summary>
    /// The player strikes a zombie until it dies; a fire wizard's fireball sets the player on fire.
    /// </summary>
    public static class HitsDemo
    {
        public static void Run()
        {
            GameObject scene = Game.Start();
            IMainInstance game = Main.Instance;
            for (int x = 0; x < 60; x++)
            {
                Game.Build(x, 99, ItemId.Stone);
            }
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(10, 100));
            LivingCreature zombie = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(12, 100));
            HealthbarViewer bar = zombie.EntityGO.GetComponentsInChildren<HealthbarViewer>()[0];
            Engine.Frames(3);
            Material material = zombie.EntityGO.GetComponentsInChildren<SpriteMeshInstance>()[0].sharedMaterial;
            Console.WriteLine($"light on the zombie's material: {material.GetVector("_BlockLight")}");

            while (zombie.StatsController.IsAlive)
            {
                zombie.Hit(player, null, player.AttackSettings.Damage, DamageType.Melee, zombie.TrPosition - player.TrPosition, 1);
                var text = game.FloatingTextManager.Texts.Last();
                bool hurt = zombie.EntityGO.GetComponent<AudioSource>().isPlaying;
                Engine.Frames(30);
                Console.WriteLine($"strike: text {text.Text}, hurt sound {hurt}, health bar {bar.Fill:0.00}, zombie at {zombie.TrPosition}");
            }
            ExplodingCorpseController corpse = game.PoolManager.Corpses[0];
            Console.WriteLine($"corpse pieces: {string.Join(" ", corpse.Pieces)}");

            LivingCreature wizard = game.EntityRegistry.Spawn(EntityId.WizardOfFire, new Vector2(18, 100));
            int frames = 0;
            while (Particles(player) == "none" && frames++ < 600)
            {
                Engine.Frame();
            }
            Console.WriteLine($"after {frames} frames the wizard's {wizard.Ammo.Name} hits: player health {player.StatsController.Health}, particles {Particles(player)}");
            while (wizard.StatsController.IsAlive)
            {
                wizard.Hit(player, null, player.AttackSettings.Damage, DamageType.Melee, wizard.TrPosition - player.TrPosition, 1);
            }
            Engine.Frames(180);
            Console.WriteLine($"wizard struck down; 3 s later: particles {Particles(player)}");
            Game.Leave(scene);
        }

        private static string Particles(Player player)
        {
            ParticlesGO particles = player.EntityGO.GetComponentsInChildren<ParticlesGO>().SingleOrDefault();
            return particles == null ? "none" : $"{particles.name} burning";
        }
    }
}
