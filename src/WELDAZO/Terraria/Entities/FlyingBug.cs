/*
 * Declares a HostileFlyingEntity subclass with only an empty constructor.
 */
namespace WELDAZO.Terraria.Entities
{
 public class FlyingBug : HostileFlyingEntity
 {
  public FlyingBug()
  {
  }
 }
}
