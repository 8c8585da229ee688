// Stand-in for the game engine's API (UnityEngine), written for this project's scripts; not the engine.
// Sound, materials, canvases and meshes: data holders only, nothing is played or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length { get; set; }

        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    /// <summary>Plays nothing; isPlaying stays true for clip.length seconds after Play.</summary>
    public class AudioSource : Behaviour
    {
        private double _stopAt;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            _stopAt = Engine.Now + (clip?.length ?? 0f);
        }

        internal void Step(double now)
        {
            if (isPlaying && now >= _stopAt)
            {
                isPlaying = false;
            }
        }

        internal override Object CloneForInstantiate()
        {
            var copy = (AudioSource)base.CloneForInstantiate();
            copy.isPlaying = false;
            return copy;
        }
    }

    /// <summary>Draws nothing, so the vector properties it is given are not kept.</summary>
    public class Material : Object
    {
        /// <summary>A blank material with no properties.</summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
        }

        public void SetVector(string name, Vector4 value)
        {
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    /// <summary>Mesh data. Arrays are copied in and out, so changing a returned array changes nothing.</summary>
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Color[] _colors = new Color[0];
        private List<int[]> _triangles = new List<int[]> { new int[0] };

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set => _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])_uv.Clone();
            set => _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone();
        }

        public Color[] colors
        {
            get => (Color[])_colors.Clone();
            set => _colors = value == null ? new Color[0] : (Color[])value.Clone();
        }

        /// <summary>Setting it adds empty triangle lists or drops the last ones.</summary>
        public int subMeshCount
        {
            get => _triangles.Count;
            set
            {
                while (_triangles.Count < value)
                {
                    _triangles.Add(new int[0]);
                }
                if (value >= 0 && _triangles.Count > value)
                {
                    _triangles.RemoveRange(value, _triangles.Count - value);
                }
            }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (IsSubmesh(submesh))
            {
                _triangles[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
            }
        }

        public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles?.ToArray(), submesh);

        public int[] GetTriangles(int submesh) => IsSubmesh(submesh) ? (int[])_triangles[submesh].Clone() : new int[0];

        /// <summary>Empties vertices, uv, colours and every triangle list; subMeshCount is kept.</summary>
        public void Clear()
        {
            _vertices = new Vector3[0];
            _uv = new Vector2[0];
            _colors = new Color[0];
            for (int i = 0; i < _triangles.Count; i++)
            {
                _triangles[i] = new int[0];
            }
        }

        private bool IsSubmesh(int submesh)
        {
            if (submesh >= 0 && submesh < _triangles.Count)
            {
                return true;
            }
            Debug.LogError("Submesh index " + submesh + " is out of range (subMeshCount " + _triangles.Count + ").");
            return false;
        }

        internal override Object CloneForInstantiate()
        {
            var copy = (Mesh)base.CloneForInstantiate();
            copy._triangles = new List<int[]>(_triangles);
            return copy;
        }
    }
}
