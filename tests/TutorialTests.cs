/*
 * Checks the tutorial through Commands. The first part must advance one step per trigger, refuse
 * taps and merges until its step 7, and stay finished after a restart. The later parts must start
 * on a new planet or on an arrived rocket. FirstPart and Shown are read together by index: after
 * command i the game must report step i + 2, or finished after the last command, and must show
 * Shown[i].
 */
using System.Linq;
using Host;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        // Part 0 as README gives it (TestGame.FirstTutorialPart): each command is its step's own trigger; Shown[i] is what the next step shows.
        static readonly string[] FirstPart = TestGame.FirstTutorialPart;
        /// <summary>
        /// Seven entries, one per command of FirstPart; for example, index 0 must show
        /// TutorialHint2: Monkeys earn together with step 2 playing.
        /// </summary>
        static readonly string[] Shown =
        {
            "TutorialHint2: Monkeys earn", "TutorialHint2: (gone)", "popups: NewMonkeyPopUp, MonkeyShopPanel", "order 1 x2",
            "TutorialHint3: Drag", "TutorialMergeHint: Merge", "TutorialMergeHint: (gone)",
        };

        [Fact]
        public void FirstPartAdvancesOnEachTriggerAndIsNotPlayedAgain()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Start(folder);
            Assert.Contains("TutorialHint1: Tap the box", game.Run("show"));
            for (int i = 0; i < FirstPart.Length; i++)
            {
                string output = game.Run(FirstPart[i]);
                // For seven commands, i from 0 to 5 expects steps 2 to 7, and i = 6 expects
                // finished.
                Assert.Contains(i < FirstPart.Length - 1 ? "tutorial: part 0 step " + (i + 2) + " playing\n" : "tutorial: part 0 finished\n", output);
                Assert.Contains(Shown[i], output);
            }
            string screen = game.Run("show");
            Assert.Contains("room 0 monkeys: order 2 x1\n", screen);
            Assert.DoesNotContain("TutorialMergeHint", screen);
            game.Run("quit");

            // A fresh start on the same folder must load the finished state and the merged monkey,
            // with no hint shown.
            screen = TestGame.Start(folder).Run("show");
            Assert.Contains("tutorial: part 0 finished\n", screen);
            Assert.Contains("room 0 monkeys: order 2 x1\n", screen);
            Assert.DoesNotContain("TutorialHint", screen);
        }

        [Fact]
        public void StepsOneToSixRefuseTapAndMergeAndOnlyTheStepsTargetAdvances()
        {
            Commands game = TestGame.Start();
            game.Run("click MonkeyShopButton");
            game.Run("click CloseMonkeyShopButton");
            // Opening and closing the shop is not the step's trigger, so the tutorial stays on
            // step 1.
            Assert.Contains("tutorial: part 0 step 1 playing\n", game.Run("show"));
            game.Play(FirstPart.Take(5).ToArray());
            // The first five triggers reach step 6, where a tap must not reach the monkey.
            Assert.DoesNotContain("monkeyTap", game.Run("tap Monkey_Room0_1"));
            game.Run("drag Monkey_Room0_1 Monkey_Room0_1");
            string screen = game.Run("show");
            Assert.Contains("tutorial: part 0 step 6 playing\n", screen);
            // The refused merge leaves both order 1 monkeys in place.
            Assert.Contains("room 0 monkeys: order 1 x2\n", screen);

            // From step 7 on, and outside the tutorial, both are allowed.
            game.Run(FirstPart[5]);
            Assert.Contains("monkeyTap", game.Run("tap Monkey_Room0_1"));
            Assert.Contains("tutorial: part 0 finished\n", game.Run(FirstPart[6]));
            Assert.Contains("monkeyTap", game.Run("tap Monkey_Room0_2"));
        }

        [Fact]
        public void LaterPartsStartOnANewPlanetAndOnARocketArrivedAndStayFinished()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Played(folder);
            // Order 6 unlocks room 0's last order: the new-planet part waits for the new-monkey pop-up.
            Assert.DoesNotContain("tutorial:", game.Run("key Space"));
            Assert.Contains("tutorial: part 1 step 1 playing\n", game.Run("click CloseNewMonkeyButton"));
            game.Run("click PlanetBarButton");
            Assert.Contains("tutorial: part 1 finished\n", game.Run("click LockedMonkey_0_6"));
            game.Run("quit");

            // The bar asks for the part again at start; a finished part is not replayed.
            game = TestGame.Start(folder);
            Assert.Contains("tutorial: part 1 finished\n", game.Run("show"));
            game.Play("click MonkeyShopButton", "click BuyMonkeyButton_1", "click CloseMonkeyShopButton", "click PlanetBarButton",
                "click LockedMonkey_0_1", "click ClosePlanetPopUp_0", "key Space", "key Space", "wait 3", "drag Monkey_Room0_6 Monkey_Room0_6");
            // Thirty-one seconds lets the rocket arrive, which starts part 2.
            Assert.Contains("tutorial: part 2 step 1 playing\n", game.Run("wait 31"));
            // Tapping the rocket hint is the whole of part 2.
            Assert.Contains("tutorial: part 2 finished\n", game.Run("tap TutorialHintRocket"));
        }
    }
}
