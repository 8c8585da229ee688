/*
 * Hostile entity that uses only its base class's behaviour.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;

namespace WELDAZO.Terraria.Entities
{
    public class Zombie:HostileEntity
    {

        public Zombie()
        {
        }
    }
}
