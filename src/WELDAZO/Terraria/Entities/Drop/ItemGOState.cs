/*
 * States an item object can be in, moving or otherwise.
 */
namespace WELDAZO.Terraria.Entities.Drop
{
    public enum ItemGOState
    {
        Idle,
        Disposed,
        MoveToPosition,
        MoveToPlayer,
        MoveToDrop
        
    }

}
