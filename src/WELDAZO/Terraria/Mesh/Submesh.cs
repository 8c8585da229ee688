namespace WELDAZO.Terraria.Mesh
{
    /// <summary>
    /// The triangle lists of a chunklet's mesh, one per material.
    /// </summary>
    public enum Submesh
    {
        MainTiles,
        NonColliders,
        Mask,
        Water,
        Wall
    }
}
