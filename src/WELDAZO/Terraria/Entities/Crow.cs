/*
 * Declares a PeacefulFlyingEntity subclass with only an empty constructor.
 */
namespace WELDAZO.Terraria.Entities
{
 public class Crow : WELDAZO.Terraria.Entities.PeacefulFlyingEntity
 {
  public Crow()
  {
  }
 }
}
