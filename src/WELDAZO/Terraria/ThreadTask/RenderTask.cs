using Terraria.ThreadPool;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.ThreadTask
{
    /// <summary>
    /// Applies a built MeshData to its chunklet on the main thread.
    /// </summary>
    public class RenderTask : ITask
    {
        private readonly IChunklet _chunklet;
        private readonly MeshData _meshData;

        public RenderTask(IChunklet chunklet, MeshData meshData, Priority priority)
        {
            _chunklet = chunklet;
            _meshData = meshData;
            Priority = priority;
        }

        public Priority Priority { get; }

        public void Execute()
        {
        }
    }
}
