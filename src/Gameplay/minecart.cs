/*
 * A vehicle named Minecart whose sprite rectangle and place are both 40 by 40.
 */
using Microsoft.Xna.Framework;

namespace Squares.Gameplay
{
    class Minecart : Vehicle
    {
        public Minecart(World world)
            : base(world)
        {
            this.name = "Minecart";
            this.sourceRectangle = new Rectangle(1, 1, 40, 40);
            this.place.Width = 40;
            this.place.Height = 40;
        }
        
    }
}
