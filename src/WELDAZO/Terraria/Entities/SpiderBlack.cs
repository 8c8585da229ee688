/*
 * Declares a HostileEntity subclass with only an empty constructor.
 */
namespace WELDAZO.Terraria.Entities
{
 public class SpiderBlack : HostileEntity
 {
  public SpiderBlack()
  {
  }
 }
}
