/*
 * Sets up a flying shooting hostile that fires FireBallDemon items through a
 * RangedAttackBehaviour, both assigned before base.Create runs.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
 public class Demon : WELDAZO.Terraria.Entities.HostileFlyingShootingEntity
 {
  public Demon()
  {
  }

  public override void Create(IMainInstance mainInstance)
  {
      Ammo = ItemSet.GetItem(ItemId.FireBallDemon);
   AttackBehaviour = new RangedAttackBehaviour();
   base.Create(mainInstance);
  }
 }
}
