/*
 * Declares a HostileBoss subclass with only an empty constructor.
 */
namespace WELDAZO.Terraria.Entities
{
 public class Hound : HostileBoss
 {
  public Hound()
  {
  }
 }
}
