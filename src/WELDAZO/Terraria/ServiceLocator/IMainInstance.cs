using System;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.UI;
using WELDAZO.Terraria.WorldDatas;

namespace WELDAZO.Terraria.ServiceLocator
{
    /// <summary>
    /// The game's services, reached through Main.Instance.
    /// </summary>
    public interface IMainInstance
    {
        IWorld World { get; }
        UnityEvents UnityEvents { get; }
        PoolManager PoolManager { get; }
        BuildManager BuildManager { get; }
        CobwebManager CobwebManager { get; }
        PrefsManager PrefsManager { get; }
        FloatingTextManager FloatingTextManager { get; }
        EntityRegistry EntityRegistry { get; }

        event Action GameEjected;

        /// <summary>
        /// Leaves the game: the world is exited, GameEjected is raised and Main.Instance is freed.
        /// </summary>
        void Eject();
    }
}
