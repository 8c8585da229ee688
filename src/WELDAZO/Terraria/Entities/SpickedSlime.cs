/*
 * Picks a projectile item from the entity's settings id, then sets it as ammo together with a
 * ranged behaviour before base.Create runs. GetStrategy always returns the walking strategy driven
 * by ChaseRangedCreatureAction.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
 public class SpickedSlime : HostileEntity
 {
  public SpickedSlime()
  {
  }

  public override void Create(IMainInstance mainInstance)
  {
   // SpikeIce is the fallback, so SpickedSlimeSnow and every id outside the listed cases shoot it.
   ItemId id = ItemId.SpikeIce;

   switch (Settings.EntityId)
   {
    case EntityId.SpickedSlimeDesert:
     id = ItemId.SpickeDesert;
     break;
    case EntityId.SpickedSlimeJungle:
     id = ItemId.SpickeJungle;
     break;
    case EntityId.SpickedSlimeSnow:
     id = ItemId.SpikeIce;
     break;
    default:
     break;
   }

   Ammo = ItemSet.GetItem(id);
   AttackBehaviour = new RangedAttackBehaviour();
   base.Create(mainInstance);
  }
  
  protected override ICreatureActionStrategy GetStrategy()
  {
   return new HostileWalkingStrategy<ChaseRangedCreatureAction>(MainInstance, this, Settings);
  }
 }
}
