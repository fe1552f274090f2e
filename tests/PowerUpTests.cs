/*
 * Checks power-ups bought in the shop or granted by ads: prices per currency and level, running
 * timers, stacking and its cap, Happy Monkey's doubled income, Miracle of Life containers and The
 * Safe's offline payout. Tests that restart take a folder from TestGame.NewSaveFolder, quit, move
 * the clock with TestGame.AwayFor and start again on that folder; pause and resume do the same
 * inside one game. Left reads an effect's remaining seconds from its ModifierEffect, and Coins the
 * live balance, each sampled right before the step it measures.
 */
using System.Text.RegularExpressions;
using AppodealAds.Unity.Api;
using Host;
using InGame;
using Misc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PowerUpTests
    {
        // A game past the tutorial's first part (2906 coins, one monkey earning 2 a second), power-up shop open.
        static Commands Played(string folder)
        {
            Commands game = TestGame.Played(folder);
            game.Run("click PowerUpShopButton");
            return game;
        }

        static decimal Coins => GameManager.Instance.currentCoins;

        static int Left(Commands game, string effect) => game.Scene.Get<ModifierEffect>(effect).GetTimeRemaining();

        [Fact]
        public void BuyingPowerUpsTakesMoneyRunsTimerRaisesLevelUntilMax()
        {
            // null because this test never restarts, so no save folder is kept.
            Commands game = Played(null);
            decimal coins = Coins;
            string output = game.Run("click BuyPowerUpCoins_HappyMonkey");
            Assert.Equal(coins - 500, Coins);
            // A notification is scheduled for the end of the 300 s run.
            Assert.Contains("Notification 2 in 300 s", output);
            Assert.Contains("HappyMonkeyTimeText: 00:05:00\n", output);
            Assert.Contains("PowerUpCoinsPrice_HappyMonkey: 2K\n", output);
            // Only the price of the currency spent rises.
            Assert.DoesNotContain("PowerUpDiamondsPrice_HappyMonkey", output);
            // The next level lasts 10 minutes.
            Assert.Contains("PowerUpDuration_HappyMonkey: 00:10:00hrs\n", output);
            Assert.Contains("sound UIFXSource: buyPowerUp\n", output);

            // No diamonds: refused and red; the colours follow the balance within a second.
            Text diamondPrice = game.Scene.Get<Text>("PowerUpDiamondsPrice_HappyMonkey");
            Assert.Contains("sound UIFXSource: storeProhibed\n", game.Run("click BuyPowerUpDiamonds_HappyMonkey"));
            Assert.Equal(Color.red, diamondPrice.color);
            GameManager.Instance.UpdateDiamonds(100);
            game.Run("wait 1");
            Assert.Equal(Color.white, diamondPrice.color);

            // Bought again while running: the time stacks.
            output = game.Run("click BuyPowerUpDiamonds_HappyMonkey");
            // 100 − 5 = 95, so the first diamond level cost 5.
            Assert.Contains("diamonds: 95\n", output);
            // About 4:59 was still running, and the diamond purchase added 5 minutes to it.
            Assert.Contains("HappyMonkeyTimeText: 00:09:59\n", output);
            Assert.Contains("PowerUpDiamondsPrice_HappyMonkey: 10\n", output);
            Assert.DoesNotContain("PowerUpCoinsPrice_HappyMonkey", output);

            GameManager.Instance.UpdateCoins(100000);
            coins = Coins;
            game.Run("click BuyPowerUpCoins_HappyMonkey");
            game.Run("click BuyPowerUpCoins_HappyMonkey");
            // Two more coin levels cost 10000 together, the first of them the 2K shown above.
            Assert.Equal(coins - 10000, Coins);
            // The last level of the coin price is reached: nothing more is sold for coins, that price turns grey.
            output = game.Run("click BuyPowerUpCoins_HappyMonkey");
            Assert.Contains("sound UIFXSource: storeProhibed\n", output);
            Assert.DoesNotContain("coins:", output);
            Assert.Equal(Color.grey, game.Scene.Get<Text>("PowerUpCoinsPrice_HappyMonkey").color);
            // The diamond price has levels left: diamonds still buy.
            Assert.Contains("diamonds: 85\n", game.Run("click BuyPowerUpDiamonds_HappyMonkey"));
        }

        [Fact]
        public void StackedTimeIsCappedAtTheMaximum()
        {
            Commands game = Played(null);
            AdsController ads = game.Scene.Get<AdsController>("AdsController");
            for (int i = 0; i < 7; i++)
            {
                ads.HappyMonkeyAd();
                game.Run("wait 0.1");
            }
            // Seven ads of 300 s each would stack to 2100 s, but the timer stops at 1800.
            Assert.Equal(1800, Left(game, "HappyMonkeyEffect"));
        }

        [Fact]
        public void HappyMonkeyFromAnAdDoublesTheCoinRateWhileTheFrameShowsTimeLeft()
        {
            Commands game = Played(null);
            Assert.DoesNotContain("HappyMonkeyTimeText", game.Run("show"));
            game.Run("wait 1");
            decimal before = Coins;
            string output = game.Run("click HappyMonkeyAdButton");
            Assert.Contains("HappyMonkeyTimeText: 00:05:00\n", output);
            // The ad grants time, not coins.
            Assert.Equal(before, Coins);
            game.Run("wait 1");
            // One second at 2 a second, doubled, gives 4.
            Assert.Equal(before + 4, Coins);
            Assert.Contains("HappyMonkeyTimeText: 00:04:5", game.Run("wait 1"));
            Assert.Contains("HappyMonkeyTimeText: (gone)\n", game.Run("wait 300"));
            before = Coins;
            game.Run("wait 1");
            // After the run ends the rate is back to 2.
            Assert.Equal(before + 2, Coins);
        }

        [Fact]
        public void MiracleOfLifeSpawnsContainersThatHatchAndAreKept()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = Played(folder);
            // The first level, bought with either currency, already shortens the spawn time: 8.5 s, then 7 s.
            GameManager.Instance.UpdateDiamonds(100);
            Assert.Contains("PowerUpDuration_MiracleOfLife: 7sec\n", game.Run("click BuyPowerUpDiamonds_MiracleOfLife"));
            Assert.DoesNotContain("containers", game.Run("wait 6.9"));
            // The container appears between 6.9 and 7.1 s, matching the 7 s spawn time.
            Assert.Contains("room 0 monkeys: order 2 x1; containers 1\n", game.Run("wait 0.2"));
            Assert.Contains("containers 2\n", game.Run("wait 7"));
            game.Run("quit");

            game = TestGame.Start(folder);
            // Both containers survived the restart.
            Assert.Contains("room 0 monkeys: order 2 x1; containers 2\n", game.Run("show"));
            Assert.Contains("room 0 monkeys: order 2 x1, order 1 x1; containers 1\n", game.Run("tap Container_Room0"));
        }

        [Fact]
        public void TheSafePaysTheOfflineSecondsInItsPopUpAndAnAdDoublesThemOnce()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = Played(folder);
            // The safe must be running when the game quits for the offline pay to happen.
            game.Run("click BuyPowerUpCoins_TheSafe");
            decimal coins = Coins;
            game.Run("quit");
            TestGame.AwayFor(100);

            game = TestGame.Start(folder);
            string screen = game.Run("show");
            Assert.Contains("popups: TheSafePopUp\n", screen);
            int paid = int.Parse(Regex.Match(screen, @"SafeQuantityText: (\d+)\n").Groups[1].Value);
            // 100 s away at 2 a second is 200; the restart may add a couple of seconds, hence up
            // to 204.
            Assert.InRange(paid, 200, 204);
            Assert.Equal(coins + paid, Coins);
            // The finished ad pays the same amount again.
            Assert.Contains("result: Finished", game.Run("click DuplicateSafeButton"));
            Assert.Equal(coins + 2 * paid, Coins);
            // The button turns off after one use, so a second click pays nothing.
            Assert.Contains("DuplicateSafeButton is not interactable", game.Run("click DuplicateSafeButton"));
            Assert.Equal(coins + 2 * paid, Coins);
        }

        // Seconds the safe and Happy Monkey had left at close, away 100 s: the coins paid (2 a second, doubled while happy).
        [Theory]
        [InlineData(50, 0, 100)]
        [InlineData(3000, 50, 300)]
        // Both outlast the time away: all 100 s paid double, not only what is left after it.
        [InlineData(150, 150, 400)]
        [InlineData(0, 0, 0)]
        public void OfflineCoinsFollowTheSafeAndHappyMonkeyAndTheSafeIsReArmed(int safeLeft, int happyLeft, int coins)
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = Played(folder);
            game.Run("click BuyPowerUpCoins_TheSafe");
            game.Run("click BuyPowerUpCoins_HappyMonkey");
            // Slot 1 takes the safe's seconds and slot 3 Happy Monkey's, replacing the times just
            // bought.
            SaveManager.Instance.UpdateRemainingTimeOfPowerUp(1, safeLeft);
            SaveManager.Instance.UpdateRemainingTimeOfPowerUp(3, happyLeft);
            // Row 3000, 50: all 100 s are paid and the first 50 doubled, 50 × 4 + 50 × 2 = 300.
            // Row 50, 0: only the safe's 50 s, 50 × 2 = 100.
            decimal before = Coins;
            game.Run("quit");
            TestGame.AwayFor(100);

            game = TestGame.Start(folder);
            string screen = game.Run("show");
            // The restart itself may add a second away.
            Assert.InRange(Coins - before, coins, coins > 0 ? coins + 4 : 0);
            Assert.Contains(coins > 0 ? "popups: TheSafePopUp\n" : "popups: none\n", screen);
            // A safe that ran out while away starts again with its levelled duration.
            int left = safeLeft > 100 ? safeLeft - 100 : 7200;
            Assert.InRange(Left(game, "TheSafeEffect"), left - 1, left);
        }

        [Fact]
        public void OnResumeTheSafePaysThePauseAndASkippedOrMissingAdDoublesNothing()
        {
            Commands game = Played(null);
            game.Run("click BuyPowerUpCoins_TheSafe");
            game.Run("pause");
            TestGame.AwayFor(60);
            decimal before = Coins;
            string output = game.Run("resume");
            Assert.Contains("TheSafePopUp", output);
            // 60 s paused at 2 a second is 120.
            Assert.Contains("SafeQuantityText: 120\n", output);
            Assert.Equal(before + 120, Coins);

            // With no ad loaded, the doubling attempt shows the no-connection screen.
            Appodeal.SetLoadedForTests(false);
            Assert.Contains("NoConnectionScreen: No connection", game.Run("click DuplicateSafeButton"));
            Appodeal.SetLoadedForTests(true);
            Appodeal.SetSkipForTests(true);
            // A skipped ad closes the pop-up without doubling.
            Assert.Contains("SafeQuantityText: (gone)\n", game.Run("click DuplicateSafeButton"));
            Assert.Equal(before + 120, Coins);
        }

        [Fact]
        public void TimersLoseTheOfflineSecondsAcrossARestartAndAPause()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = Played(folder);
            game.Run("click BuyPowerUpCoins_HappyMonkey");
            game.Run("click BuyPowerUpCoins_Speedster");
            game.Run("wait 10");
            game.Run("quit");
            TestGame.AwayFor(100);

            game = TestGame.Start(folder);
            // 300 s bought, 10 s played and 100 s away leave 190, give or take a second for the
            // restart.
            Assert.InRange(Left(game, "HappyMonkeyEffect"), 189, 191);
            Assert.InRange(Left(game, "SpeedsterEffect"), 189, 191);
            // 190 s reads 00:03:10.
            Assert.Contains("HappyMonkeyTimeText: 00:03:1", game.Run("show"));
            game.Run("pause");
            TestGame.AwayFor(150);
            game.Run("resume");
            // 190 − 150 = 40 left.
            Assert.InRange(Left(game, "HappyMonkeyEffect"), 39, 41);
            // A timer that ran out while away is not restarted.
            game.Run("pause");
            TestGame.AwayFor(1000);
            game.Run("resume");
            game.Run("wait 1");
            // 1000 s away outlasts the 40 s left, so the timer is gone.
            Assert.DoesNotContain("HappyMonkeyTimeText", game.Run("show"));
        }

        // The Happy Monkey ad: a skipped video grants nothing, none loaded shows NoConnection, a finished one grants it.
        [Fact]
        public void AdRewardsOnlyAFinishedVideo()
        {
            Commands game = Played(null);
            Appodeal.SetSkipForTests(true);
            Assert.Contains("result: Skipped", game.Run("click HappyMonkeyAdButton"));
            Appodeal.SetLoadedForTests(false);
            Assert.Contains("NoConnectionScreen: No connection", game.Play("wait 8", "click HappyMonkeyAdButton"));
            Assert.Equal(0, Left(game, "HappyMonkeyEffect"));
            Appodeal.SetLoadedForTests(true);
            Appodeal.SetSkipForTests(false);
            // A finished video grants the full 300 s.
            Assert.Contains("HappyMonkeyTimeText: 00:05:00\n", game.Play("wait 8", "click HappyMonkeyAdButton"));
            Assert.Equal(300, Left(game, "HappyMonkeyEffect"));
        }
    }
}
