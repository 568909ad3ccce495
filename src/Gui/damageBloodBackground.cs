/*
 * A dark red overlay covering its parent. Alpha starts at 0, and raising it shows a flash. While
 * vanish is set, each draw lowers alpha by one, so a value of 255 fades out over 255 draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper;
using Squares.Helper.Widgets;

namespace Squares.Gui
{
    public class DamageBloodBackground : Widget
    {
        private Color color;
        public bool vanish = true;
        public byte Alpha
        {
            get
            {
                return color.A;
            }
            set
            {
                color.A = value;
            }
        }

        public DamageBloodBackground(Widget parent)
            : base(parent)
        {
            this.Place = parent.Place;
            color = Color.DarkRed;
            color.A = 0;
        }

        protected override void DrawElement()
        {
            base.DrawElement();
            Camera.Draw(null, Place, color);
            if (vanish)
            {
                // The check stops at 0 so the byte does not wrap around to 255.
                if (color.A > 0)
                {
                    color.A--;
                }
            }
        }
    }
}
