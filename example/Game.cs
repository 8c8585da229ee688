using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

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

        /// <summary>
        /// Places a block as the player does.
        /// </summary>
        public static void Build(int x, int y, ItemId id)
        {
            Main.Instance.World.UpdateBlock(new Vector2i(x, y), new TileData(id), ChunkletLayer.Main, true, false, true);
        }

        public static void Leave(GameObject scene)
        {
            Object.Destroy(scene);
        }
    }
}
