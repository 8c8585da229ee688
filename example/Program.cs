using System;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Plays the engine's and the player's part: each demo starts the game as its scene would,
    /// acts through the game's public calls and prints what the game computed. Name demos on the
    /// command line to run only those.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var demos = new (string Name, Action Run)[]
            {
                ("world", WorldDemo.Run),
                ("meshes", MeshesDemo.Run),
                ("shop", ShopDemo.Run),
                ("creatures", CreaturesDemo.Run),
                ("liquids", LiquidsDemo.Run),
                ("behaviour", BehaviourDemo.Run),
                ("hits", HitsDemo.Run),
                ("analytics", AnalyticsDemo.Run),
            };

            foreach (var demo in demos.Where(d => args.Length == 0 || args.Contains(d.Name)))
            {
                Console.WriteLine($"=== {demo.Name}");
                demo.Run();
                Console.WriteLine();
            }
        }
    }
}
