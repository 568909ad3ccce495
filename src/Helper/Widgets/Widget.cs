using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Squares.Helper.Widgets
{
    /// <summary>
    /// A part of the interface. Its Place is in its parent's coordinates, and its children are
    /// drawn over it, shifted by its position.
    /// </summary>
    public class Widget
    {
        private Widget parent;
        protected List<Widget> children = new List<Widget>();

        public event Action<MouseButton> Pressed;

        public string Name;
        /// <summary>
        /// A hidden widget and its children are neither updated nor drawn.
        /// </summary>
        public bool Show = true;
        /// <summary>
        /// It takes presses.
        /// </summary>
        public bool Enabled;
        /// <summary>
        /// It takes the mouse over it, so nothing behind reacts.
        /// </summary>
        public bool HandleMouse;

        public SRectangle Place { get; set; }

        public InterfaceManager Manager { get; private set; }

        internal Widget(InterfaceManager manager)
        {
            Manager = manager;
        }

        public Widget(Widget parent)
            : this(parent.Manager)
        {
            this.parent = parent;
            parent.children.Add(this);
        }

        public SVector Position
        {
            get { return Place.Position; }
            set { SRectangle r = Place; r.Position = value; Place = r; }
        }

        public SVector Size
        {
            get { return Place.Size; }
            set { SRectangle r = Place; r.Size = value; Place = r; }
        }

        public Camera Camera { get { return Manager.Camera; } }
        public Game Game { get { return Manager.Game; } }
        public Input Input { get { return Manager.Input; } }

        /// <summary>
        /// Where the parent's coordinates start on the screen.
        /// </summary>
        private SVector Offset
        {
            get { return parent == null ? SVector.Zero : parent.Offset + parent.Position; }
        }

        public SVector RelativeMousePosition { get { return Input.MousePosition - Offset; } }
        public SVector RelativePressedPosition { get { return Input.PressedPosition - Offset; } }

        public Widget GetChild(string name)
        {
            return children.FirstOrDefault(c => c.Name == name);
        }

        public void ShowOneChild(string name)
        {
            foreach (Widget c in children)
                c.Show = c.Name == name;
        }

        /// <summary>
        /// Detaches the widget and its children.
        /// </summary>
        public virtual void Remove()
        {
            foreach (Widget c in children.ToArray())
                c.Remove();
            if (parent != null)
                parent.children.Remove(this);
        }

        /// <summary>
        /// Children first, the one drawn on top first, so they take the mouse before this one.
        /// </summary>
        public void Update()
        {
            if (!Show)
                return;

            foreach (Widget c in children.ToArray().Reverse())
                c.Update();

            if (Input.MouseReady && (Enabled || HandleMouse) && Place.Contains(RelativeMousePosition))
            {
                MouseButton button = Input.PressedButton;
                if (Enabled && button != MouseButton.None)
                {
                    if (Pressed != null)
                        Pressed(button);
                    Widget_Pressed(button);
                }
                Input.MouseReady = false;
            }

            UpdateElement();
        }

        public void Draw()
        {
            if (!Show)
                return;

            DrawElement();

            SVector focus = Camera.Focus;
            Camera.Focus = focus + Position;
            foreach (Widget c in children.ToArray())
                c.Draw();
            Camera.Focus = focus;
        }

        protected virtual void UpdateElement()
        {
        }

        protected virtual void DrawElement()
        {
        }

        protected virtual void Widget_Pressed(MouseButton button)
        {
        }
    }
}
