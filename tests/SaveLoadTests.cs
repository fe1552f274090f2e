/*
 * Plays a game through the Commands text interface, ends it by quit, by pause, or with a
 * tutorial-time save, then starts a new game on the same save folder and checks what comes back.
 * Screen turns a full show dump into the lines that must survive a restart. Timers reads the three
 * countdowns straight from their singletons. Both must be taken before the first game is dropped,
 * because the new game's values are compared against them.
 */
using System.Linq;
using Billing;
using Host;
using Misc;
using SmartLocalization;
using Xunit;

namespace Tests
{
    public class SaveLoadTests
    {
        /// <summary>
        /// Opened before the capture and again after each restart, so both compared screens have
        /// the same panels shown.
        /// </summary>
        static readonly string[] Panels = { "click MonkeyShopButton", "click PowerUpShopButton", "click DailyMissionsButton" };

        // After the command, the screen lines a restart must give back: all but the tutorial part
        // running, sounds and animations, the first second's coin rate and the ticking timer texts.
        static string[] Screen(Commands game, string command)
        {
            game.Play(command);
            // A line is dropped when the text before its first colon contains Time, so a label
            // such as RocketInBarTimer is dropped too. Empty lines left by the trailing newline
            // are removed as well.
            return game.Run("show").Split('\n').Where(l => l.Length > 0 && !l.Split(':')[0].Contains("Time") && !l.StartsWith("tutorial:")
                && !l.StartsWith("sound ") && !l.StartsWith("animation ") && !l.StartsWith("CoinsPerSecText") && !l.StartsWith("MonkeyCoinText")).ToArray();
        }

        /// <summary>
        /// Returns the happy-monkey, loot box and daily reward countdowns, in that order. The
        /// restart check zips them pairwise with this order, so the two calls must list the same
        /// singletons.
        /// </summary>
        static float[] Timers() => new[] { ModifiersControl.instance.GetHappyMonkeyRemainingTime(), LootBoxManager.instance.RemainingTime, DailyRewardManager.instance.RemainingTime };

        [Fact]
        public void PlayedGameComesBackAfterQuitAndRestart()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Played(folder);
            // Two monkeys of order 6 (max order), coins for the shops, a pack of diamonds bought.
            game.Play("key Space", "key Space", "click CloseNewMonkeyButton", "wait 30", "click MonkeyShopButton", "click BuyMonkeyButton_1",
                "click CloseMonkeyShopButton", "click PowerUpShopButton", "click BuyPowerUpCoins_MiracleOfLife", "click BuyPowerUpCoins_HappyMonkey",
                "click ClosePowerUpShopButton", "click DiamondStoreButton");
            // Lets the diamond purchase below go through; without it the store answers with no
            // change.
            BillingStore.PayForTests(true);
            game.Play("click Buy70DiamondsButton", "click CloseDiamondStoreButton");
            game.Play("click OptionsButton", "click MusicButton", "click FXButton", "click LanguageButton", "click CloseOptionsButton",
                "click LootBoxButton", "click LootBoxClaimButton", "click ClaimRewardButton", "click CloseLootBoxButton", "wait 10");
            game.Play(Panels);
            // Read before quit, since Screen with quit ends the game and the restart is held to
            // these values.
            float[] timers = Timers();
            string[] before = Screen(game, "quit");
            Assert.Contains(before, l => l.StartsWith("diamonds: 7"));
            Assert.Contains(before, l => l.StartsWith("room 0 monkeys: order 2 x1, order 6 x2, order 1 x1; containers "));
            Assert.Contains("PowerUpCoinsPrice_HappyMonkey: 2K", before);
            // Every countdown must still be running, so the restart check compares live timers.
            Assert.True(timers.All(t => t > 0));

            game = TestGame.Start(folder);
            game.Play(Panels);
            // Equal line for line and in the same order, after the same filter.
            Assert.Equal(before, Screen(game, "show"));
            string screen = game.Run("show");
            Assert.DoesNotContain("tutorial: part 0 step", screen);
            Assert.Contains("sound MusicSource: backgroundMusic (muted)\n", screen);
            Assert.Contains("sound UIFXSource: openSpaceWindow (muted)\n", screen);
            Assert.Equal("Hola, ", LanguageManager.Instance.GetTextValue("HELLO.Key"));
            // Timers less the offline time, which includes building the scene again.
            Assert.All(Timers().Zip(timers), t => Assert.InRange(t.First, t.Second - 3, t.Second + 1));
        }

        [Fact]
        public void PauseSavesForAGameKilledWhilePausedAndResumeCarriesOn()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Played(folder);
            // Planet 1 given the monkeys it asks for, then two special monkeys merged: a rocket flies.
            game.Play("key Space", "key Space", "key Space", "click CloseNewMonkeyButton", "click MonkeyShopButton", "click BuyMonkeyButton_1",
                "click CloseMonkeyShopButton", "click PlanetBarButton", "click LockedMonkey_0_1", "click LockedMonkey_0_6", "click ClosePlanetPopUp_0",
                "drag Monkey_Room0_6 Monkey_Room0_6", "click PowerUpShopButton", "click BuyPowerUpCoins_MiracleOfLife", "click ClosePowerUpShopButton", "wait 10");
            // Pause alone must save: the same lines must come back on resume and after a restart
            // that never saw quit.
            string[] paused = Screen(game, "pause");
            Assert.Contains("room 0 monkeys: order 2 x1; containers 1; planet unlocked", paused);
            Assert.Equal(paused, Screen(game, "resume"));
            // Left paused and never quit, so the next start can only rely on what the pause saved.
            game.Play("pause");

            game = TestGame.Start(folder);
            Assert.Equal(paused, Screen(game, "show"));
            // The rocket flies on and lands in room 1; the room chosen then is kept by a pause.
            Assert.Contains("RocketInBarTimer: 00:1", game.Run("show"));
            game.Play("wait 20", "click PlanetSelectorButton", "click PlanetSelector_1");
            string[] moved = Screen(game, "pause");
            Assert.Contains("room: 1", moved);
            Assert.Contains("room 1 monkeys: order 7 x1", moved);
            game = TestGame.Start(folder);
            // Only the first seven lines are compared after this second restart.
            Assert.Equal(moved.Take(7), Screen(game, "show").Take(7));
        }

        [Fact]
        public void BoughtDiamondsOutliveTheClearedSaveOfAGameLeftInTheTutorial()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Start(folder);
            BillingStore.PayForTests(true);
            game.Play("click DiamondStoreButton", "click Buy70DiamondsButton");
            Assert.Contains("diamonds: 70\n", game.Run("show"));
            game.Run("quit");

            game = TestGame.Start(folder);
            Assert.Contains("diamonds: 0\n", game.Run("show"));
            // The shown count starts from zero because the save of a game left in the tutorial is
            // cleared, while the bought total is kept apart and still holds 70.
            Assert.Equal(70m, SaveManager.Instance.LoadBoughtDiamonds());
        }
    }
}
