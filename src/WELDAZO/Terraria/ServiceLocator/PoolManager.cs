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
        private readonly List<ParticlesGO> _particles = new List<ParticlesGO>();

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

        /// <summary>
        /// Particles of that type that were disposed (made inactive) are handed out again.
        /// </summary>
        public ParticlesGO GetParticles(ParticleType type)
        {
            ParticlesGO particles = _particles.Find(free => free.name == type.ToString() && !free.gameObject.activeSelf);
            if (particles == null)
            {
                particles = new GameObject(type.ToString()).AddComponent<ParticlesGO>();
                _particles.Add(particles);
            }
            return particles;
        }
    }
}
