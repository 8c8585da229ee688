/*
 * Kinds of particle effect; OnFire is the only one.
 */
namespace WELDAZO.Terraria.Client.Particles
{
    public enum ParticleType
    {
        OnFire
    }
}
