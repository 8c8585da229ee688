namespace WELDAZO.Terraria.Mesh
{
    /// <summary>
    /// Bit numbers of a tile's decor: each set bit is an open side.
    /// </summary>
    public enum BlockStyle : byte
    {
        Bottom = 0,
        Left = 1,
        Top = 2,
        Right = 3
    }

    /// <summary>
    /// Tiles that glow or burn and need an object of their own beside the mesh.
    /// </summary>
    public enum SpecialBlockType
    {
        Ore,
        Torch,
        Flowers,
        Campfire
    }
}
