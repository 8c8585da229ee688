/*
 * Builds and owns the game's services for one session, registering itself in Main.Instance before
 * any of them is made. The constructor creates the world and then the managers that take this
 * instance. It queues a mesh for every chunklet, then each tick queues only the changed ones, and
 * finally hands each chunk to a liquid controller. Eject exits the world, tells listeners and
 * stops queued work.
 */
using System;
using Terraria.ThreadPool;
using UnityEngine;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Liquids;
using WELDAZO.Terraria.UI;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.ServiceLocator
{
    public class MainInstance : IMainInstance
    {
        /// <summary>
        /// A small world: four chunks, 128 tiles wide.
        /// </summary>
        public const int WorldChunks = 4;

        public MainInstance()
        {
            Main.Instance = this;

            UnityEvents = new GameObject("Main").AddComponent<UnityEvents>();
            // The seed is new and random each time, so every new instance gets a different
            // RandomSeed.
            World = new World(WorldChunks, new WorldData { RandomSeed = new System.Random().Next(), WorldId = 1 });
            PoolManager = new PoolManager();
            BuildManager = new BuildManager(this);
            CobwebManager = new CobwebManager(this);
            PrefsManager = new PrefsManager();
            FloatingTextManager = new FloatingTextManager(this);
            GAController.Instance.SendWorldCreated(false);
            QueueMeshes(true);
            UnityEvents.OnTick += tick => QueueMeshes(false);
            EntityRegistry = new EntityRegistry(this);

            // Each chunk is passed to the liquid controller, and the parameterless Notify then
            // runs once after all of them.
            LiquidController liquids = new LiquidController(this);
            foreach (IChunk chunk in World.Chunks)
            {
                liquids.Notify(chunk);
            }
            liquids.Notify();
        }

        public IWorld World { get; }
        public UnityEvents UnityEvents { get; }
        public PoolManager PoolManager { get; }
        public BuildManager BuildManager { get; }
        public CobwebManager CobwebManager { get; }
        public PrefsManager PrefsManager { get; }
        public FloatingTextManager FloatingTextManager { get; }
        public EntityRegistry EntityRegistry { get; }

        public event Action GameEjected;

        public void Eject()
        {
            World.ExitWorld();
            GameEjected?.Invoke();
            ThreadProcessor.Instance.Clear();
            UnityEngine.Object.Destroy(UnityEvents.gameObject);
            // Cleared only if it still holds this instance, so an instance created since keeps its
            // registration.
            if (Main.Instance == this)
            {
                Main.Instance = null;
            }
        }

        /// <summary>
        /// Queues a mesh build for every chunklet, or for those marked changed, clearing the mark.
        /// </summary>
        private void QueueMeshes(bool all)
        {
            foreach (IChunk chunk in World.Chunks)
            {
                foreach (IChunklet chunklet in chunk.Chunklets)
                {
                    if (all || chunklet.IsChanged)
                    {
                        // The mark is cleared before the build is queued, so a change made while
                        // the mesh is being built sets it again and gets rebuilt on a later tick.
                        chunklet.IsChanged = false;
                        // Each foreach iteration has its own chunk and chunklet variables, so
                        // every queued task builds the chunklet it was queued for.
                        ThreadProcessor.Instance.AddTask(() => MeshBuilder.CalculateChunkletMesh(chunk, chunklet.Index), Priority.Background);
                    }
                }
            }
        }
    }
}
