/*
 * An OR gate with the same wiring and output values as GateAnd: heatableBranch is driven hot when
 * at least one input is above 100 and cold otherwise. It checks only once all three connections
 * exist, and it sets its resistance again on each update.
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
    /// OR gate: output heatableBranch is hot when either input heatableBegin or heatableEnd exceeds
    /// 100.
    /// </summary>
    class GateOr : DeviceWire3Ways
    {
        public GateOr(World world)
            : base(world)
        {
            sourceRectangle = Device.sourcePlace(5, 2);
            sourceItem = new Rectangle(222, 96, 18, 18);
            HeatResistancy = 10000000000;
            HeatCapacity = 0.000001f;
            color = Color.White;
            name = "Gate OR";
        }

        public GateOr(Game game)
            : base(game)
        {
            // Unlike GateAnd it loads its own texture.
            texture = game.Content.Load<Texture2D>("images/sheetDevices");
            sourceRectangle = Device.sourcePlace(5, 2);
            sourceItem = new Rectangle(222, 96, 18, 18);
            HeatResistancy = 10000000000;
            HeatCapacity = 0.000001f;
            color = Color.White;
            name = "Gate OR";
        }

        public override void Update(Input input)
        {
            base.Update(input);
            if (heatableBegin == null || heatableEnd == null || heatableBranch == null) return;

            // Worked example: begin at 150 and end at 20 gives a hot branch, while 100 and 100
            // give a cold one, because the test is strictly greater.
            if (heatableBegin.HeatTemperature > 100 || heatableEnd.HeatTemperature > 100)
            {
                heatableBranch.HeatTemperature = 0.1f / heatableBranch.HeatCapacity;
            }
            else
            {
                heatableBranch.HeatTemperature = -0.1f / heatableBranch.HeatCapacity;
            }
            // Reapplied on each update, as in GateAnd, so the value stays fixed whatever happened
            // during base.Update.
            HeatResistancy = 10000000000;
        }
    }
}
