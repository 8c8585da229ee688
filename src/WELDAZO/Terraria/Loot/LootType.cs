/*
 * Kinds of loot; Common is the only one.
 */
namespace WELDAZO.Terraria.Loot
{
    public enum LootType
    {
        Common
    }
}
