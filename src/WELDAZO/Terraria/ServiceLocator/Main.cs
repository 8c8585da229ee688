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
        /// Stays null until something assigns it. The create methods below only construct a
        /// MainInstance and never set this property.
        /// </summary>
        public static IMainInstance Instance { get; set; } = null;

        public static void CreateMainMenu()
        {
            // The null check is outside the lock and never repeated inside, so two threads can
            // both construct an instance.
            if (Instance == null)
            {
                lock (Lock)
                {
                    new MainInstance();
                }
            }
        }

        public static void CreateMainGame()
        {
            if (Instance == null)
            {
                lock (Lock)
                {
                    new MainInstance();
                }
            }
        }
    }
}
