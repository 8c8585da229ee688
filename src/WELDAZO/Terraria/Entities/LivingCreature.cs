using Terraria.Entities;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Settings;
using WELDAZO.Terraria.Entities.Statistics;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
    /// <summary>
    /// The base of every living creature: its settings, body, weapons and the strategy it follows.
    /// </summary>
    public abstract class LivingCreature : ILivingCreature
    {
        private Vector2 _trPosition;

        public EntitySettings Settings { get; set; }
        public IMainInstance MainInstance { get; private set; }
        public EntityController EntityController { get; private set; }
        public EntityGO EntityGO { get; set; }
        public ICreatureActionStrategy Strategy { get; private set; }

        public Item Ammo { get; set; }
        public Item ItemInHand { get; set; }
        public IAttackBehaviour AttackBehaviour { get; set; }
        public CreatureAction ActiveAction { get; set; }

        public EntityId EntityId => Settings.EntityId;
        /// <summary>
        /// Moves the EntityGO with it.
        /// </summary>
        public Vector2 TrPosition
        {
            get { return _trPosition; }
            set
            {
                _trPosition = value;
                EntityGO.transform.position = value;
            }
        }
        public Bounds Bounds => new Bounds(
            new Vector3(TrPosition.x + Settings.Size.X / 2f, TrPosition.y + Settings.Size.Y / 2f),
            new Vector3(Settings.Size.X, Settings.Size.Y));
        public MovementBaseData MovementBaseData => Settings.Movement;
        public AttackSettings AttackSettings => Settings.Attack;
        public StatsController StatsController { get; private set; }
        ILivingCreatureStatsController ILivingCreature.StatsController => StatsController;
        public EffectManager EffectManager { get; } = new EffectManager();
        IEffectManager ILivingCreature.EffectManager => EffectManager;
        public float WalkAnimationSpeed => Settings.WalkAnimationSpeed;

        public virtual float LightIntensity => 0;
        public virtual float LightRadius => 0;

        /// <summary>
        /// Runs once Settings, EntityGO and TrPosition are set. Subclasses set their Ammo and
        /// AttackBehaviour first, then call this.
        /// </summary>
        public virtual void Create(IMainInstance mainInstance)
        {
            MainInstance = mainInstance;
            StatsController = new StatsController(Settings.MaxHealth);
            EntityController = new EntityController(this, mainInstance, EntityGO);
            EffectManager.EffectActivated += EntityController.HandleEffectActivation;
            EffectManager.EffectDeactivated += EntityController.HandleEffectDeactivation;
            EntityController.SurroundingController.UpdateBlocks(TrPosition);
            Strategy = GetStrategy();
            EntityGO.UpdateModelSize(new Vector2(Settings.Size.X, Settings.Size.Y));
            EntityGO.UpdateContainerPosition(Bounds);
            EntityGO.InitHealthbar(StatsController);
        }

        /// <summary>
        /// Called by the EntityRegistry on each game tick.
        /// </summary>
        public virtual void Tick(long tick)
        {
            Strategy.ApplyStrategy(tick);
            float light = MainInstance.World.GetLightData(Bounds.center.ToV2i()).Value / (float)LightData.Max;
            EntityController.UpdateStaticLight(new Vector4(light, light, light, 1));
        }

        /// <summary>
        /// A strike or a shot on this creature: the user's on a creature, a creature's on the
        /// player. The item is what hit, if any; its buff takes effect. A dead creature takes no hits.
        /// </summary>
        public virtual void Hit(ILivingCreature attacker, Item item, float damage, DamageType type, Vector2 hitDirection, float force)
        {
            if (!StatsController.IsAlive)
            {
                return;
            }
            StatsController.TakeDamage(damage);
            EntityController.VisualizeHit(attacker, hitDirection, force, damage, new Vector3(Bounds.center.x, Bounds.max.y), Color.red, type);
            if (!StatsController.IsAlive)
            {
                Die(attacker, type, hitDirection);
            }
            else if (item != null && item.Properties.BuffId != BuffId.None)
            {
                EffectManager.Apply(new Consumable(item));
            }
        }

        /// <summary>
        /// The corpse explodes away from the hit and the creature leaves the world.
        /// </summary>
        protected virtual void Die(ILivingCreature attacker, DamageType type, Vector2 hitDirection)
        {
            EntityController.Death(hitDirection);
            MainInstance.EntityRegistry.Remove(this);
        }

        protected abstract ICreatureActionStrategy GetStrategy();
    }
}
