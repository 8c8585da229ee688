namespace WELDAZO.Terraria.Light
{
    /// <summary>
    /// The light of one tile, 0 (dark) to 255 (daylight). Undefined marks a tile outside the world.
    /// </summary>
    public struct LightData
    {
        public const byte Max = 255;

        public byte Value;
        public bool IsDefined;

        public LightData(byte value)
        {
            Value = value;
            IsDefined = true;
        }

        public static LightData Undefined => default(LightData);

        public static LightData Daylight => new LightData(Max);
    }
}
