/*
 * Declares a peaceful walking entity parameterised by RoamCreatureAction, with no members of its
 * own.
 */
using WELDAZO.Terraria.Entities.Actions;

namespace WELDAZO.Terraria.Entities
{
 public class Heartmob : PeacefulWalkingEntity<RoamCreatureAction>
 {
  public Heartmob()
  {

  }
 }
}
