/*
 * Checks the monkeys' side of the game through the text-command harness: room income per second,
 * taps and held touches, merges, monkey-shop purchases, which orders the shop lists, wandering,
 * and the creation cheats. Each test starts a fresh game with TestGame.Start or the Played helper.
 * It then mixes commands, whose returned output is searched, with direct calls on the singleton
 * managers that reach states quickly, such as filling a room. Coins reads the live balance, so
 * each check samples it just before the step it measures, which keeps earlier income out of the
 * difference.
 */
using System.Linq;
using Host;
using InGame;
using InGame.Monkey;
using InGame.RoomLevel;
using Misc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class MonkeyTests
    {
        // Past the tutorial's first part: one monkey of order 2 in room 0, earning 2 a second.
        static Commands Played()
        {
            Commands game = TestGame.Played();
            // Closing the new-monkey pop-up lets play go on; the rocket tests show that while it
            // stays open the next tutorial part waits.
            game.Run("click CloseNewMonkeyButton");
            return game;
        }

        // One more order-1 monkey in room 0, bought, then rested so it can be dragged.
        static string BuyOrderOne(Commands game) => game.Play("click MonkeyShopButton", "click BuyMonkeyButton_1", "click CloseMonkeyShopButton", "wait 10");

        static decimal Coins() => GameManager.Instance.currentCoins;

        /// <summary>
        /// Room 0 is where the tutorial monkeys and the shop's purchases in these tests land, so
        /// counts and capacity are read from it.
        /// </summary>
        static Room Room0 => RoomsManager.Instance.availableRooms[0];

        // Each tap of a monkey of this order pays exactly 1000, far above the rooms' rate.
        static void TapsPay1000(int order) => MonkeyManager.Instance.monkeyList[order - 1].coinTapProb = new[] { new Vector2(1000, 1) };

        [Fact]
        public void UnlockedRoomsPayTheirRateEachSecondDoubledByHappyMonkey()
        {
            Commands game = Played();
            decimal coins = Coins();
            game.Run("wait 3");
            // One order-2 monkey at 2 a second: 3 s add 3 × 2 = 6.
            Assert.Equal(coins + 6, Coins());
            Assert.Contains("CoinsPerSecText: 2/s\n", game.Run("show"));

            // A locked room's monkeys earn nothing; Happy Monkey doubles the pay, not the rate shown.
            RoomsManager.Instance.availableRooms[1].CreateMonkeyCheat();
            // The room is locked after its monkey exists, so any pay above room 0's in the next
            // check could only come from a locked room.
            RoomsManager.Instance.availableRooms[1].isUnlocked = false;
            game.Run("click PowerUpShopButton");
            game.Run("click BuyPowerUpCoins_HappyMonkey");
            coins = Coins();
            game.Run("wait 2");
            // 2 s of room 0's 2 a second, doubled, gives 2 × 2 × 2 = 8; anything paid by room 1
            // would make it more.
            Assert.Equal(coins + 8, Coins());
            Assert.Contains("MonkeyCoinText: 2\n", game.Run("show"));
        }

        [Fact]
        public void AMonkeyHatchedDuringATutorialPartAddsNoSecondPayment()
        {
            Commands game = Played();
            // The 8 s wait outlasts the 7 s spawn time seen in PowerUpTests, so a container exists
            // for the tap below.
            game.Play("click PowerUpShopButton", "click BuyPowerUpCoins_MiracleOfLife", "click ClosePowerUpShopButton", "wait 8");
            // An order-6 monkey starts the new-planet tutorial part; a container hatched during it.
            Assert.Contains("tutorial: part 1 step 1 playing", game.Play("key Space", "click CloseNewMonkeyButton", "tap Container_Room0", "wait 1"));
            decimal coins = Coins();
            game.Run("wait 2");
            // 70 over 2 s is 35 a second from the order-2, order-6 and hatched monkeys, each
            // counted once; paying the hatched one twice would raise the sum.
            Assert.Equal(coins + 70, Coins());
        }

        [Fact]
        public void TapAndShortTouchPayOnceEach_NotWhileTheTutorialForbidsOrOnAHold()
        {
            Commands game = TestGame.Start();
            TapsPay1000(1);
            TapsPay1000(2);
            // Hatches the tutorial's first monkey while the tutorial still runs, so the touch and
            // tap below must pay no tap money.
            game.Run("tap TutorialBabyBox");
            decimal coins = Coins();
            game.Run("touch Monkey_Room0_1");
            game.Run("tap Monkey_Room0_1");
            // Under 1000 gained means neither gesture paid, since per-second income alone stays
            // far below that.
            Assert.True(Coins() - coins < 1000);

            // A finger held past 0.8 s is no tap.
            game.Play(TestGame.FirstTutorialPart.Skip(1).Append("click CloseNewMonkeyButton").ToArray());
            // The touch sits on the monkey's screen position, and each frame's deltaTime is one
            // engine step, so the hold grows by FrameStep a frame.
            var touch = new Touch { position = Camera.main.WorldToScreenPoint(Object.FindObjectOfType<MonkeyBehaviour>().transform.position), deltaTime = EngineLoop.FrameStep };
            coins = Coins();
            // One Began, 20 Stationary and one Ended make 22 frames of contact, the hold counted
            // as longer than 0.8 s.
            foreach (TouchPhase phase in Enumerable.Repeat(TouchPhase.Began, 1).Concat(Enumerable.Repeat(TouchPhase.Stationary, 20)).Append(TouchPhase.Ended))
            {
                touch.phase = phase;
                Input.SetTouch(touch);
                EngineLoop.Step();
            }
            // Cleared so the Ended touch is not seen again on later frames.
            Input.ClearTouches();
            Assert.True(Coins() - coins < 1000);

            // The merge's dragged monkey goes back to the pool and is bought again: a touch on another pays it nothing.
            BuyOrderOne(game);
            foreach (string line in new[] { "tap Monkey_Room0_2", "touch Monkey_Room0_2" })
            {
                coins = Coins();
                // The sound line is searched in the command's output and in a following show,
                // taken together.
                Assert.Contains("sound GameFXSource: monkeyTap", game.Run(line) + game.Run("show"));
                // Dividing by 1000 and truncating drops the income earned meanwhile: a gain of
                // 1004 gives 1, so exactly one tap payment, not none or two.
                Assert.Equal(1, (int)((Coins() - coins) / 1000));
            }
        }

        [Fact]
        public void DraggingOntoTheSameOrderMergesAndAFirstUnlockShowsThePopUp()
        {
            Commands game = Played();
            // Room 0 now holds an order-2 and an order-1 monkey.
            BuyOrderOne(game);
            // Different orders don't merge.
            string output = game.Run("drag Monkey_Room0_1 Monkey_Room0_2");
            // A drag that changes the room prints its new contents, so no room line means the two
            // stayed apart.
            Assert.DoesNotContain("room 0 monkeys", output);
            Assert.DoesNotContain("error", output);

            BuyOrderOne(game);
            // Order 2 is known already: no pop-up.
            output = game.Run("drag Monkey_Room0_1 Monkey_Room0_1");
            Assert.Contains("room 0 monkeys: order 2 x2\n", output);
            Assert.DoesNotContain("NewMonkeyPopUp", output);
            game.Run("wait 10");
            output = game.Run("drag Monkey_Room0_2 Monkey_Room0_2");
            Assert.Contains("room 0 monkeys: order 3 x1\n", output);
            Assert.Contains("popups: NewMonkeyPopUp\n", output);
            Assert.Contains("NewMonkeyName: Monkey 3\n", output);
            // The save now records 3 as the highest order made.
            Assert.Equal(3, SaveManager.Instance.LoadMaxOrderOfMonkey());

            // A full room still merges: the pair frees a place.
            Room0.CreateMonkeyByOrder(3);
            while (!Room0.IsAtMaxCapacity()) Room0.CreateMonkeyByOrder(5);
            game.Run("wait 10");
            Assert.Contains("order 4 x1", game.Run("drag Monkey_Room0_3 Monkey_Room0_3"));
            // The room was full at 16, and the merge turns two monkeys into one: 16 − 1 = 15.
            Assert.Equal(15, Room0.CurrentMonkeys());
        }

        [Fact]
        public void BuyingTakesMoneyRaisesTheCoinPriceAndRefusesWhenPoorOrFull()
        {
            Commands game = Played();
            game.Run("click MonkeyShopButton");
            decimal coins = Coins();
            string output = game.Run("click BuyMonkeyButton_1");
            Assert.Equal(coins - 115, Coins());
            Assert.Contains("room 0 monkeys: order 2 x1, order 1 x1\n", output);
            // Each coin purchase raises the price: 115, then 135, then 160.
            Assert.Contains("MonkeyPrice_1: 135\n", output);
            Assert.Contains("MonkeyPrice_1: 160\n", game.Run("click BuyMonkeyButton_1"));

            // No diamonds: refused and red; with diamonds the price stays and the coin price too.
            Text diamondPrice = game.Scene.Get<Text>("MonkeyDiamondPrice_1");
            Assert.Contains("sound UIFXSource: storeProhibed\n", game.Run("click BuyMonkeyDiamondsButton_1"));
            Assert.Equal(Color.red, diamondPrice.color);
            GameManager.Instance.UpdateDiamonds(7);
            game.Run("wait 1");
            Assert.Equal(Color.white, diamondPrice.color);
            output = game.Run("click BuyMonkeyDiamondsButton_1");
            // 7 − 6 = 1 left, so the diamond price was 6.
            Assert.Contains("diamonds: 1\n", output);
            // Two coin purchases and one diamond purchase add up to three order-1 monkeys.
            Assert.Contains("order 1 x3\n", output);
            Assert.DoesNotContain("MonkeyPrice_1", output);

            // Too poor: refused, and the price turns red within a second.
            GameManager.Instance.UpdateCoins(-Coins());
            Assert.Contains("sound UIFXSource: storeProhibed\n", game.Run("click BuyMonkeyButton_1"));
            game.Run("wait 1");
            Assert.Equal(Color.red, game.Scene.Get<Text>("MonkeyPrice_1").color);

            // Full room: the message and a resting button for 3 s, whatever the money.
            while (!Room0.IsAtMaxCapacity()) Room0.CreateMonkeyByOrder(1);
            output = game.Run("click BuyMonkeyButton_1");
            Assert.Contains("FullRoomText_1: This room is full!\n", output);
            Assert.Contains("button BuyMonkeyButton_1: off\n", output);
            Assert.Contains("FullRoomText_1: (gone)", game.Run("wait 3"));
        }

        [Fact]
        public void StoreShowsOrderOneAndOrdersUpToTwoBelowTheMaxUnlocked()
        {
            Commands game = Played();
            string screen = game.Run("click MonkeyShopButton");
            // With max order 2, orders up to two below it leave only order 1 listed.
            Assert.Contains("BuyMonkeyButton_1: on", screen);
            Assert.DoesNotContain("BuyMonkeyButton_2", screen);
            game.Run("click CloseMonkeyShopButton");
            // Space creates the room's maximum order, 6, which lifts the saved max.
            game.Run("key Space");
            Assert.Equal(6, SaveManager.Instance.LoadMaxOrderOfMonkey());
            screen = game.Run("click MonkeyShopButton");
            // 6 − 2 = 4 is now the highest listed order.
            Assert.Contains("BuyMonkeyButton_4: on", screen);
            Assert.DoesNotContain("BuyMonkeyButton_7", screen);
        }

        [Fact]
        public void MonkeysWanderInsideTheirRoomWithRestsButNotDuringTheTutorial()
        {
            Commands game = TestGame.Start();
            game.Run("tap TutorialBabyBox");
            Transform monkey = Object.FindObjectsOfType<MonkeyBehaviour>().Single().transform;
            Vector3 start = monkey.position;
            game.Run("wait 10");
            // Ten seconds without moving: during the tutorial the monkey is held still.
            Assert.Equal(start, monkey.position);

            game = Played();
            monkey = Object.FindObjectsOfType<MonkeyBehaviour>().Single().transform;
            Bounds room = Room0.LevelBounds;
            // moves counts starts after a rest, stillFrames the length of the current rest, and
            // shortestRest the least rest in frames.
            int moves = 0, stillFrames = 0, shortestRest = int.MaxValue;
            float lowest = 1;
            Vector3 last = monkey.position;
            for (int frame = 0; frame < 800; frame++)
            {
                EngineLoop.Step();
                Assert.True(room.Contains(monkey.position));
                // Drawn by height, as it stood when the frame's Updates ran.
                Assert.Equal((int)(last.y * -10f), monkey.GetComponent<SpriteRenderer>().sortingOrder);
                // The monkey's y scale must dip below 0.9 at some frame for the final check.
                lowest = Mathf.Min(lowest, monkey.localScale.y);
                if (monkey.position != last && stillFrames > 0)
                {
                    moves++;
                    // The first move's rest is left out because it began before the loop, so its
                    // measured length is cut short.
                    shortestRest = moves > 1 ? Mathf.Min(shortestRest, stillFrames) : shortestRest;
                }
                stillFrames = monkey.position == last ? stillFrames + 1 : 0;
                last = monkey.position;
            }
            Assert.InRange(moves, 4, 9);
            // The rest in seconds is frames × FrameStep, so every counted rest lasts about 3 to 7
            // s.
            Assert.InRange(shortestRest * EngineLoop.FrameStep, 2.9f, 7.1f);
            Assert.True(lowest < 0.9f);
        }

        [Fact]
        public void SpaceAndCheatsCreateTheRoomsMaxOrMinOrderUnlessFull()
        {
            Commands game = Played();
            // Space makes one monkey of the room's maximum order, 6.
            Assert.Contains("room 0 monkeys: order 2 x1, order 6 x1\n", game.Run("key Space"));
            Room0.CreateMonkeyCheat();
            MonkeyManager.Instance.DebugCreateMonkey();
            // CreateMonkeyCheat added another order 6, and DebugCreateMonkey an order 1.
            Assert.Contains("room 0 monkeys: order 2 x1, order 6 x2, order 1 x1\n", game.Run("show"));
            while (!Room0.IsAtMaxCapacity()) Room0.CreateMonkeyByOrder(1);
            game.Run("key Space");
            Room0.CreateMonkeyCheat();
            MonkeyManager.Instance.DebugCreateMonkey();
            // The full room stays at 16, so neither Space nor the two cheats added a monkey.
            Assert.Equal(16, Room0.CurrentMonkeys());
            // The scene holds as many monkey objects as the room counts, so no refused creation
            // left an object behind.
            Assert.Equal(16, Object.FindObjectsOfType<MonkeyBehaviour>().Length);
        }
    }
}
