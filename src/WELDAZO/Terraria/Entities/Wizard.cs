/*
 * Hostile ranged caster that emits light and picks its projectile from its entity id. Create fills
 * in ammo and attack behaviour, then defers to the base setup. GetStrategy makes it chase with a
 * ranged action.
 */
using System.Runtime.CompilerServices;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    public class Wizard:HostileEntity
    {

        public Wizard()
        {
        }

        public override float LightIntensity
        {
            get { return 0.75f; }
        }

        public override float LightRadius
        {
            get { return 10f; } 
        }

        public override void Create(Terraria.ServiceLocator.IMainInstance mainInstance)
        {
           
            // Any other entity id leaves Air as the ammo.
            var ammoId = ItemId.Air;
            switch (Settings.EntityId)
            {
                case EntityId.WizardOfFire:
                    ammoId = ItemId.Fire;
                    break;
                case EntityId.WizardOfCold:
                    ammoId = ItemId.Cold;
                    break;
                case EntityId.WizardOfPoison:
                    ammoId = ItemId.Poison;
                    break;
            }

            Ammo = Items.ItemSet.GetItem(ammoId);

            // Ammo and attack behaviour are assigned before base.Create, so both are set while it
            // runs.
            AttackBehaviour = new Behaviours.Attack.RangedAttackBehaviour();
            
            base.Create(mainInstance);
        }

        protected override ICreatureActionStrategy GetStrategy()
        {
            return new HostileWalkingStrategy<ChaseRangedCreatureAction>(MainInstance, this, Settings);   
        }
    }
}
