using UnityEngine;

namespace WELDAZO.Terraria.ServiceLocator
{
    /// <summary>
    /// The component the game scene holds: it starts the game and leaves it with the scene.
    /// </summary>
    public class GameStart : MonoBehaviour
    {
        private void Awake()
        {
            Main.CreateMainGame();
        }

        private void OnDestroy()
        {
            Main.Instance?.Eject();
        }
    }
}
