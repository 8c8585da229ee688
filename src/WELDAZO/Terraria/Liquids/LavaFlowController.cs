/*
 * Supplies lava-specific settings to the base liquid controller it derives from: the liquid type,
 * a tick count of 30, and how a neighbour cell is described. A neighbour is read from the world
 * tile at the chunk's world origin plus the local offset.
 */
using System;
using JetBrains.Annotations;
using Terraria.Tiles;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Liquids
{
    [UsedImplicitly]
    public class LavaFlowController : BaseLiquidController
    {
        public LavaFlowController(IMainInstance container)
            : base(container)
        {
        }
        protected override LiquidType CurrentLiquid => LiquidType.Lava;
        protected override byte TickCount => 30;
        protected override BlockInfo GetNeighbourBlockInfo(WorldDatas.IChunk chunk, int x, int y)
        {
            // Local offsets are added to the chunk origin; for example, a chunk at (32,0) with
            // x=3, y=-1 reads world tile (35,-1).
            var worldPos = chunk.WorldPos.ToV2i() + new Vector2i(x, y);
            var neighborBlock = Container.World.GetTileData(worldPos);
            // A void tile is reported as empty air with depth 7, no collider and no liquid, so
            // lava treats it as open space.
            if (neighborBlock.TileId == ItemId.Void)
            {
                return new BlockInfo
                    {
                        TileData = Tiles.TileSet.Air,
                        IsCollider = false,
                        Depth = 7,
                        Type = LiquidType.None
                    };
            }
            return new BlockInfo
                {
                    TileData = neighborBlock,
                    IsCollider = IsCollider(neighborBlock),
                    Depth = neighborBlock.Depth,
                    Type = neighborBlock.LiquidType
                };
        }
    }
}
