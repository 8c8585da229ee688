/*
 * Serializable pair of public float fields X and Y, both set by the constructor.
 */
namespace WELDAZO.Terraria.Entities.Settings
{
[System.Serializable]
public class SizeSettings
{
    public float X;
    public float Y;

    public SizeSettings(float x, float y)
    {
        X = x;
        Y = y;
    }
    
}
    
}
