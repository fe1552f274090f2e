using System;
using System.IO;
using AppodealAds.Unity.Api;
using Billing;
using Host;
using UnityEngine.Analytics;
using Xunit;

// The engine stand-in is static: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as its users do, through the host's scene and commands, with the
    /// stand-ins' test switches back at their defaults (ads loaded and watched, store unpaid).
    /// </summary>
    public static class TestGame
    {
        public static string NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "monkey-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The commands that play tutorial part 0 to its end (the README's walk-through).</summary>
        public static readonly string[] FirstTutorialPart =
        {
            "tap TutorialBabyBox", "tap TutorialHint2", "click MonkeyShopButton", "click BuyMonkeyButton_1",
            "click CloseMonkeyShopButton", "tap TutorialHint3", "drag Monkey_Room0_1 Monkey_Room0_1",
        };

        public static void FinishTutorial(Commands game)
        {
            foreach (string line in FirstTutorialPart) game.Run(line);
        }

        public static Commands Start(string saveFolder = null)
        {
            Appodeal.SetLoadedForTests(true);
            Appodeal.SetSkipForTests(false);
            BillingStore.PayForTests(false);
            Analytics.Events.Clear();
            return Program.Start(saveFolder ?? NewSaveFolder());
        }
    }
}
