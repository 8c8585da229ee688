using System.Collections.Generic;
using UnityEngine;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.Particles;

namespace WELDAZO.Terraria.ServiceLocator
{
    /// <summary>
    /// Reuses objects that are made often.
    /// </summary>
    public class PoolManager
    {
        private readonly Stack<MeshData> _meshDatas = new Stack<MeshData>();

        public MeshData GetMeshData()
        {
            lock (_meshDatas)
            {
                return _meshDatas.Count > 0 ? _meshDatas.Pop() : new MeshData();
            }
        }

        public void ReturnMeshData(MeshData meshData)
        {
            lock (_meshDatas)
            {
                _meshDatas.Push(meshData);
            }
        }

        public ExplodingCorpseController GetExplodingCorpseController()
        {
            return new ExplodingCorpseController();
        }

        public ParticlesGO GetParticles(ParticleType type)
        {
            return new GameObject(type.ToString()).AddComponent<ParticlesGO>();
        }
    }
}
