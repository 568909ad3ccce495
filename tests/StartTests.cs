/*
 * Checks, against the shared game fixture, that the main menu holds seven named buttons and that
 * recipes.txt contains the log-to-wood recipe line.
 */
using System.IO;
using Squares.Helper.Widgets;
using Xunit;

namespace Squares.Tests
{
    /// <summary>
    /// Tests in the "Game" collection share one fixture instance and do not run in parallel with
    /// each other.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartShowsMainMenuAndWritesRecipes()
        {
            var main = game.Root.GetChild("Menu").GetChild("Main menu");
            foreach (var name in new[] { "New world", "Load game", "Save game", "Generate minimap", "Options", "Resume game", "Quit" })
                Assert.IsType<Button>(main.GetChild(name));
            // The path is relative, so the file is read from the test process's current directory.
            Assert.Contains("Log -> material Wood x 4", File.ReadAllText("recipes.txt"));
        }
    }
}
