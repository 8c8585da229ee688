/*
 * Passive creature types that add nothing of their own, so all their behaviour comes from their
 * base classes. All the walking ones share the same base, parameterised with RoamCreatureAction.
 * Butterfly instead derives from PeacefulFlyingEntity. A new ground creature that only roams can
 * follow the same empty pattern.
 */
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;

namespace WELDAZO.Terraria.Entities
{
    public class Bug : PeacefulWalkingEntity<RoamCreatureAction>
    {
        public Bug()
        {
        }
    }
    
    public class Butterfly : PeacefulFlyingEntity
    {
        public Butterfly()
        {
        }
    }
    
    public class Chicken : PeacefulWalkingEntity<RoamCreatureAction>
    {
        public Chicken()
        {
        }
    }
    
    public class Cow : PeacefulWalkingEntity<RoamCreatureAction>
    {
        public Cow()
        {
        }
    }
    
    public class Pig : PeacefulWalkingEntity<RoamCreatureAction>
    {
        public Pig()
        {
        }
    }
    
    public class Rabbit : PeacefulWalkingEntity<RoamCreatureAction>
    {
        public Rabbit()
        {
        }
    }
    
    public class Sheep : PeacefulWalkingEntity<RoamCreatureAction>
    {
        public Sheep()
        {
        }
    }
    
    public class Worm : PeacefulWalkingEntity<RoamCreatureAction>
    {
        public Worm()
        {
        }
    }
    
}
