namespace Misc.AnalyticsManager.Events
{
    /// <summary>
    /// Names of the custom events UnityAnalyticsManager sends.
    /// </summary>
    public static class AnalyticsEvents
    {
        public const string InitializeGame = "Initialize Game";
        public const string CloseGame = "Close Game";
        public const string ResumeGame = "Resume Game";
        public const string UseLootBox = "Use LootBox";
    }
}
