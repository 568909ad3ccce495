/*
 * A text widget that draws its public value string at the widget's position. New labels start at
 * 200 by 20 and load the base font.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper;
using Squares.Helper.Widgets;

namespace Squares.Gui
{
    class Label : Widget
    {
        private SpriteFont font;
        public string value;

        public Label(Widget parent)
            : base(parent)
        {
            font = Game.Content.Load<SpriteFont>("fonts/baseFont");
            Size = new SVector(200, 20);
        }

        protected override void DrawElement()
        {
            Camera.DrawString(value, Place.Position);
        }
    }
}
