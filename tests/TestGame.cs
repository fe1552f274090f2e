using System;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using Billing;
using Facebook.Unity;
using Host;
using PlayServices;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// The engine stand-in is static: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as its users do, through the host's scene and commands, with the stand-ins'
    /// test switches back at their defaults (ads loaded and watched, stores unpaid, signed out) and
    /// Random seeded, so no test depends on another's leftovers.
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

        public static Commands Start(string saveFolder = null)
        {
            Appodeal.SetLoadedForTests(true);
            Appodeal.SetSkipForTests(false);
            BillingStore.PayForTests(false);
            FB.LogOut();
            FB.FailApiForTests(false);
            FB.Canvas.PayForTests(false);
            PlatformSignIn.SignOut();
            Analytics.Events.Clear();
            // Wandering, missions, rewards and flights are drawn at random, and a drag aims where its target
            // stood when it began: the same draws each run.
            UnityEngine.Random.InitState(8);
            return Program.Start(saveFolder ?? NewSaveFolder());
        }

        /// <summary>A new game past the tutorial's first part: one order-2 monkey in room 0, its new-monkey pop-up open.</summary>
        public static Commands Played(string saveFolder = null)
        {
            Commands game = Start(saveFolder);
            game.Play(FirstTutorialPart);
            return game;
        }

        /// <summary>Runs the lines in turn, each without an error, and returns what they printed.</summary>
        public static string Play(this Commands game, params string[] lines) =>
            string.Concat(lines.Select(line =>
            {
                string output = game.Run(line);
                Assert.DoesNotContain("error:", output);
                return output;
            }));

        /// <summary>The app was last closed or paused this many seconds ago.</summary>
        public static void AwayFor(double seconds) =>
            PlayerPrefs.SetString("OfflineTime", DateTime.Now.AddSeconds(-seconds).ToBinary().ToString());
    }
}
