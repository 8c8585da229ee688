namespace WELDAZO.Terraria.Light
{
    /// <summary>
    /// The light of a tile and of its eight neighbours, for smooth corner colours.
    /// </summary>
    public struct LightDatas
    {
        public LightData Current;
        public LightData Top;
        public LightData Bottom;
        public LightData Left;
        public LightData Right;
        public LightData TopLeft;
        public LightData TopRight;
        public LightData BottomLeft;
        public LightData BottomRight;
    }
}
