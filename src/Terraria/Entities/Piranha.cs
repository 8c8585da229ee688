/*
 * Declares a HostileSwimmingEntity subclass with only an empty constructor.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Strategies;

namespace Terraria.Entities
{
 public class Piranha : HostileSwimmingEntity
 {
  public Piranha()
  {
  }
 }
}
