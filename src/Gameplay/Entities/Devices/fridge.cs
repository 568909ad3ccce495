/*
 * A heat pump placed between two neighbours. Each update it cools one side and warms the other, as
 * long as the cool side stays below 100. Refresh picks the sides: vertical when both up and down
 * neighbours exist, horizontal otherwise. A right click flips which side is cool by toggling
 * state, and the chosen rotation turns the sprite to match.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Squares;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
    class Fridge : DeviceHeatable
    {
        private Heatable heatableCool;
        private Heatable heatableWarm;
        private float rotation;

        public Fridge(World world)
            : base(world)
        {
            this.sourceRectangle = Device.sourcePlace(6, 2);
            this.HeatCapacity = 100f;
            this.color = Color.Gold;
            this.name = "Fridge";
        }

        public Fridge(Game game)
            : base(game)
        {
            this.sourceRectangle = Device.sourcePlace(6, 2);
            this.HeatCapacity = 100f;
            this.color = Color.Gold;
            this.name = "Fridge";
        }

        public override void Update(Squares.Helper.Input input)
        {
            base.Update(input);
            // The sides are null until Refresh has run. They also stay null on the horizontal path
            // when left or right is missing, and then nothing is pumped.
            if (heatableCool == null || heatableWarm == null)
            {
                return;
            }
            HeatResistancy = 10000000000f;
            // Pumping stops once the cool side reaches 100 and resumes when it falls below.
            if (heatableCool.HeatTemperature < 100f)
            {
                // Both changes are divided by the warm side's capacity, even the cool side's. With
                // capacity 100, cool changes by -0.3 and warm by +0.1 per update.
                heatableCool.HeatTemperature += -30f / heatableWarm.HeatCapacity;
                heatableWarm.HeatTemperature += 10f / heatableWarm.HeatCapacity;
            }
        }

        public override void OnClickedR()
        {
            // Any state other than 0 goes back to 0, so only two orientations exist. Refresh must
            // follow so the sides are swapped.
            if (state == 0)
            {
                state = 1;
            }
            else
            {
                state = 0;
            }
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            bool up = heatableUp != null;
            bool down = heatableDown != null;
            // Up and down take priority: when both are present, left and right are ignored even if
            // they also exist.
            if (up && down)
            {
                if (state == 0)
                {
                    heatableCool =heatableUp;
                    heatableWarm = heatableDown;
                    rotation = (float)Math.PI / 2;
                }
                else
                {
                    heatableWarm = heatableUp;
                    heatableCool = heatableDown;
                    rotation = -(float)Math.PI / 2;
                }
            }
           
            else
            {
                if (state == 0)
                {
                    heatableCool = heatableLeft;
                    heatableWarm = heatableRight;
                    rotation = 0f;
                }
                else
                {
                    heatableCool = heatableRight;
                    heatableWarm = heatableLeft;
                    rotation = -(float)Math.PI;
                }
            }
        }

        public override void Draw(Squares.Helper.Camera camera)
        {
            // These are integer halves of the sprite size, so rotation happens about the centre.
            // An odd width loses half a pixel.
            SVector origin = new SVector(sourceRectangle.Width / 2,sourceRectangle.Height / 2);
            
            camera.Draw(texture, place.Center, sourceRectangle, color, origin, rotation);
        }

    }
}
