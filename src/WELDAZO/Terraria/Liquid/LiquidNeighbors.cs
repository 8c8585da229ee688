namespace WELDAZO.Terraria.Liquid
{
    /// <summary>
    /// The heights of the same liquid beside a liquid tile, and whether it goes on below.
    /// </summary>
    public struct LiquidNeighbors
    {
        public float RightUp;
        public float LeftUp;
        public bool IsDown;
    }
}
