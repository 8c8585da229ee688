/*
 * Makes a walking hostile archer. Create sets WoodenArrow ammo and a ranged behaviour before
 * base.Create and puts a CopperBow in hand only after it returns. GetStrategy always uses the
 * walking strategy driven by ChaseRangedCreatureAction.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;

namespace WELDAZO.Terraria.Entities
{
	public class Skeleton : HostileEntity
	{
		public Skeleton()
		{
		}

		public override void Create(IMainInstance mainInstance)
		{
            Ammo = ItemSet.GetItem(ItemId.WoodenArrow);
			AttackBehaviour = new RangedAttackBehaviour();
			base.Create(mainInstance);
			ItemInHand = ItemSet.GetItem(ItemId.CopperBow);
		}

  protected override ICreatureActionStrategy GetStrategy()
  {
   return new HostileWalkingStrategy<ChaseRangedCreatureAction>(MainInstance, this, Settings);
  }
 }
}
