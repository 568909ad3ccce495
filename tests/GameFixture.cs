using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Squares.Gameplay;
using Squares.Gameplay.Entities.Devices;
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

        public World World { get { return Worlds.World; } }

        int wheel;

        public void Frame(SVector mouse, bool left = false, bool right = false, bool middle = false, int wheelTurn = 0, params Keys[] keys)
        {
            wheel += wheelTurn;
            Input.Update(new KeyboardState(keys), new MouseState(mouse.X, mouse.Y, wheel, State(left), State(middle), State(right), ButtonState.Released, ButtonState.Released));
            Game.InterfaceManager.Update();
        }

        public void Frames(int count, params Keys[] keys)
        {
            for (int i = 0; i < count; i++)
                Frame(SVector.Zero, keys: keys);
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

        public SVector OnScreen(Tile tile)
        {
            return tile.placeMax.Center + World.Camera.Focus;
        }

        /// <summary>
        /// Presses a mouse button on a tile and lets it go.
        /// </summary>
        public void Press(Tile tile, bool left = false, bool right = false, bool middle = false)
        {
            Frame(OnScreen(tile), left, right, middle);
            Frame(OnScreen(tile));
        }

        /// <summary>
        /// A new world whose tiles 40 to 60 have a dirt floor at row 30 and air above it, with
        /// the player standing alone on the floor at tile 50.
        /// </summary>
        public World FlatWorld()
        {
            Menu("New world");
            var grid = World.grid;
            for (int x = 40; x <= 60; x++)
                for (int y = 1; y < 34; y++)
                {
                    grid[x, y].material = y < 30 ? World.materials.Air : World.materials.Dirt;
                    grid[x, y].HeatTemperature = 0;
                }
            World.entitiesOld.AddRange(World.entities.Where(e => e != World.player));
            World.player.place.BottomLeft = new SVector(50 * 40 + 10, 30 * 40);
            World.player.velocity = Microsoft.Xna.Framework.Vector2.Zero;
            Frames(3);
            return World;
        }

        /// <summary>
        /// Holds the left button down at one point, moves a pixel, then to the other and lets go.
        /// </summary>
        public void Drag(SVector from, SVector to)
        {
            Frame(from, left: true);
            Frame(from + SVector.One, left: true);
            Frame(to, left: true);
            Frame(to);
        }

        /// <summary>
        /// The hotbar's lower right corner is 10 pixels in from the window's.
        /// </summary>
        public static SVector Hotbar(int slot)
        {
            return new SVector(282 + 44 * slot, 566);
        }

        /// <summary>
        /// A private field's value, read by name from the object's own type.
        /// </summary>
        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public Device Place(Item item, int x, int y)
        {
            item.ItemActionR(World.grid[x, y]);
            return World.grid[x, y].device;
        }

        public static Item[] Items(Inventory inventory)
        {
            return Enumerable.Range(0, inventory.Count).Select(i => inventory[i]).ToArray();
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
