using UnityEngine;
using WELDAZO.Terraria.Client;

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
            GAController.Instance.SendSceneLoaded("Game", Time.time);
        }

        private void OnDestroy()
        {
            Main.Instance?.Eject();
        }
    }
}
