using UnityEngine;
using WELDAZO.Terraria.ServiceLocator;

namespace Example
{
    /// <summary>
    /// The scene's part: a GameObject holding the game's start component.
    /// </summary>
    public static class Game
    {
        public static GameObject Start()
        {
            Engine.Reset();
            var scene = new GameObject("Game");
            scene.AddComponent<GameStart>();
            return scene;
        }

        public static void Leave(GameObject scene)
        {
            Object.Destroy(scene);
        }
    }
}
