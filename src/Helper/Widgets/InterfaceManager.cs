using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Squares.Helper.Widgets
{
    /// <summary>
    /// Holds the widget tree, the pop-up shown above it, and the camera they draw with.
    /// </summary>
    public class InterfaceManager
    {
        public Game Game { get; private set; }
        public Input Input { get; private set; }
        public Camera Camera { get; private set; }
        public Widget Root { get; private set; }
        /// <summary>
        /// Shown above all and the first to take the mouse.
        /// </summary>
        public Widget PopUp { get; set; }

        public InterfaceManager(Game game, Input input)
        {
            Game = game;
            Input = input;
            Camera = new Camera(game);
            Root = new Widget(this);
            Root.Place = Camera.Viewport;
        }

        /// <summary>
        /// Escape brings the menu back; then the pop-up and the tree take the frame's input.
        /// </summary>
        public void Update()
        {
            if (Input.IsKeyPressed(Keys.Escape))
                Root.ShowOneChild("Menu");
            if (PopUp != null)
                PopUp.Update();
            Root.Update();
        }

        public void Draw()
        {
            Camera.Begin();
            Root.Draw();
            if (PopUp != null)
                PopUp.Draw();
            if (Input.Drag != null)
                Input.Drag.Draw(Camera, Input.MousePosition);
            Camera.End();
        }
    }
}
