/*
 * Drives the game through Commands and checks what it hands to the services around it: saved
 * options and login text, the diamond store with its local and cloud copies, local notifications,
 * analytics events, screenshot sharing, the pay menu and network time. Outcomes are set or read
 * through static hooks such as BillingStore.PayForTests, LocalNotificationScheduler.Scheduled,
 * Analytics.Events and FB.FailApiForTests. FB.FailApiForTests is turned back off inside its test.
 * The network time test runs a small UDP server on loopback, points NTPTest.server at it, and
 * restores the old address in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Billing;
using Facebook.Unity;
using Host;
using InGame;
using LocalNotifications;
using Misc;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Tests
{
    // Options, diamond store, notifications, analytics, sharing, pay menu, network time.
    public class ServicesTests
    {
        /// <summary>
        /// Where the cloud copy of the bought diamonds lives inside a save folder.
        /// </summary>
        static string Cloud(string folder) => Path.Combine(folder, "cloud", "MonkeyNautsDiamonds");

        [Fact]
        public void OptionsSoundsAndLanguageAreSavedAndLoginGreetsInTheChosenLanguage()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Played(folder);
            Assert.Contains("LoginText: Login\n", game.Run("click OptionsButton"));
            // The restore button stays off until the player logs in.
            Assert.Contains("button RestorePurchasesButton: off\n", game.Run("show"));
            Assert.Contains("MusicSource: backgroundMusic (muted)", game.Run("click MusicButton"));
            game.Run("click FXButton");
            game.Run("click LanguageButton");
            string login = game.Run("click LoginButton");
            Assert.Contains("LoginText: Hola, Player\n", login);
            Assert.Contains("button RestorePurchasesButton: on\n", login);
            game.Run("quit");

            game = TestGame.Start(folder);
            Assert.Contains("MusicSource: backgroundMusic (muted)", game.Run("show"));
            game.Run("click OptionsButton");
            OptionsManager options = game.Scene.Get<OptionsManager>("OptionsPanel");
            Assert.Equal(options.musicOffSprite, options.musicImage.sprite);
            Assert.Equal(options.fxOffSprite, options.fxImage.sprite);
            // One click of LanguageButton moved English to Spanish, and the sprite is restored
            // from the save at start.
            Assert.Equal("Language_es", options.buttonImage.sprite.name);
            // The language cycles through all five and wraps back to English.
            for (int i = 0; i < 4; i++)
            {
                game.Run("click LanguageButton");
            }
            // From index 1, four clicks go 2, 3, 4 and wrap to 0.
            Assert.Equal(0, SaveManager.Instance.LoadLanguageIndex());
            Assert.Equal("Language_en", options.buttonImage.sprite.name);
            Assert.Contains("LoginText: Hello, Player\n", game.Run("click LoginButton"));
        }

        [Fact]
        public void DiamondStoreAddsOnlyWhatTheStoreWasPaidForAndKeepsACloudCopy()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Start(folder);
            game.Run("click DiamondStoreButton");
            // Neither logged in nor paid, so the purchase leaves the diamonds as they were.
            Assert.Contains("(no change)", game.Run("click Buy70DiamondsButton"));
            Assert.Equal(0m, SaveManager.Instance.LoadBoughtDiamonds());

            game.Run("click OptionsButton");
            game.Run("click LoginButton");
            BillingStore.PayForTests(true);
            Assert.Contains("diamonds: 70\n", game.Run("click Buy70DiamondsButton"));
            // 70 already bought plus 160 gives 230.
            Assert.Contains("diamonds: 230\n", game.Run("click Buy160DiamondsButton"));
            Assert.Equal(230m, SaveManager.Instance.LoadBoughtDiamonds());
            // The cloud file must hold exactly the bytes of the local bought-diamonds file.
            Assert.Equal(SaveManager.Instance.LoadBoughtDiamondsFile(), File.ReadAllBytes(Cloud(folder)));

            // GameManager saves the cloud copy again every 120 s while the player is logged in.
            File.Delete(Cloud(folder));
            // One second past the 120 s period, so at least one save must have run.
            game.Run("wait 121");
            Assert.True(File.Exists(Cloud(folder)));
        }

        [Fact]
        public void RestorePurchasesFromTheCloudOnceAfterLogin()
        {
            string bought = TestGame.NewSaveFolder();
            Commands game = TestGame.Start(bought);
            game.Run("click OptionsButton");
            game.Run("click LoginButton");
            BillingStore.PayForTests(true);
            game.Run("click DiamondStoreButton");
            game.Run("click Buy70DiamondsButton");
            game.Run("wait 1");

            // Another device: the same cloud saved game, nothing bought here.
            string device = TestGame.NewSaveFolder();
            // File.Copy does not create the target's directory.
            Directory.CreateDirectory(Path.Combine(device, "cloud"));
            File.Copy(Cloud(bought), Cloud(device));
            game = TestGame.Played(device);
            game.Run("click OptionsButton");
            // Before login there is no cloud to restore from, so the button refuses the click.
            Assert.Contains("RestorePurchasesButton is not interactable", game.Run("click RestorePurchasesButton"));
            game.Run("click LoginButton");
            Assert.Contains("diamonds: 70\n", game.Run("click RestorePurchasesButton"));
            Assert.Equal(70m, SaveManager.Instance.LoadBoughtDiamonds());
            // A second restore adds nothing, so the 70 are counted once.
            Assert.Contains("(no change)", game.Run("click RestorePurchasesButton"));
            game.Run("click CloseOptionsButton");
            // After a restore the button is off again when the panel reopens.
            Assert.Contains("button RestorePurchasesButton: off\n", game.Run("click OptionsButton"));
        }

        [Fact]
        public void NotificationsScheduledOnPauseAndPurchaseAndCancelledAtStartAndResume()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Start(folder);
            game.Run("pause");
            ScheduledNotification reminder = Assert.Single(LocalNotificationScheduler.Scheduled);
            // Pausing schedules only the comeback reminder, id 3, one day ahead.
            Assert.Equal((3, 86400, "Your monkeys miss you! Come back and play."), (reminder.id, reminder.seconds, reminder.text));
            game.Run("resume");
            // Resuming cancels every scheduled notification.
            Assert.Empty(LocalNotificationScheduler.Scheduled);

            game.Run("click PowerUpShopButton");
            game.Run("click BuyPowerUpCoins_TheSafe");
            game.Run("click BuyPowerUpCoins_HappyMonkey");
            // The Safe and Happy Monkey each schedule their own id, in the order they were bought.
            Assert.Equal(new[] { (1, 3600, "The Safe has run out. Come back to collect your coins!"), (2, 300, "Happy Monkey is over. Come back and cheer up your monkeys!") },
                LocalNotificationScheduler.Scheduled.Select(n => (n.id, n.seconds, n.text)));

            game.Run("quit");
            // Quit keeps the reminder scheduled; only the next start may clear it.
            Assert.Contains(LocalNotificationScheduler.Scheduled, n => n.id == 3);
            // The device keeps what was scheduled: the restart itself must cancel it.
            Program.Start(folder);
            Assert.DoesNotContain(LocalNotificationScheduler.Scheduled, n => n.id == 3);
        }

        [Fact]
        public void AnalyticsEventsForStartPauseResumeAndLootBox()
        {
            Commands game = TestGame.Start();
            game.Run("pause");
            game.Run("resume");
            // Gives the diamonds that LootBoxDiamondButton spends, so Use LootBox is logged.
            GameManager.Instance.UpdateDiamonds(3);
            game.Run("click LootBoxButton");
            game.Run("click LootBoxDiamondButton");
            Assert.Equal(new[] { "Initialize Game", "Close Game", "Resume Game", "Use LootBox" }, Analytics.Events.Select(e => e.name));
            // The start event carries exactly these keys, in this order.
            Assert.Equal(new[] { "inactive_time", "total_playtime", "last_unlocked_monkey", "last_unlocked_monkey_counter" }, Analytics.Events[0].data.Keys);
            Assert.Contains("sesion_playtime", Analytics.Events[1].data.Keys);
            Assert.Contains("inactive_time", Analytics.Events[2].data.Keys);
            Assert.Contains("time_separation", Analytics.Events[3].data.Keys);
        }

        [Fact]
        public void ShareLogsInAndTakesTheScreenshotThenUploadsIt()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Start(folder);
            game.Run("click OptionsButton");
            string login = game.Run("click ShareButton");
            // The first click only logs in, with publish permission.
            Assert.Contains("FB is logged in with publish permission", login);
            // The screen is read once the frame is drawn.
            Assert.DoesNotContain("ReadPixels", login);
            Assert.Contains("UploadSuccessScreen: Screenshot shared!", game.Run("click ShareButton"));
            FB.FailApiForTests(true);
            Assert.Contains("UploadFailScreen: The upload failed.", game.Run("click ShareButton"));
            // Turned back off so the following clicks and any later test upload normally.
            FB.FailApiForTests(false);
            // Still logged in at the next start, with no screenshot taken yet: one is taken and uploaded.
            game.Run("quit");
            game = Program.Start(folder);
            game.Run("click OptionsButton");
            // The output of the short wait is joined in, since the upload answer may come after
            // the click's own output.
            Assert.Contains("UploadSuccessScreen: Screenshot shared!", game.Run("click ShareButton") + game.Run("wait 0.1"));
            Assert.Contains("Logout Successful", game.Run("click LogOutFacebookButton"));
        }

        [Fact]
        public void PayMenuShowsTheStoresUnpaidAnswer()
        {
            Commands game = TestGame.Start();
            // No payment is granted in this test, so the store's reply is the unpaid one.
            game.Run("type Product coins100");
            Assert.Contains("PayMenu: Error Response: Payment not completed for coins100", game.Run("click Call Pay"));
        }

        [Fact]
        public void NetworkTimeFromTheServerAndDeviceClockWhenUnreachable()
        {
            using var responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)responder.Client.LocalEndPoint).Port;
            // Answers one hour ahead of the device clock, for at most 20 requests or 20 s.
            Task serve = Task.Run(async () =>
            {
                for (int i = 0; i < 20; i++)
                {
                    UdpReceiveResult request = await responder.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(20));
                    byte[] reply = new byte[48];
                    reply[0] = 0x1C;
                    // Whole seconds from 1900 to one hour from now in UTC, the epoch NTP counts
                    // from.
                    ulong seconds = (ulong)(DateTime.UtcNow.AddHours(1) - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                    // The cast through int keeps the same 32 bits; HostToNetworkOrder makes them
                    // big-endian, and they go into bytes 40 to 43.
                    BitConverter.GetBytes((uint)IPAddress.HostToNetworkOrder((int)seconds)).CopyTo(reply, 40);
                    await responder.SendAsync(reply, reply.Length, request.RemoteEndPoint);
                }
            });
            string saved = NTPTest.server;
            try
            {
                Commands game = TestGame.Start();
                TimeCounterManager clock = game.Scene.Get<TimeCounterManager>("TimeCounterManager");
                // Makes the clock ask the network instead of using the device time.
                clock.isOffline = false;
                NTPTest.server = "127.0.0.1:" + port;
                game.Run("pause");
                DateTime paused = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("OfflineTime")));
                // The stored pause time comes from the server, about an hour ahead of the device
                // clock.
                Assert.InRange((paused - DateTime.Now).TotalMinutes, 59, 61);
                // Both ends from the server: the time away is near zero, not an hour.
                Assert.InRange(clock.GetSecondsOffline(), -2, 5);

                // Binds a loopback port and frees it at once, giving an address with nothing
                // answering.
                using (var closed = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    NTPTest.server = "127.0.0.1:" + ((IPEndPoint)closed.Client.LocalEndPoint).Port;
                }
                game.Run("pause");
                paused = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("OfflineTime")));
                // With no answer, the pause time is taken from the device clock instead.
                Assert.InRange((paused - DateTime.Now).TotalSeconds, -5, 1);
            }
            finally
            {
                // Restores the shared address so other tests do not reach this dead port.
                NTPTest.server = saved;
                responder.Close();
            }
        }
    }
}
