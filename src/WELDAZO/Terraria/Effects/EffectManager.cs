namespace WELDAZO.Terraria.Effects
{
    public class EffectManager : IEffectManager
    {
        public float MoveSpeedBonus { get; set; }
        public bool IsUmbrella { get; set; }
    }
}
