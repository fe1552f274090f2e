/*
 * Starts a game from an empty save folder, checks the opening balance and tutorial, then shows
 * that quitting early in the tutorial starts the next game from scratch.
 */
using Host;
using Xunit;

namespace Tests
{
    public class NewGameTests
    {
        [Fact]
        public void EmptySaveStartsTutorialWith3000CoinsAndNoDiamonds()
        {
            string folder = TestGame.NewSaveFolder();
            Commands game = TestGame.Start(folder);
            string screen = game.Run("show");
            Assert.Contains("coins: 3000\n", screen);
            // The 3000 coins are shown abbreviated as 3K.
            Assert.Contains("CoinsText: 3K\n", screen);
            Assert.Contains("DiamondsText: 0\n", screen);
            Assert.Contains("tutorial: part 0 step 1 playing\n", screen);

            // Left before the tutorial's first part ends, the game starts anew: the save is cleared.
            Assert.Contains("room 0 monkeys: order 1 x1\n", game.Run("tap TutorialBabyBox"));
            game.Run("wait 2");
            game.Run("quit");
            // The restart uses the same folder, so what it shows comes from what the quit left
            // saved.
            screen = TestGame.Start(folder).Run("show");
            Assert.Contains("coins: 3000\n", screen);
            Assert.Contains("room 0 monkeys: none\n", screen);
            Assert.Contains("tutorial: part 0 step 1 playing\n", screen);
        }
    }
}
