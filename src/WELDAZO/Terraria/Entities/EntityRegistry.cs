using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
    /// <summary>
    /// Spawns the creatures, ticks them and lets them go.
    /// </summary>
    public class EntityRegistry
    {
        private readonly IMainInstance _mainInstance;
        private readonly CreaturePrefabBuilder _prefabBuilder = new CreaturePrefabBuilder();
        private readonly List<LivingCreature> _creatures = new List<LivingCreature>();

        public EntityRegistry(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            Projectiles = new Projectiles(mainInstance);
            mainInstance.UnityEvents.OnTick += OnTick;
        }

        /// <summary>
        /// The user's character, once spawned.
        /// </summary>
        public Player Player { get; private set; }

        /// <summary>
        /// The creatures' shots in flight.
        /// </summary>
        public Projectiles Projectiles { get; }

        /// <summary>
        /// Makes the creature of that kind with its bottom-left corner at position.
        /// </summary>
        public LivingCreature Spawn(EntityId entityId, Vector2 position)
        {
            LivingCreature creature = New(entityId);
            creature.Settings = EntitySettings.Get(entityId);
            creature.EntityGO = _prefabBuilder.Build(entityId.ToString());
            creature.TrPosition = position;
            creature.Create(_mainInstance);
            creature.EntityController.Enable();
            GAController.Instance.SendEntitySpawned(entityId);
            _creatures.Add(creature);
            if (creature is Player player)
            {
                Player = player;
            }
            return creature;
        }

        public void Remove(LivingCreature creature)
        {
            _creatures.Remove(creature);
            creature.EntityController.Disable();
            UnityEngine.Object.Destroy(creature.EntityGO.gameObject);
        }

        private void OnTick(long tick)
        {
            foreach (LivingCreature creature in _creatures.ToArray())
            {
                creature.Tick(tick);
            }
            Projectiles.Tick();
        }

        /// <summary>
        /// The class named as the kind; the slimes and the wizards share one class each.
        /// </summary>
        private static LivingCreature New(EntityId entityId)
        {
            string name = entityId.ToString();
            name = name.StartsWith("SpickedSlime") ? "SpickedSlime" : name.StartsWith("Wizard") ? "Wizard" : name;
            return (LivingCreature)Activator.CreateInstance(typeof(LivingCreature).Assembly.GetTypes().Single(type => type.Name == name));
        }
    }
}
