/*
 * Interface tests that share one game through the "Game" collection, so state carries over between
 * them. Each test starts by pressing a main menu button, which first brings the menu back.
 */
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Squares.Helper;
using Squares.Helper.Widgets;
using Xunit;

namespace Squares.Tests
{
    [Collection("Game")]
    public class InterfaceTests
    {
        GameFixture game;

        public InterfaceTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void NewWorldEscapeAndResume()
        {
            game.Menu("New world");
            Assert.NotNull(game.Worlds.World);
            Assert.True(game.Worlds.Show);
            Assert.False(game.Root.GetChild("Menu").Show);

            // Escape shows only the "Menu" child, hiding the world.
            game.Key(Keys.Escape);
            Assert.True(game.Root.GetChild("Menu").Show);
            Assert.False(game.Worlds.Show);

            game.Click(game.Root.GetChild("Menu").GetChild("Main menu").GetChild("Resume game").Place.Center);
            Assert.True(game.Worlds.Show);
        }

        [Fact]
        public void DragMovesStackBetweenHotbarSlots()
        {
            game.Menu("New world");
            var inventory = game.Worlds.World.player.inventory;
            var flints = inventory[0];

            // This frame records where the left button went down. The next, still held, moves away
            // from it so a drag begins, and releasing drops the stack.
            game.Frame(GameFixture.Hotbar(0), left: true);
            game.Frame(GameFixture.Hotbar(5), left: true);
            Assert.NotNull(game.Input.Drag);
            game.Frame(GameFixture.Hotbar(5));

            Assert.Null(game.Input.Drag);
            Assert.Null(inventory[0]);
            Assert.Same(flints, inventory[5]);
        }

        [Fact]
        public void QuitExitsTheGame()
        {
            // Game's private flag is read by reflection, so the test checks that an exit was asked
            // without closing the window.
            var shouldExit = typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            game.Menu("Quit");
            Assert.True((bool)shouldExit.GetValue(game.Game));
            // The game goes on for the other tests.
            shouldExit.SetValue(game.Game, false);
        }

        [Fact]
        public void LoadWithoutSaveShowsMessageClosedByClick()
        {
            // The path is relative to the fixture's temporary folder, and deleting a missing file
            // does not throw.
            File.Delete("world.save");
            game.Menu("Load game");
            Assert.IsType<Squares.Helper.Widgets.MessageBox>(game.Game.InterfaceManager.PopUp);

            // The message box covers the screen and updates before the tree, so any point closes
            // it.
            game.Click(new SVector(10, 10));
            Assert.Null(game.Game.InterfaceManager.PopUp);
        }
    }
}
