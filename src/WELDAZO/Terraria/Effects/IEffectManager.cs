namespace WELDAZO.Terraria.Effects
{
    /// <summary>
    /// The effects that act on a creature now.
    /// </summary>
    public interface IEffectManager
    {
        float MoveSpeedBonus { get; }
        bool IsUmbrella { get; }
    }
}
