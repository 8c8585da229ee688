using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Particles
{
    /// <summary>
    /// Throws a dead creature's pieces apart: each sprite mesh breaks into a few pieces that fly
    /// along the hit direction, each faster than the one before.
    /// </summary>
    public class ExplodingCorpseController
    {
        private const int PiecesPerMesh = 3;
        private const int Frames = 30;
        private const float Step = 0.05f;

        private Task _task;

        /// <summary>
        /// The pieces' positions.
        /// </summary>
        public List<Vector3> Pieces { get; } = new List<Vector3>();

        public bool IsExploding => _task != null && _task.Running;

        public void StartExploding(Vector2 hitDirection, List<Anima2D.SpriteMeshInstance> spriteMeshes)
        {
            Pieces.Clear();
            foreach (Anima2D.SpriteMeshInstance spriteMesh in spriteMeshes)
            {
                for (int i = 0; i < PiecesPerMesh; i++)
                {
                    Pieces.Add(spriteMesh.transform.position);
                }
            }
            _task = new Task(Explode(hitDirection.normalized));
        }

        private IEnumerator Explode(Vector2 direction)
        {
            for (int frame = 0; frame < Frames; frame++)
            {
                for (int i = 0; i < Pieces.Count; i++)
                {
                    Pieces[i] += (Vector3)(direction * Step * (i % PiecesPerMesh + 1));
                }
                yield return null;
            }
        }
    }
}
