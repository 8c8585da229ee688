/*
 * Declares a HostileEntity subclass with only an empty constructor.
 */
namespace WELDAZO.Terraria.Entities
{
 public class ArmoredSkeleton : HostileEntity
 {
  public ArmoredSkeleton()
  {
  }
 }
}
