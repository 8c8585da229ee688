/*
 * Arms this hostile only when its settings name a ranged attack type. In that case Create sets
 * WoodenArrow ammo, a CopperBow in hand and a ranged behaviour before base.Create, and GetStrategy
 * returns a walking strategy driven by ChaseRangedCreatureAction. For any other attack type
 * nothing is set here and the base strategy is used.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
 public class Imp : HostileEntity
 {
  public Imp()
  {

  }

  public override void Create(IMainInstance mainInstance)
  {
   switch (Settings.Attack.BaseAttackType)
      {
    case EntityAttackType.Ranged:
     Ammo = ItemSet.GetItem(ItemId.WoodenArrow);
     ItemInHand = ItemSet.GetItem(ItemId.CopperBow);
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
