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
        private readonly List<ExplodingCorpseController> _corpses = new List<ExplodingCorpseController>();

        /// <summary>
        /// The corpse controllers made so far; one that has finished exploding is handed out again.
        /// </summary>
        public IReadOnlyList<ExplodingCorpseController> Corpses => _corpses;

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
            ExplodingCorpseController corpse = _corpses.Find(free => !free.IsExploding);
            if (corpse == null)
            {
                corpse = new ExplodingCorpseController();
                _corpses.Add(corpse);
            }
            return corpse;
        }

        public ParticlesGO GetParticles(ParticleType type)
        {
            return new GameObject(type.ToString()).AddComponent<ParticlesGO>();
        }
    }
}
