using System;
using Microsoft.Xna.Framework.Input;

namespace Squares.Helper
{
    public enum MouseButton
    {
        None,
        Left,
        Right,
        Middle
    }

    /// <summary>
    /// Keyboard and mouse state read once a frame, and drag and drop between handlers.
    /// </summary>
    public class Input
    {
        /// <summary>
        /// Something carried by the mouse.
        /// </summary>
        public interface IDraggable
        {
            void Abort();
            void Draw(Camera camera, SVector position);
        }

        private KeyboardState keys, oldKeys;
        private MouseState mouse, oldMouse;
        private bool dragTried;

        public event EventHandler dragBegin;
        public event EventHandler dragEnd;

        public Random random = new Random();

        public IDraggable Drag { get; set; }
        public SVector MousePosition { get; private set; }
        /// <summary>
        /// Where the left button went down.
        /// </summary>
        public SVector PressedPosition { get; private set; }
        /// <summary>
        /// True at the start of each frame; the first handler that takes the mouse sets it false.
        /// </summary>
        public bool MouseReady { get; set; }
        public MouseButton PressedButton { get; private set; }
        public MouseButton ClickedButton { get; private set; }
        public int WheelValue { get; private set; }

        public bool IsMouseDownL { get { return mouse.LeftButton == ButtonState.Pressed; } }
        public bool IsMousePressedR { get { return PressedButton == MouseButton.Right; } }

        public bool IsKeyDown(Keys key)
        {
            return keys.IsKeyDown(key);
        }

        public bool IsKeyPressed(Keys key)
        {
            return keys.IsKeyDown(key) && !oldKeys.IsKeyDown(key);
        }

        private MouseButton Changed(ButtonState to)
        {
            if (mouse.LeftButton == to && oldMouse.LeftButton != to)
                return MouseButton.Left;
            if (mouse.RightButton == to && oldMouse.RightButton != to)
                return MouseButton.Right;
            if (mouse.MiddleButton == to && oldMouse.MiddleButton != to)
                return MouseButton.Middle;
            return MouseButton.None;
        }

        /// <summary>
        /// Reads the keyboard and the mouse.
        /// </summary>
        public void Update()
        {
            Update(Keyboard.GetState(), Mouse.GetState());
        }

        public void Update(KeyboardState keys, MouseState mouse)
        {
            oldKeys = this.keys;
            this.keys = keys;
            oldMouse = this.mouse;
            this.mouse = mouse;

            MousePosition = new SVector(mouse.X, mouse.Y);
            MouseReady = true;
            PressedButton = Changed(ButtonState.Pressed);
            ClickedButton = Changed(ButtonState.Released);
            WheelValue = mouse.ScrollWheelValue - oldMouse.ScrollWheelValue;

            if (PressedButton == MouseButton.Left)
            {
                PressedPosition = MousePosition;
                dragTried = false;
            }

            // A drag begins once per press, when the held mouse leaves the point where it went down.
            if (IsMouseDownL && Drag == null && !dragTried && !MousePosition.Equals(PressedPosition))
            {
                dragTried = true;
                if (dragBegin != null)
                    dragBegin(this, EventArgs.Empty);
            }

            // A drop that no handler takes goes back where it came from.
            if (ClickedButton == MouseButton.Left && Drag != null)
            {
                if (dragEnd != null)
                    dragEnd(this, EventArgs.Empty);
                if (Drag != null)
                    Drag.Abort();
                Drag = null;
            }
        }
    }
}
