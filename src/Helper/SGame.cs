/*
 * Sets up an 800×600 windowed HiDef game whose frame first reads the devices into Input, then lets
 * the interface handle them, and clears to black before the interface draws. Input and Options are
 * added as services so other code can fetch them by type. The InterfaceManager is built in
 * Initialize rather than the constructor because its Camera needs the graphics device and loads a
 * font through Content.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper.Widgets;

namespace Squares.Helper
{
    /// <summary>
    /// The game window: 800×600, with the Input and Options services and the interface.
    /// </summary>
    public class SGame : Game
    {
        private GraphicsDeviceManager graphics;
        private Input input;

        public InterfaceManager InterfaceManager { get; private set; }

        public SGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            graphics.IsFullScreen = false;
            graphics.GraphicsProfile = GraphicsProfile.HiDef;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        protected override void Initialize()
        {
            input = new Input();
            Services.AddService(typeof(Input), input);
            Services.AddService(typeof(Options), new Options());
            InterfaceManager = new InterfaceManager(this, input);
            base.Initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            // Must run before the interface update: it resets MouseReady and works out the pressed
            // and released buttons that widgets read this frame.
            input.Update();
            InterfaceManager.Update();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            InterfaceManager.Draw();
            base.Draw(gameTime);
        }
    }
}
