/*
 * Draws an entity's health as a 150-by-20 bar whose width scales with hpFraction.
 */
using Squares.Helper;
using Squares.Helper.Widgets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Squares.Gui
{
    class HpBar : Widget
    {
        Gameplay.Entity entity;

        public HpBar(Gameplay.Entity e, Widget parent) : base(parent)
        {
            this.Place = new SRectangle(0, 0, 150, 20);
            this.entity = e;
        }

        protected override void DrawElement()
        {
            SRectangle place = this.Place;
            // For example, an hpFraction of 0.5 gives a width of 75; the cast truncates.
            place.Width = (int)(this.Place.Width * entity.hpFraction);
            Camera.Draw(null, place, Color.White);
        }
    }
}
