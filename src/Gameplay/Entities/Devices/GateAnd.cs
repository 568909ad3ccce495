/*
 * An AND gate with two heat inputs and one heat output. On each update, once all three connections
 * exist, it writes a large positive temperature to the output when both inputs are above 100, and
 * a large negative one otherwise. The World and Game constructors set identical values, so change
 * them together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Gameplay.Factory;

using Squares.Gameplay;
using Squares.Gameplay.Entities;
using Squares.Gameplay.Entities.Devices;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
    /// <summary>
    /// AND gate on heat wires: inputs heatableBegin and heatableEnd, output heatableBranch.
    /// </summary>
    class GateAnd : DeviceWire3Ways
    {       
        public GateAnd(World world)
            : base(world) 
        {
            sourceItem = new Rectangle(180, 96, 18, 18);
            sourceRectangle = Device.sourcePlace(4, 2);
            HeatResistancy = 10000000000;
            HeatCapacity = 0.000001f;
            color = Color.White;
            name = "Gate AND";
        }

        public GateAnd(Game game)
            : base(game)
        {
            sourceItem = new Rectangle(180, 96, 18, 18);
            sourceRectangle = Device.sourcePlace(4, 2);
            HeatResistancy = 10000000000;
            HeatCapacity = 0.000001f;
            color = Color.White;
            name = "Gate AND";
        }              

        public override void Update(Input input)
        {
            base.Update(input);
            // If any connection is missing, the branch is left at whatever temperature it last
            // had.
            if (heatableBegin == null || heatableEnd == null || heatableBranch == null) return;

            if (heatableBegin.HeatTemperature > 100 && heatableEnd.HeatTemperature > 100)
            {
                // Output heat is 0.1 divided by capacity, so it drives the branch to the same
                // energy whatever the branch's capacity.
                heatableBranch.HeatTemperature = 0.1f / heatableBranch.HeatCapacity;
            }
            else
            {
                // With the default capacity of 0.000001, this gives -100000; the hot case gives
                // 100000.
                heatableBranch.HeatTemperature = -0.1f / heatableBranch.HeatCapacity;
            }
            // The resistance is set again after every update, so no change made to it earlier in
            // the update carries over to the next one.
            HeatResistancy = 10000000000;
        }
    }
}
