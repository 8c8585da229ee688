/*
 * For settings with a ranged attack type, Create gives this hostile Poison_Arrow ammo and a ranged
 * behaviour before base.Create, and GetStrategy returns a walking strategy driven by
 * ChaseRangedCreatureAction. For other attack types nothing is set here and the base strategy
 * applies. Unlike Imp, no item is put in hand.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
 public class Spawn : HostileEntity
 {
  public Spawn()
  {
  }

  public override void Create(IMainInstance mainInstance)
  {
   switch (Settings.Attack.BaseAttackType)
      {
    case EntityAttackType.Ranged:
     Ammo = ItemSet.GetItem(ItemId.Poison_Arrow);
     AttackBehaviour = new RangedAttackBehaviour();
     break;
      }

   base.Create(mainInstance);
  }
  
  protected override ICreatureActionStrategy GetStrategy()
  {
   switch (Settings.Attack.BaseAttackType)
   {
    case EntityAttackType.Ranged:
     return new HostileWalkingStrategy<ChaseRangedCreatureAction>(MainInstance, this, Settings);
   }

   return base.GetStrategy();
  }
 }
}
