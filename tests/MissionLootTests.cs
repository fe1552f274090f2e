/*
 * Drives the game through its text command host to check daily missions, loot boxes, the flying
 * monkey's rewards, the info pop-up and the happy-monkey ad button. Each test gets a Commands
 * object from TestGame, sends it clicks, waits and "show" requests, and reads the returned text,
 * in which buttons appear as "button NAME: on/off" lines and open pop-ups on a "popups:" line.
 * Balances are read straight from GameManager.Instance and the manager singletons. Every claimed
 * reward goes through ClaimShownReward, which ties the pop-up's text to the change in balance. Ads
 * are set loaded or not through SetLoadedForTests.
 */
using System.Linq;
using System.Text.RegularExpressions;
using AppodealAds.Unity.Api;
using Host;
using InGame;
using InGame.RoomLevel;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Tests
{
    public class MissionLootTests
    {
        /// <summary>
        /// Gives the name by which the commands reach the i-th of several same-named objects: index
        /// 0 is the bare name and later ones add "#" and the 1-based position, so
        /// Row("MissionRow(Clone)", 2) gives "MissionRow(Clone)#3".
        /// </summary>
        static string Row(string name, int i) => name + (i > 0 ? "#" + (i + 1) : "");

        static decimal Diamonds => GameManager.Instance.currentDiamonds;

        // The open reward pop-up's "VALUE TYPE", claimed: the balance it names grows by VALUE.
        static string ClaimShownReward(Commands game, string screen)
        {
            // The value line must end in a newline; group 1 is the amount and group 2 the
            // currency, so "RewardText: 50 Diamond" yields 50 and Diamond, and the helper returns
            // "50 Diamond".
            Match reward = Regex.Match(screen, @"RewardText: (\d+) (Coins|Diamond)\n");
            Assert.True(reward.Success, screen);
            bool coins = reward.Groups[2].Value == "Coins";
            decimal before = coins ? GameManager.Instance.currentCoins : Diamonds;
            Assert.Contains("RewardPopUp", screen);
            game.Run("click ClaimRewardButton");
            Assert.DoesNotContain("RewardPopUp", game.Run("show"));
            Assert.Equal(before + int.Parse(reward.Groups[1].Value), coins ? GameManager.Instance.currentCoins : Diamonds);
            return reward.Groups[1].Value + " " + reward.Groups[2].Value;
        }

        [Fact]
        public void MissionTakesMonkeysFromRoomsPaysEachRowOnceThenTheWholeReward()
        {
            Commands game = TestGame.Start();
            // The observer a tutorial step uses for a provided monkey.
            new GameObject("ProvidedTrigger").AddComponent<RequestMonkeyTrigger>();
            DailyRewardStructure mission = DailyRewardManager.instance.CurrentDailyReward;
            var rows = mission.requiredMonkeys;
            // Opening the panel shows the mission's diamond reward, an empty first row and the
            // overall claim button switched off.
            string screen = game.Run("click DailyMissionsButton");
            Assert.Contains("MissionRewardText: X " + mission.diamondsReward + "\n", screen);
            Assert.Contains("MissionRowProgress: 0/" + rows[0].amount + "\n", screen);
            Assert.Contains("button ClaimMissionButton: off\n", screen);
            // No such monkey in the rooms: refused.
            Assert.Contains("storeProhibed", game.Run("click MissionRow(Clone)"));

            Room room = game.Scene.Get<Room>("Room0");
            for (int r = 0; r < rows.Count; r++)
            {
                // This makes one monkey more than the row needs: with an amount of 3, four are
                // made, three are taken by the clicks, and the refused fourth click must leave
                // exactly one in the room.
                for (int i = 0; i <= rows[r].amount; i++) room.CreateMonkeyByOrder(rows[r].monkeyOrder);
                for (int i = 1; i <= rows[r].amount; i++)
                {
                    // Each click hands over one monkey and raises the row's progress by one.
                    string output = game.Run("click " + Row("MissionRow(Clone)", r));
                    Assert.Contains("OnMonkeyProvided enter", output);
                    Assert.Contains("MissionRowProgress: " + i + "/" + rows[r].amount + "\n", output);
                }
                // A complete row takes no more: the extra monkey stays.
                Assert.Contains("storeProhibed", game.Run("click " + Row("MissionRow(Clone)", r)));
                Assert.Contains("order " + rows[r].monkeyOrder + " x1", game.Run("show"));

                decimal before = Diamonds;
                // Claiming a row twice pays its diamond reward only once.
                game.Run("click " + Row("MissionRowClaimButton", r));
                game.Run("click " + Row("MissionRowClaimButton", r));
                Assert.Equal(before + rows[r].diamondReward, Diamonds);
            }

            decimal beforeAll = Diamonds;
            // With every row claimed, the whole mission pays out, and a new mission replaces it
            // with its progress at zero and the overall button off again.
            screen = game.Run("click ClaimMissionButton");
            Assert.Equal(beforeAll + mission.diamondsReward, Diamonds);
            Assert.NotSame(mission, DailyRewardManager.instance.CurrentDailyReward);
            Assert.Contains("MissionRowProgress: 0/", screen);
            Assert.Contains("button ClaimMissionButton: off\n", screen);

            // With a single mission to pick from, it follows itself.
            DailyRewardSO only = DailyRewardManager.instance.availableRewards[0];
            // This keeps only the first entry; with a single entry, RemoveRange gets a count of 0
            // and removes nothing.
            DailyRewardManager.instance.availableRewards.RemoveRange(1, DailyRewardManager.instance.availableRewards.Count - 1);
            DailyRewardManager.instance.ReclaimReward();
            Assert.Equal(only.id, DailyRewardManager.instance.CurrentDailyReward.id);
            Assert.Equal(only.timeToComplete, DailyRewardManager.instance.RemainingTime);
        }

        [Fact]
        public void MissionKeptAcrossRestartLessOfflineTimeAndReplacedWhenExpired()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Played(folder);
            DailyRewardStructure mission = DailyRewardManager.instance.CurrentDailyReward;
            // One monkey for the first row, handed over below, gives progress 1, which must
            // survive the restart.
            game.Scene.Get<Room>("Room0").CreateMonkeyByOrder(mission.requiredMonkeys[0].monkeyOrder);
            game.Run("click DailyMissionsButton");
            game.Run("click MissionRow(Clone)");
            float left = DailyRewardManager.instance.RemainingTime;
            game.Run("quit");

            game = TestGame.Start(folder);
            Assert.Equal(mission.id, DailyRewardManager.instance.CurrentDailyReward.id);
            // Time away from the game is subtracted: the remaining time must have dropped by at
            // least 1e-4 seconds and by no more than 5.
            Assert.InRange(DailyRewardManager.instance.RemainingTime, left - 5, left - 1e-4f);
            Assert.Contains("MissionRowProgress: 1/" + mission.requiredMonkeys[0].amount + "\n", game.Run("click DailyMissionsButton"));
            game.Run("quit");

            // Away for longer than the mission had left.
            TestGame.AwayFor(2 * 86400);
            // After two days of 86400 seconds, the expired mission is replaced by another with a
            // fresh timer and no carried progress.
            game = TestGame.Start(folder);
            DailyRewardStructure next = DailyRewardManager.instance.CurrentDailyReward;
            Assert.NotEqual(mission.id, next.id);
            Assert.Equal(next.timeToComplete, DailyRewardManager.instance.RemainingTime);
            Assert.DoesNotContain("MissionRowProgress: 1/", game.Run("click DailyMissionsButton"));
        }

        [Fact]
        public void LootBoxByThreeDiamondsAnyTimeAndByAdThenCountdown()
        {
            Commands game = TestGame.Start();
            string screen = game.Run("click LootBoxButton");
            Assert.Contains("button LootBoxClaimButton: on\n", screen);
            Assert.Contains("button LootBoxDiamondButton: off\n", screen);
            // Too few diamonds: refused, even when called past the button.
            LootBoxManager.instance.ReclaimLootBoxWithDiamonds();
            Assert.DoesNotContain(Analytics.Events, e => e.name == "Use LootBox");
            // Three diamonds are then exactly the price: the click below leaves 0 and opens the
            // reward pop-up.
            GameManager.Instance.UpdateDiamonds(3);
            Assert.Contains("button LootBoxDiamondButton: on\n", game.Run("wait 0.1"));
            screen = game.Run("click LootBoxDiamondButton");
            Assert.Equal(0, Diamonds);
            ClaimShownReward(game, screen);

            // With no ad loaded, the claim shows the no-connection screen and leaves the loot box
            // claimable.
            Appodeal.SetLoadedForTests(false);
            Assert.Contains("NoConnectionScreen: ", game.Run("click LootBoxClaimButton"));
            Assert.True(LootBoxManager.instance.CanReclaimLootBox);
            Appodeal.SetLoadedForTests(true);
            // A watched ad starts a ten-minute countdown and turns the ad button off.
            screen = game.Run("click LootBoxClaimButton");
            Assert.Contains("LootBoxTimeText: 00:10:00\n", screen);
            Assert.Contains("button LootBoxClaimButton: off\n", screen);
            ClaimShownReward(game, screen);
            Assert.Equal(2, Analytics.Events.Count(e => e.name == "Use LootBox"));
            // At 599 seconds nothing about the button changes; 1.1 seconds more passes the
            // 600-second mark, and it comes back on.
            Assert.DoesNotContain("LootBoxClaimButton", game.Run("wait 599"));
            Assert.Contains("button LootBoxClaimButton: on\n", game.Run("wait 1.1"));
        }

        [Fact]
        public void FlyingMonkeyFliesEvery7To14MinutesAndATapGivesTheScriptedRewards()
        {
            Commands game = TestGame.Start();
            Transform flyer = game.Scene["FlyingMonkey"].transform;
            Vector3 start = flyer.position;
            // Seven minutes are 420 seconds: nothing flies in the first 419, and then it must
            // start moving within 421 more, that is by 840 seconds or fourteen minutes, stepped
            // one second at a time.
            Assert.DoesNotContain("flyingMonkey", game.Run("wait 419"));
            for (int s = 0; s < 421 && flyer.position == start; s++) EngineLoop.Advance(1);
            Assert.Contains("sound FlyingMonkeyController: flyingMonkey\n", game.Play("wait 2", "show"));

            // Catches 0, 2 and 5 are scripted; until six, late rewards (here all of them) are swapped for entry 2.
            // The first is tapped on its way across, the later ones straight through its handler rather than on later flights.
            RewardStruct[] rewards = FlyingMonkeyPopUp.Instance.rewards.possibleRewards;
            for (int i = 0; i < rewards.Length; i++) rewards[i].OnlyAfterSixFlyingMonkeys = true;
            FlyingMonkeyController controller = game.Scene.Get<FlyingMonkeyController>("FlyingMonkeyController");
            // Calls the tap handler directly, then lets a tenth of a second pass and returns the
            // screen.
            string Caught() { controller.OnMonkeyPointerDown(); return game.Play("wait 0.1", "show"); }
            // Six catches follow, each reward claimed and checked against the balance before the
            // next.
            var shown = Enumerable.Range(0, 6).Select(i => ClaimShownReward(game, i == 0 ? game.Run("click FlyingMonkey") : Caught())).ToArray();
            Assert.Equal(new[] { "50 Diamond", "500 Coins", "5 Diamond", "500 Coins", "500 Coins", "3 Diamond" }, shown);
            Assert.Equal(start, flyer.position);

            Appodeal.SetLoadedForTests(false);
            string screen = Caught();
            Assert.Contains("NoConnectionScreen: ", screen);
            Assert.DoesNotContain("RewardPopUp", screen);
        }

        [Fact]
        public void InfoPopUpShowsOneScreenPerNameAndGenericPopUpsToggle()
        {
            Commands game = TestGame.Start();
            // Each name is paired with the one screen it must show; an unknown name shows none.
            foreach (var (name, shown) in new[] { ("NoConnection", "NoConnectionScreen"), ("UploadFail", "UploadFailScreen"),
                ("UploadSuccess", "UploadSuccessScreen"), ("Facebook", "FacebookShareScreen"), ("Other", "") })
            {
                InfoPopUp.instance.OpenInfoPopUp(name);
                string screen = game.Run("show");
                Assert.Contains("popups: InfoPopUp\n", screen);
                // Keeps the label before the colon of every line holding "Screen: " and joins
                // them, so one matching screen gives its name and none gives an empty string.
                Assert.Equal(shown, string.Concat(screen.Split('\n').Where(l => l.Contains("Screen: ")).Select(l => l.Split(':')[0])));
            }
            Assert.Contains("popups: none\n", game.Run("click CloseInfoButton"));

            // The missions button opens and closes its panel, and the planet's status call does
            // the same for its pop-up.
            Assert.Contains("popups: DailyMissionsPanel\n", game.Run("click DailyMissionsButton"));
            Assert.Contains("popups: none\n", game.Run("click DailyMissionsButton"));
            Planet planet = game.Scene.Get<Planet>("Planet_0");
            planet.changePopUpStatus();
            Assert.Contains("popups: PlanetPopUp_0\n", game.Run("show"));
            planet.changePopUpStatus();
            Assert.Contains("popups: none\n", game.Run("show"));
        }

        [Fact]
        public void HappyMonkeyAdButtonRestsForEightSeconds()
        {
            Commands game = TestGame.Start();
            // Pressing the ad button turns it off right away; it stays off through 7.9 seconds and
            // is on again by 8.1.
            Assert.Contains("button HappyMonkeyAdButton: off\n", game.Run("click HappyMonkeyAdButton"));
            Assert.DoesNotContain("HappyMonkeyAdButton", game.Run("wait 7.9"));
            Assert.Contains("button HappyMonkeyAdButton: on\n", game.Run("wait 0.2"));
        }
    }
}
