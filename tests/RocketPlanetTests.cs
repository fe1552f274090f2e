/*
 * Checks the rocket and planet loop. Two monkeys of a room's maximum order fuse into a rocket,
 * which is refused while the room's planet is locked. The flight counts down in the bar and in the
 * planet view, then lands the next room's first order, queued while that room is full, and flights
 * carry across a restart. Planets are unlocked by giving monkeys, rooms are switched, and the
 * status pop-up and the final room's message are shown. Room r's maximum order is 6r + 6, used in
 * Fuse's and NextRoomRocket's monkey names, and a rocket from room r lands an order 6r + 7.
 * GameWithRocketLanded builds on GameWithRocketLaunched, and NextRoomRocket needs the previous
 * room's rocket landed.
 */
using System.Text.RegularExpressions;
using Host;
using UI.PopUps;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RocketPlanetTests
    {
        // Planet 0 asks for an order-6 and an order-1 monkey (one each); an order-6 must be in room 0.
        static string UnlockPlanet0(Commands game) => game.Play("click PlanetBarButton", "click LockedMonkey_0_6", "click MonkeyShopButton",
            "click BuyMonkeyButton_1", "click CloseMonkeyShopButton", "click LockedMonkey_0_1", "click ClosePlanetPopUp_0");

        // Two special monkeys of the current room (its max order) made and merged.
        static string Fuse(Commands game, int room) =>
            game.Play("key Space", "key Space", "wait 8", "drag Monkey_Room" + room + "_" + (6 * room + 6) + " Monkey_Room" + room + "_" + (6 * room + 6));

        // The new-planet tutorial (give a monkey) done, a rocket launched; the rocket-arrived tutorial done once it lands.
        static Commands GameWithRocketLaunched(string folder = null)
        {
            Commands game = TestGame.Played(folder);
            // Space makes the order-6 monkey the planet asks for, and closing the pop-up lets the
            // new-planet tutorial begin.
            game.Play("key Space", "click CloseNewMonkeyButton");
            UnlockPlanet0(game);
            // Fuses two more order-6 monkeys; the flight takes 30 s, and the timer reads 00:29
            // right after launch.
            Fuse(game, 0);
            return game;
        }

        static Commands GameWithRocketLanded(string folder = null)
        {
            Commands game = GameWithRocketLaunched(folder);
            // 31 s outlasts the 30 s flight; closing the pop-up and tapping the hint finish the
            // rocket-arrived tutorial.
            game.Play("wait 31", "click CloseNewMonkeyButton", "tap TutorialHintRocket");
            return game;
        }

        // To room i, then the room's planet unlocked by its one special monkey, then a rocket to the next room.
        static void NextRoomRocket(Commands game, int room)
        {
            // Space makes the room's max-order monkey, which is given at once to unlock the room's
            // planet; Fuse then makes two more and fuses them.
            game.Play("click PlanetSelectorButton", "click PlanetSelector_" + room, "key Space", "click PlanetBarButton",
                "click LockedMonkey_" + room + "_" + (6 * room + 6), "click ClosePlanetPopUp_" + room);
            Fuse(game, room);
        }

        [Fact]
        public void SpecialFusionOnALockedPlanetIsRefusedAndOnAnUnlockedOneLaunchesARocket()
        {
            Commands game = TestGame.Played();
            // The new-monkey pop-up stays open, so the new-planet tutorial waits and merging is allowed.
            string refused = Fuse(game, 0);
            Assert.Contains("HandPlanetLocked: Unlock this planet first!", refused);
            Assert.Contains("sound UIFXSource: storeProhibed", refused);
            // Shown once, though the two stay overlapped for the rest of the drag.
            Assert.Single(Regex.Matches(game.Run("objects"), @"InvalidFusionParticle\(Clone\)"));
            // Both order-6 monkeys remain after the refusal.
            Assert.Contains("room 0 monkeys: order 2 x1, order 6 x2\n", game.Run("show"));

            game.Run("click CloseNewMonkeyButton");
            // UnlockPlanet0 gives one order 6 and a bought order 1, leaving the order 2 and the
            // other order 6.
            Assert.Contains("room 0 monkeys: order 2 x1, order 6 x1; planet unlocked\n", UnlockPlanet0(game));
            string launched = game.Play("key Space", "wait 8", "drag Monkey_Room0_6 Monkey_Room0_6");
            // Both fused monkeys left the room on the rocket.
            Assert.Contains("room 0 monkeys: order 2 x1; planet unlocked\n", launched);
            Assert.Contains("RocketInBarTimer: 00:29", launched);
            Assert.Contains("LaunchRocketParticle", game.Run("objects"));
        }

        [Fact]
        public void RocketCountsDownInBarAndPlanetViewAndLandsAMonkeyInTheNextRoom()
        {
            Commands game = GameWithRocketLaunched();
            // The planet view shows the same countdown as the bar.
            Assert.Contains("RocketUITimer: 00:29", game.Run("click PlanetBarButton"));
            string flying = game.Run("wait 10");
            Assert.Contains("RocketUITimer: 00:19", flying);
            Assert.Contains("RocketInBarTimer: 00:19", flying);
            // There is no room selector until the first rocket lands.
            Assert.DoesNotContain("PlanetSelectorButton", game.Run("show"));

            // 10 + 21 = 31 s, past the 30 s flight.
            string landed = game.Run("wait 21");
            Assert.Contains("room 1 monkeys: order 7 x1\n", landed);
            Assert.Contains("RocketInBarTimer: (gone)", landed);
            Assert.Contains("button PlanetSelectorButton: on\n", game.Run("show"));
            game.Play("click CloseNewMonkeyButton", "tap TutorialHintRocket");
            // With Speedster the flight takes 5 s.
            game.Play("click PowerUpShopButton", "click BuyPowerUpCoins_Speedster", "click ClosePowerUpShopButton");
            Assert.Contains("RocketInBarTimer: 00:04", Fuse(game, 0));
            // 6 s outlasts the 5 s Speedster flight.
            Assert.Contains("room 1 monkeys: order 7 x2\n", game.Run("wait 6"));
        }

        [Fact]
        public void RocketsSavedAtQuitAreDeliveredOrResumedLessTheOfflineTime()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = GameWithRocketLaunched(folder);
            // Together with Fuse's own 8 s wait, the first rocket has about 7 s left when the
            // second launches.
            game.Run("wait 15");
            Fuse(game, 0);
            game.Run("quit");
            // Both still flying: one bar icon each.
            game = TestGame.Start(folder);
            // Two timers after the restart, so both flights were saved.
            Assert.Equal(2, Regex.Matches(game.Run("show"), "RocketInBarTimer: ").Count);
            game.Run("quit");
            // 20 s away: the first rocket (about 6 s left) has landed, the second (30 s) has 10 s left.
            TestGame.AwayFor(20);

            game = TestGame.Start(folder);
            string screen = game.Run("show");
            Assert.Contains("room 1 monkeys: order 7 x1\n", screen);
            // Both rockets fly from room 0 to room 1, so room 2 stays empty.
            Assert.Contains("room 2 monkeys: none\n", screen);
            // 30 − 20 = 10 s, shown as 00:09.
            Assert.Single(Regex.Matches(screen, "RocketInBarTimer: 00:09"));
            Assert.Contains("button PlanetSelectorButton: on\n", screen);
            screen = game.Run("wait 11");
            Assert.Contains("room 1 monkeys: order 7 x2\n", screen);
            Assert.DoesNotContain("room 2", screen);
        }

        [Fact]
        public void ARocketToAFullRoomQueuesItsMonkeyUntilTheRoomHasSpace()
        {
            Commands game = GameWithRocketLanded();
            game.Play("click PlanetSelectorButton", "click PlanetSelector_1");
            // 15 order-12 monkeys join the order 7, filling room 1 at 16.
            for (int i = 0; i < 15; i++) game.Run("key Space");
            game.Play("click PlanetSelectorButton", "click PlanetSelector_0");
            Fuse(game, 0);
            game.Run("wait 31");
            // The landed monkey is held back, so room 1 is unchanged.
            Assert.Contains("room 1 monkeys: order 7 x1, order 12 x15\n", game.Run("show"));

            // Giving planet 1 an order-12 monkey frees a place: the queued monkey comes in.
            string given = game.Play("click PlanetSelectorButton", "click PlanetSelector_1", "click PlanetBarButton", "click LockedMonkey_1_12");
            // Giving one order 12 leaves 14, and the queued order 7 takes the freed place; planet
            // 1 needs only that one monkey, so it unlocks.
            Assert.Contains("room 1 monkeys: order 7 x2, order 12 x14; planet unlocked\n", given);
        }

        [Fact]
        public void ChangingRoomMovesTheCameraRedrawsTheBarAndIsSaved()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = GameWithRocketLanded(folder);
            game.Run("click PlanetSelectorButton");
            string screen = game.Run("show");
            // Only rooms reached so far are offered.
            Assert.Contains("button PlanetSelector_1: on\n", screen);
            Assert.DoesNotContain("PlanetSelector_2", screen);
            Assert.True(game.Scene["SelectedPlanet_0"].activeSelf);

            string moved = game.Run("click PlanetSelector_1");
            Assert.Contains("room: 1\n", moved);
            // Planet 1 is still locked, so the bar button plays Locked.
            Assert.Contains("animation PlanetBarButton: Locked", moved);
            // Room 1 lies at camera x = RoomSeparation.
            Assert.Equal(CameraBehaviour.RoomMovement.Instance.RoomSeparation, game.Scene["MainCamera"].transform.position.x);
            Assert.Contains("animation PlanetBarButton: Unlocked", game.Play("click PlanetSelectorButton", "click PlanetSelector_0"));
            // Room 1 is current at quit, so the restart must open there.
            game.Play("click PlanetSelectorButton", "click PlanetSelector_1", "quit");
            string restarted = TestGame.Start(folder).Run("show");
            Assert.Contains("room: 1\n", restarted);
            Assert.Contains("animation PlanetBarButton: Locked", restarted);
        }

        [Fact]
        public void PlanetLockTakesRequiredMonkeysFromRoomsAndUnlocksWhenAllAreGiven()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Played(folder);
            string popUp = game.Run("click PlanetBarButton");
            Assert.Contains("LockedMonkeyStatus_0_1: 0/1\n", popUp);
            Assert.Contains("LockedMonkeyStatus_0_6: 0/1\n", popUp);
            LockedMonkeyBtn row = game.Scene.Get<LockedMonkeyBtn>("LockedMonkey_0_6");
            Image image = game.Scene.Get<Image>("LockedMonkey_0_6");
            // Before any order 6 exists, the row shows the unknown sprite.
            Assert.Same(row.uknowMonkeySprite, image.sprite);
            // No order-1 monkey in any room: out of stock, nothing counted.
            string none = game.Run("click LockedMonkey_0_1");
            Assert.Contains("OutOfStockMarker: Out of stock", none);
            // Out of stock counts nothing, so no status line is redrawn.
            Assert.DoesNotContain("LockedMonkeyStatus", none);

            game.Play("key Space", "click CloseNewMonkeyButton", "click PlanetBarButton");
            // Once an order 6 exists, the row shows its first sprite.
            Assert.Same(row.monkey6Sprites[0], image.sprite);
            string given = game.Run("click LockedMonkey_0_6");
            Assert.Contains("room 0 monkeys: order 2 x1\n", given);
            Assert.Contains("LockedMonkeyStatus_0_6: 1/1\n", given);
            Assert.Same(row.monkey6Sprites[1], image.sprite);
            // The given monkey no longer exists in the scene.
            Assert.Contains("no Monkey_Room0_6", game.Run("tap Monkey_Room0_6"));

            string unlocked = game.Play("click MonkeyShopButton", "click BuyMonkeyButton_1", "click CloseMonkeyShopButton", "click LockedMonkey_0_1");
            Assert.Contains("room 0 monkeys: order 2 x1; planet unlocked\n", unlocked);
            Assert.Contains("animation PlanetBarButton: Unlocked", unlocked);
            game.Run("quit");
            game = TestGame.Start(folder);
            Assert.Contains("room 0 monkeys: order 2 x1; planet unlocked\n", game.Run("show"));
            // The given count survives the restart.
            Assert.Contains("LockedMonkeyStatus_0_1: 1/1\n", game.Run("click PlanetBarButton"));
        }

        [Fact]
        public void PlanetStatusPopUpTogglesAndShowsTheStatus()
        {
            Commands game = TestGame.Start();
            game.Run("wait 1");
            string open = game.Run("click PlanetStatusButton");
            Assert.Contains("popups: PlanetStatusPopUp\n", open);
            Assert.Matches(new Regex(@"PlanetMonkeysText: \d+/3\n"), open);
            Assert.Contains("PlanetTimeLeftText: Instant\n", open);
            Assert.Same(game.Scene.Get<PlanetStatusHandler>("PlanetStatus_0").surveyIcon, game.Scene.Get<Image>("PlanetStatusIcon").sprite);
            Assert.True(game.Scene["Shuttle"].activeSelf);
            // The texts follow the planet's status while shown, and again when shown anew.
            string shown = Regex.Match(game.Run("wait 1"), @"PlanetMonkeysText: \d+/3\n").Value;
            Assert.NotEmpty(shown);
            Assert.Contains("popups: none\n", game.Run("click ClosePlanetStatusButton"));
            game.Run("wait 1");
            open = game.Run("click PlanetStatusButton");
            Assert.Contains("popups: PlanetStatusPopUp\n", open);
            Assert.Matches(new Regex(@"PlanetMonkeysText: \d+/3\n"), open);
            // The count moved on between the two showings, so the re-opened pop-up read the status
            // anew.
            Assert.DoesNotContain(shown, open);
        }

        [Fact]
        public void FinalRoomUnlockedByARocketShowsTheCyclingMessage()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = GameWithRocketLanded(folder);
            NextRoomRocket(game, 1);
            // Room 1's planet is unlocked by NextRoomRocket, and its rocket lands an order 13 in
            // room 2.
            Assert.Contains("room 2 monkeys: order 13 x1\n", game.Run("wait 31"));
            // The rocket to the final room unlocks its planet, whether it lands while the game is closed or in play.
            NextRoomRocket(game, 2);
            game.Run("quit");
            // 40 s away outlasts the 30 s flight.
            TestGame.AwayFor(40);
            game = TestGame.Start(folder);
            Assert.Contains("room 3 monkeys: none; planet unlocked\n", game.Run("show"));
            Fuse(game, 2);
            // Room 3 still holds no monkey after this second rocket lands.
            Assert.Contains("room 3 monkeys: none; planet unlocked\n", game.Play("wait 31", "show"));

            string final = game.Play("click PlanetSelectorButton", "click PlanetSelector_3");
            Assert.Contains("room: 3\n", final);
            Assert.Contains("ArloText: The full game is coming soon!\n", final);
            Assert.Matches(new Regex(@"MonkeysDiscoveredText: \d+\n"), final);
            Assert.Contains("button RateUsButton: on", final);
            // The message changes about every 1.5 s and wraps back to the first one.
            Assert.Contains("ArloText: Thanks for playing!\n", game.Run("wait 1.6"));
            Assert.Contains("ArloText: We are working on new levels.\n", game.Run("wait 1.5"));
            Assert.Contains("ArloText: The full game is coming soon!\n", game.Run("wait 1.5"));
            // A restart in the final room draws its bar and message again.
            game.Run("quit");
            final = TestGame.Start(folder).Run("show");
            Assert.Contains("button RateUsButton: on", final);
            Assert.Contains("ArloText: The full game is coming soon!\n", final);
        }
    }
}
