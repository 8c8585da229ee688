/*
 * Keeps the single IMainInstance in a static property and creates it on demand. Both Create
 * methods run the same double-checked lock and build a MainInstance only so that its constructor
 * assigns Instance.
 */
namespace WELDAZO.Terraria.ServiceLocator
{
    /// <summary>
    /// Pseudo-static wrapper class for MainInstance single instance
    /// </summary>
    public class Main
    {
        private static readonly object Lock = new object();

        public Main()
        {
        }

        /// <summary>
        /// Set by the MainInstance's constructor.
        /// </summary>
        public static IMainInstance Instance { get; set; } = null;

        public static void CreateMainMenu()
        {
            // The outer check skips locking once Instance exists. The inner check stops a thread
            // that waited on Lock from building a second instance.
            if (Instance == null)
            {
                lock (Lock)
                {
                    if (Instance == null)
                    {
                        new MainInstance();
                    }
                }
            }
        }

        public static void CreateMainGame()
        {
            if (Instance == null)
            {
                lock (Lock)
                {
                    if (Instance == null)
                    {
                        new MainInstance();
                    }
                }
            }
        }
    }
}
