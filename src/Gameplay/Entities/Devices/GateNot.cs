/*
 * A NOT gate between two heatable neighbours. Refresh picks the input and output: up and down when
 * both exist, otherwise left and right, with state choosing which way the signal runs. OnClickedR
 * flips state and refreshes at once. Each Update reads the input's temperature and drives the
 * output the opposite way.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Gameplay;
using Squares.Gameplay.Factory;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
    class GateNot : DeviceHeatable
    {
        private Heatable input, output;

        private float rotation;

        public GateNot(World world)
            : base(world)
        {
            sourceRectangle = sourcePlace(3, 2);
            sourceItem = new Rectangle(138, 96, 18, 18);
            HeatCapacity = 0.000001f;
            color = Color.White;

            name = "Gate NOT";
        }

        public GateNot(Game game)
            : base(game)
        {
            sourceRectangle = sourcePlace(3, 2);
            sourceItem = new Rectangle(138, 96, 18, 18);
            HeatCapacity = 0.000001f;
            color = Color.White;
            name = "Gate NOT";
        }

        public override void Update(Input input)
        {
            base.Update(input);

            // Unless both an input and an output neighbour are set, the gate does nothing.
            if (this.input == null || output == null)
                return;

            HeatResistancy = 10000000000f;

            // Above 100 the output is set cold, and below -100 it is set hot; in between it is
            // left alone. The value is 0.1 divided by the output's capacity, so a capacity of 10
            // gives ±0.01.
            if (this.input.HeatTemperature > 100)
                output.HeatTemperature = -0.1f / output.HeatCapacity;
            else if (this.input.HeatTemperature < -100)
                output.HeatTemperature = 0.1f / output.HeatCapacity;
        }

        public override void OnClickedR()
        {
            if (state == 0)
                state = 1;
            else
                state = 0;
            
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();

            // Vertical needs both an up and a down neighbour; with only one of them, the left and
            // right pair is used instead.
            bool vertical = heatableUp != null;

            if (vertical && heatableDown != null)
                if (state == 0)
                {
                    input = heatableUp;
                    output = heatableDown;
                    // rotation follows the input-to-output direction so that Draw can turn the
                    // sprite to match.
                    rotation = MathHelper.PiOver2;
                }
                else
                {
                    output = heatableUp;
                    input = heatableDown;
                    rotation = -MathHelper.PiOver2;
                }
            else
                if (state == 0)
                {
                    input = heatableLeft;
                    output = heatableRight;
                    rotation = 0;
                }
                else
                {
                    input = heatableRight;
                    output = heatableLeft;
                    rotation = -MathHelper.Pi;
                }
      
        }

        public override void Draw(Camera camera)
        {
            // The sprite rotates around its centre; base.Draw is not called.
            SVector origin = new SVector(sourceRectangle.Width / 2, sourceRectangle.Height / 2);

            camera.Draw(texture, place.Center, sourceRectangle, color, origin, rotation);
        }

    }
}
