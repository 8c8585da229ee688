/*
 * Defines a walking hostile that shoots FireBallImp items. Create sets the ammo and a ranged
 * behaviour before base.Create, and GetStrategy swaps in a walking strategy driven by
 * ChaseRangedCreatureAction.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
 public class FireImp : HostileEntity
 {
  public FireImp()
  {

  }

  public override void Create(IMainInstance mainInstance)
  {
   Ammo = ItemSet.GetItem(ItemId.FireBallImp);
   AttackBehaviour = new RangedAttackBehaviour();
   base.Create(mainInstance);
  }

  protected override ICreatureActionStrategy GetStrategy()
  {
   return new HostileWalkingStrategy<ChaseRangedCreatureAction>(MainInstance, this, Settings);
  }
 }
}
