using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    public static class TileSet
    {
        public static TileData Air => new TileData(ItemId.Air);

        public static TileData Void => new TileData(ItemId.Void);

        /// <summary>
        /// A fresh air tile full of the given liquid.
        /// </summary>
        public static TileData GetEmptyLiquidSource(LiquidType liquidType)
        {
            return new TileData(ItemId.Air, 0, ItemId.Air, 0, TileData.FullDepth, liquidType);
        }
    }
}
