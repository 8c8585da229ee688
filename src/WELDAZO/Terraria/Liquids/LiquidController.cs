/*
 * Connects the liquid simulation to game events. The constructor subscribes to ejection, tile
 * changes, ticks and world exit, and builds the accessor and processor that share the world. Each
 * tick runs one processor step, and every third tick the accessor's collected changes are pushed
 * to the world in one batch. Clear removes every subscription and clears the processor; it is
 * itself the GameEjected handler, so ejection tears the controller down.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAZO.Terraria.ServiceLocator;
using Utilities;
using WELDAZO.Terraria.WorldDatas;
using WELDAZO.Terraria.Tiles;
using Terraria.Enums;

namespace WELDAZO.Terraria.Liquids
{
    public class LiquidController
    {
        private const int UpdateMeshDurationInTicks = 2;

        private readonly IMainInstance _container;
        private readonly WorldAccessor _accessor;
        private readonly LiquidSimulationProcessor _processor;
        private int _ticks;

        public LiquidController(IMainInstance container)
        {
            _container = container;
            _container.GameEjected += Clear;
            _container.World.TileChanged += CheckFlow;
            _container.UnityEvents.OnTick += OnTick;
            _container.World.OnExitWorld += OnExitWorld;

            _accessor = new WorldAccessor(_container);
            _processor = new LiquidSimulationProcessor(_accessor);
        }

        public IEnumerable<Vector2i> GetLiquids()
        {
            return _processor.GetLiquids();
        }
        public void Notify()
        {
            _processor.SetLiquidsFromSave(_container.World.WorldData.UpdatedLiquids);
        }
        public void Notify(IChunk chunk)
        {
            // Only the chunk's world x and Chunk.Width are passed, so the check covers that column
            // span.
            _processor.CheckChunk(chunk.WorldPos.x, Chunk.Width);
        }
        public void Clear()
        {
            _container.GameEjected -= Clear;
            _container.World.TileChanged -= CheckFlow;
            _container.UnityEvents.OnTick -= OnTick;
            _container.World.OnExitWorld -= OnExitWorld;

            _processor.Clear();
        }

        private void CheckFlow(IChunk chunk, List<Vector2i> worldPos,
            List<TileData> oldBlock, List<TileData> newBlock, List<ChunkletLayer> layers)
        {
            // The loop stops at the shortest of the three lists, so unmatched extra entries are
            // ignored; only the new tile's ContainsLiquid flag is forwarded.
            for (var i = 0; i < worldPos.Count && i < oldBlock.Count && i < newBlock.Count; i++)
            {
                _processor.UpdateWater(worldPos[i], newBlock[i].ContainsLiquid);
            }
        }
        private void OnTick(long tick)
        {
            _processor.Tick();
            _ticks++;

            // The counter resets once it exceeds 2, so changes flush on ticks 3, 6, 9 and so on.
            if (_ticks > UpdateMeshDurationInTicks)
            {
                _ticks = 0;
                EvolvedBlocks changes;
                if (_accessor.TryGetChanges(out changes))
                {
                    _container.World.UpdateBlock(changes, false, true, true);
                }
            }
        }
        private void OnExitWorld()
        {
            _processor.OnExitWorld();
        }
    }
}
