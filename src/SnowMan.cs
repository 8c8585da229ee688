/// <summary>
/// Declares a hostile entity type that adds nothing beyond an empty constructor.
/// </summary>
public class SnowMan : WELDAZO.Terraria.Entities.HostileEntity
{
	public SnowMan ()
	{
	}
}
