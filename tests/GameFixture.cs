using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Squares.Gui;
using Squares.Helper;
using Squares.Helper.Widgets;
using Xunit;

namespace Squares.Tests
{
    /// <summary>
    /// One game for all tests, started through Program's own MyGame in a folder of its own. A
    /// frame hands the interface a keyboard and mouse state, as SGame.Update does with the devices.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public SGame Game { get; private set; }
        public Input Input { get; private set; }

        public GameFixture()
        {
            string folder = Path.Combine(Path.GetTempPath(), "squares-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            var type = typeof(SGame).Assembly.GetType("Squares.Program+MyGame");
            Game = (SGame)Activator.CreateInstance(type, true);
            Game.RunOneFrame();
            Input = (Input)Game.Services.GetService(typeof(Input));
        }

        public Widget Root { get { return Game.InterfaceManager.Root; } }
        public WorldManager Worlds { get { return (WorldManager)Root.GetChild("World"); } }

        public void Frame(SVector mouse, bool left = false, bool right = false, bool middle = false, int wheel = 0, params Keys[] keys)
        {
            Input.Update(new KeyboardState(keys), new MouseState(mouse.X, mouse.Y, wheel, State(left), State(middle), State(right), ButtonState.Released, ButtonState.Released));
            Game.InterfaceManager.Update();
        }

        static ButtonState State(bool down)
        {
            return down ? ButtonState.Pressed : ButtonState.Released;
        }

        public void Click(SVector at)
        {
            Frame(at, left: true);
            Frame(at);
        }

        public void Key(Keys key)
        {
            Frame(SVector.Zero, keys: key);
            Frame(SVector.Zero);
        }

        /// <summary>
        /// Presses a button of the main menu, bringing the menu back first.
        /// </summary>
        public void Menu(string button)
        {
            Key(Keys.Escape);
            var menu = Root.GetChild("Menu");
            menu.ShowOneChild("Main menu");
            Click(menu.GetChild("Main menu").GetChild(button).Place.Center);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
