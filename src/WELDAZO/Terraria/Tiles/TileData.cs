/*
 * Holds the contents of one world cell as a value type: a main tile, a wall and a liquid, each
 * with its own decor byte. Chunk keeps these in a flat array and returns copies, so editing a
 * returned value changes nothing until it is written back through Chunk.SetTile. Per-layer
 * rendering and collision flags are looked up through TileSettings.
 */
using Terraria.Enums;

namespace WELDAZO.Terraria.Tiles
{
    /// <summary>
    /// One cell of the world: a main tile, a wall and a liquid. A struct, so a copy can be edited
    /// without touching the world.
    /// </summary>
    public struct TileData
    {
        public const byte FullDepth = 128;

        public ItemId TileId;
        public byte TileDecorId;
        public ItemId WallId;
        public byte WallDecorId;
        /// <summary>
        /// Liquid depth, 0..128, where 128 is a full tile.
        /// </summary>
        public byte Depth;
        public LiquidType LiquidType;
        public BrickStyle BrickStyle;
        public byte LiquidDecorId;

        public TileData(ItemId tileId, byte tileDecorId = 0, ItemId wallId = ItemId.Air, byte wallDecorId = 0,
            byte depth = 0, LiquidType liquidType = LiquidType.None, MoveDirection direction = MoveDirection.Undefined,
            BrickStyle brickStyle = BrickStyle.Full, byte liquidDecorId = 0)
        {
            TileId = tileId;
            TileDecorId = tileDecorId;
            WallId = wallId;
            WallDecorId = wallDecorId;
            Depth = depth;
            LiquidType = liquidType;
            BrickStyle = brickStyle;
            LiquidDecorId = liquidDecorId;
        }

        /// <summary>
        /// A liquid counts only when both a depth and a type are set, so a depth of 64 with
        /// LiquidType.None is no liquid.
        /// </summary>
        public bool ContainsLiquid => Depth > 0 && LiquidType != LiquidType.None;

        /// <summary>
        /// This is the fraction of a full tile: a depth of 64 gives 64 / 128 = 0.5. The float cast
        /// keeps integer division from cutting that to 0.
        /// </summary>
        public float Height => Depth / (float)FullDepth;

        public bool ContainsWater() => ContainsLiquid && LiquidType == LiquidType.Water;

        public bool ContainsLava() => ContainsLiquid && LiquidType == LiquidType.Lava;

        /// <summary>
        /// The Wall layer reads the wall's settings. Every other layer, Liquid included, reads the
        /// main tile's settings.
        /// </summary>
        public TileSettings TileSettings(ChunkletLayer layer)
        {
            return Tiles.TileSettings.Get(layer == ChunkletLayer.Wall ? WallId : TileId);
        }

        /// <summary>
        /// Any layer other than Main and Wall, such as Liquid, writes LiquidDecorId.
        /// </summary>
        public void UpdateDecorId(byte decorId, ChunkletLayer layer)
        {
            switch (layer)
            {
                case ChunkletLayer.Main:
                    TileDecorId = decorId;
                    break;
                case ChunkletLayer.Wall:
                    WallDecorId = decorId;
                    break;
                default:
                    LiquidDecorId = decorId;
                    break;
            }
        }
    }
}
