using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    /// <summary>
    /// Turns one arm of a creature's model.
    /// </summary>
    public class ArmController : MonoBehaviour
    {
        public void SetAngle(float angle)
        {
            transform.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
