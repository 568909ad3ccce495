/*
 * A two-position lever that works as a heat signal. Right-clicking flips state between 0 and 1.
 * Every Update then forces the lever's temperature to 1000 in state 0 and to -1000 in state 1.
 * Both constructors set the same sheet rectangles, color, name and zero heat resistance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Gameplay;
using Squares.Gameplay.Factory;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
    class BinaryLever : DeviceHeatableTurning
    {
        private Rectangle sourceLever;
        private float leverRotation;

        public BinaryLever(World world):base(world)
        {
            updateOrder = 1;
            
            sourceRectangle = new Rectangle(1, 85, 40, 40);
            sourceLever = new Rectangle(40, 40, 12, 40);
            sourceItem = new Rectangle(3, 129, 18, 18);

            color = Color.SteelBlue;
            name = "Lever";
            HeatResistancy = 0;
        }

        public BinaryLever(Game game)
            : base(game)
        {
            updateOrder = 1;

            sourceRectangle = new Rectangle(1, 85, 40, 40);
            sourceLever = new Rectangle(40, 40, 12, 40);
            sourceItem = new Rectangle(3, 129, 18, 18);

            color = Color.SteelBlue;
            HeatResistancy = 0;
            name = "Lever";
        }

        public override void Update(Input input)
        {
            base.Update(input);

            // Both values lie far past the ±100 thresholds that GateNot reads from its input.
            if (state == 0)
                HeatTemperature = 1000;
            else
                HeatTemperature = -1000;
        }

        public override void Draw(Camera camera)
        {
            // The handle eases 0.1 radians per Draw toward -π/8 (about -0.39) in state 0 and
            // toward +π/8 in state 1. Starting from 0, it takes four frames and stops at -0.4,
            // just past the limit.
            if (state == 0)
                if (leverRotation > -MathHelper.Pi / 8)
                    leverRotation -= 0.1f;
            if (state == 1)
                if (leverRotation < MathHelper.Pi / 8)
                    leverRotation += 0.1f;


            // The handle is drawn about origin (6, 35) of its 12 by 40 sprite, at the centre of
            // the full tile cell, turned by the device rotation plus the handle angle.
            camera.Draw(null, tile.placeMax.Center, sourceLever, color, new SVector(6, 35),
                leverRotation + rotation
                );
            base.Draw(camera);
        }

        public override void OnClickedR()
        {
            if (state == 0)
                state = 1;
            else
                state = 0;
        }
    }
}
