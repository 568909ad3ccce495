/*
 * A widget that runs an action when pressed with the left button and draws either a texture over
 * its Place or a framed panel with text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Squares.Helper.Widgets
{
    /// <summary>
    /// A pressable widget showing a text or a texture.
    /// </summary>
    public class Button : Widget
    {
        private Action onPress;

        public string Text;
        public Texture2D texture;
        public Rectangle textureSource;
        public Color textureColor = Color.White;

        public Button(Widget parent)
            : base(parent)
        {
            // Widget.Update passes presses only to enabled widgets.
            Enabled = true;
        }

        public Button(Widget parent, string text, Action onPress)
            : this(parent)
        {
            Name = text;
            Text = text;
            this.onPress = onPress;
            // The menu stacks buttons by this size.
            Size = new SVector(240, 40);
        }

        protected override void Widget_Pressed(MouseButton button)
        {
            // Other buttons still reach here and are taken, since Widget.Update clears MouseReady
            // for any press inside.
            if (onPress != null && button == MouseButton.Left)
                onPress();
        }

        protected override void DrawElement()
        {
            if (texture != null)
            {
                Camera.Draw(texture, Place, textureSource, textureColor);
                return;
            }

            Camera.Draw(null, Place, new Color(40, 40, 60, 220));
            Camera.DrawFrame(Place, Color.Gray, 2);
            // Text sits 12 pixels in and 10 pixels down from the top left.
            Camera.DrawString(Text, Place.Position + new SVector(12, 10));
        }
    }
}
