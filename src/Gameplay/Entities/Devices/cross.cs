/*
 * A pipe crossing that carries heat on two separate paths, down to up and left to right, without
 * mixing them. Its own resistance is set very high. When drawn, each arm shows an empty or filled
 * look depending on one neighbour's heat capacity.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Squares.Gameplay.Entities.Devices
{
    class Cross : DeviceHeatable
    {

        public Cross(World world)
            : base(world)
        {
            this.sourceRectangle = Device.sourcePlace(4, 1);
            this.color = Color.Gold;
            this.HeatResistancy = 10000000000f;
            this.sourceItem = new Rectangle(24, 129, 18, 18);
            this.name = "Pipe cross";
        }

        public Cross(Game game)
            : base(game)
        {
            this.sourceRectangle = Device.sourcePlace(4, 1);
            this.color = Color.Gold;
            this.HeatResistancy = 10000000000f;
            this.sourceItem = new Rectangle(24, 129, 18, 18);
            this.name = "Pipe cross";
        }

        public override void Update(Squares.Helper.Input input)
        {
            base.Update(input);
            // Each axis flows only when both of its neighbours exist, so one open end leaves that
            // path idle.
            if (heatableDown != null && heatableUp != null)
            {
                Heat.EnergyFlow(heatableDown, heatableUp);
            }

            if (heatableLeft != null && heatableRight != null)
            {
                Heat.EnergyFlow(heatableLeft, heatableRight);
            }
           
        }

        public override void Draw(Squares.Helper.Camera camera)
        {
           // The horizontal arm checks only the left neighbour. A capacity under 1 draws the dark
           // variant; any other capacity gives gold, and so does a missing neighbour.
           if (heatableLeft != null && heatableLeft.HeatCapacity < 1f)
            {
                camera.Draw(texture, place.Center, Device.sourcePlace(3, 0), Color.Black, place.Size / 2, 0);
            }
            else
            {
            camera.Draw(texture, place.Center, Device.sourcePlace(3, 1), Color.Gold, place.Size / 2, 0);
            }
           if (heatableUp != null && heatableUp.HeatCapacity < 1f)
            {
                // The vertical arm uses the same test on the up neighbour and is rotated a quarter
                // turn about the centre.
                camera.Draw(texture, place.Center, Device.sourcePlace(3, 0), Color.Gray, place.Size / 2, (float)Math.PI / 2);
            }
            else
           {
            camera.Draw(texture, place.Center, Device.sourcePlace(3, 1), Color.Gold, place.Size / 2, (float)Math.PI / 2);
           }
        }
    }
}
