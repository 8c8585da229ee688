// Stand-in for the GameAnalytics analytics service's API, written for this project's scripts; not the SDK.
// It sends nothing anywhere: it only records the design events it is sent, so tests can read them back.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        private static readonly List<string> _designEvents = new List<string>();

        public static Settings SettingsGA { get; } = new Settings();

        /// <summary>Design events in the order they were sent.</summary>
        public static IReadOnlyList<string> DesignEvents => _designEvents;

        public static void Initialize()
        {
        }

        public static void NewDesignEvent(string eventName) => _designEvents.Add(eventName);

        public sealed class Settings
        {
            public void SetKeys(string gameKey, string secretKey)
            {
            }
        }
    }
}
