using WELDAZO.Terraria.Entities;

namespace WELDAZO.Terraria.Behaviours.Attack
{
    public interface IAttackBehaviour
    {
        void Attack(LivingCreature attacker, ILivingCreature target);
    }

    public class MeleeAttackBehaviour : IAttackBehaviour
    {
        public void Attack(LivingCreature attacker, ILivingCreature target)
        {
        }
    }

    public class RangedAttackBehaviour : IAttackBehaviour
    {
        public void Attack(LivingCreature attacker, ILivingCreature target)
        {
        }
    }
}
