namespace WELDAZO.Terraria.Liquids
{
    /// <summary>
    /// How the liquid simulation reads cells from the world and writes them back.
    /// </summary>
    public interface IWorldAccessor
    {
        /// <summary>
        /// The cell at a world position, or null outside the loaded world.
        /// </summary>
        LiquidCell GetWaterCell(int x, int y);

        bool UpdateBlock(LiquidCell cell);
    }
}
