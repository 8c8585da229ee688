using System.Collections.Generic;
using Terraria.ThreadPool;
using Utilities;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.ThreadTask
{
    using ServiceLocator = WELDAZO.Terraria.ServiceLocator.Main;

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

        /// <summary>
        /// Fills the chunklet's mesh, one triangle list per submesh, keeps its special blocks and
        /// hands the MeshData back to the pool.
        /// </summary>
        public void Execute()
        {
            UnityEngine.Mesh mesh = _chunklet.Mesh;
            mesh.Clear();
            mesh.subMeshCount = _meshData.Triangles.Length;
            mesh.vertices = _meshData.Vertices.ToArray();
            mesh.uv = _meshData.Uv.ToArray();
            mesh.colors = _meshData.Colors.ToArray();
            for (int i = 0; i < _meshData.Triangles.Length; i++)
            {
                mesh.SetTriangles(_meshData.Triangles[i], i);
            }
            foreach (KeyValuePair<Vector2i, SpecialBlockType> block in _meshData.SpecialBlocks)
            {
                _chunklet.SpecialBlocks[block.Key] = block.Value;
            }
            _chunklet.IsRendered = true;
            _meshData.Clear();
            ServiceLocator.Instance.PoolManager.ReturnMeshData(_meshData);
        }
    }
}
