// Stand-in for the Anima2D package's API, written for this project's scripts; not the package.
namespace Anima2D
{
    /// <summary>A skinned sprite's renderer: only its sorting order and shared material are kept.</summary>
    public class SpriteMeshInstance : UnityEngine.Component
    {
        public int sortingOrder { get; set; }

        public UnityEngine.Material sharedMaterial { get; set; }
    }
}
