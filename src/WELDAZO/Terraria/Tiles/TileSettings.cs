/*
 * Maps each ItemId to one fixed set of flags, kept in a static table. The flags say whether the
 * tile collides, whether it resists lava, which submesh draws it, whether it joins with
 * neighbours, whether it is transparent and whether it is a large tile entity.
 * TileData.TileSettings picks the tile or wall id by layer and calls Get, which returns the shared
 * instance for that id. Ids missing from the table fall back to a default with the same values as
 * Air's entry: no collision, transparent, drawn in NonColliders.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Mesh;

namespace WELDAZO.Terraria.Tiles
{
    /// <summary>
    /// How a tile behaves and is drawn, read from one table per ItemId.
    /// </summary>
    public class TileSettings
    {
        /// <summary>
        /// This instance is returned for every id missing from Table. Instances are shared by all
        /// callers, and the get-only properties keep them from being altered.
        /// </summary>
        private static readonly TileSettings Default = new TileSettings(false, false, Submesh.NonColliders, false, true, false);

        /// <summary>
        /// Arguments follow the order named in the comment below. Walls use the Wall submesh and
        /// never collide, and the two masks use Mask. WoodenDoor collides yet sits in NonColliders,
        /// so collision cannot be inferred from the submesh.
        /// </summary>
        private static readonly Dictionary<ItemId, TileSettings> Table = new Dictionary<ItemId, TileSettings>
        {
            // isCollider, isIgnoreLava, submesh, multipleTiles, isTransparent, isBigTileEntity
            { ItemId.Air, new TileSettings(false, false, Submesh.NonColliders, false, true, false) },
            { ItemId.Void, new TileSettings(true, true, Submesh.MainTiles, false, false, false) },
            { ItemId.Dirt, new TileSettings(true, false, Submesh.MainTiles, true, false, false) },
            { ItemId.Grass, new TileSettings(true, false, Submesh.MainTiles, true, false, false) },
            { ItemId.Stone, new TileSettings(true, false, Submesh.MainTiles, true, false, false) },
            { ItemId.Sand, new TileSettings(true, false, Submesh.MainTiles, true, false, false) },
            { ItemId.Glass, new TileSettings(true, false, Submesh.MainTiles, true, true, false) },
            { ItemId.Wood, new TileSettings(true, false, Submesh.MainTiles, true, false, false) },
            { ItemId.CopperOre, new TileSettings(true, false, Submesh.MainTiles, true, false, false) },
            { ItemId.IronOre, new TileSettings(true, false, Submesh.MainTiles, true, false, false) },
            { ItemId.GoldOre, new TileSettings(true, false, Submesh.MainTiles, true, false, false) },
            { ItemId.ObsidianOre, new TileSettings(true, true, Submesh.MainTiles, true, false, false) },
            { ItemId.Torch, new TileSettings(false, false, Submesh.NonColliders, false, true, false) },
            { ItemId.Campfire, new TileSettings(false, false, Submesh.NonColliders, false, true, true) },
            { ItemId.WoodPlatform, new TileSettings(false, false, Submesh.NonColliders, false, true, false) },
            { ItemId.Rope, new TileSettings(false, false, Submesh.NonColliders, false, true, false) },
            { ItemId.WoodenDoor, new TileSettings(true, false, Submesh.NonColliders, false, true, true) },
            { ItemId.Stalactite, new TileSettings(false, false, Submesh.NonColliders, false, true, false) },
            { ItemId.ShiningFlower, new TileSettings(false, false, Submesh.NonColliders, false, true, false) },
            { ItemId.Cobweb, new TileSettings(false, false, Submesh.NonColliders, false, true, false) },
            { ItemId.DirtWall, new TileSettings(false, false, Submesh.Wall, true, false, false) },
            { ItemId.StoneWall, new TileSettings(false, false, Submesh.Wall, true, false, false) },
            { ItemId.WoodWall, new TileSettings(false, false, Submesh.Wall, true, false, false) },
            { ItemId.WaterMask, new TileSettings(false, false, Submesh.Mask, false, true, false) },
            { ItemId.LavaMask, new TileSettings(false, false, Submesh.Mask, false, true, false) },
        };

        public TileSettings(bool isCollider, bool isIgnoreLava, Submesh submesh, bool multipleTiles, bool isTransparent, bool isBigTileEntity)
        {
            IsCollider = isCollider;
            IsIgnoreLava = isIgnoreLava;
            Submesh = submesh;
            MultipleTiles = multipleTiles;
            IsTransparent = isTransparent;
            IsBigTileEntity = isBigTileEntity;
        }

        /// <summary>
        /// Set per entry, independent of Submesh; WoodenDoor is the one colliding tile outside
        /// MainTiles.
        /// </summary>
        public bool IsCollider { get; }
        /// <summary>
        /// Lava flows around such a tile instead of destroying it.
        /// </summary>
        public bool IsIgnoreLava { get; }
        public Submesh Submesh { get; }
        /// <summary>
        /// Drawn from several pieces that join with their neighbours.
        /// </summary>
        public bool MultipleTiles { get; }
        public bool IsTransparent { get; }
        /// <summary>
        /// In Table this is true only for Campfire and WoodenDoor.
        /// </summary>
        public bool IsBigTileEntity { get; }

        /// <summary>
        /// A single dictionary lookup that never returns null. An unknown id gets Default, whose
        /// values match Air's, so the result cannot tell the two apart.
        /// </summary>
        public static TileSettings Get(ItemId id)
        {
            TileSettings settings;
            return Table.TryGetValue(id, out settings) ? settings : Default;
        }
    }
}
