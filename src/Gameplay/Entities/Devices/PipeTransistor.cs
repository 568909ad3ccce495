/*
 * A three-way pipe piece that carries heat from its begin neighbour through itself to its end
 * neighbour, but only in updates where its branch neighbour is hotter than 100.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Squares.Gameplay.Entities.Devices
{
    class PipeTransistor : DeviceWire3Ways
    {

        public PipeTransistor(World world)
            : base(world)
        {
            this.sourceRectangle = Device.sourcePlace(1, 2);
            this.color = Color.Gold;
            this.name = "Valve";
        }

        public PipeTransistor(Game game)
            : base(game)
        {
            this.sourceRectangle = Device.sourcePlace(1, 2);
            this.color = Color.Gold;
            this.name = "Valve";
        }

        public override void Update(Squares.Helper.Input input)
        {
            base.Update(input);
            // All three neighbours are needed. If any is missing, the update stops here and the
            // resistance keeps its previous value.
            if (heatableBegin == null || heatableEnd == null || heatableBranch == null)
            {
                return;
            }

            if (heatableBranch.HeatTemperature > 100f)
            {
                this.HeatResistancy = -100f;
                Heat.EnergyFlow(heatableBegin, this);
                Heat.EnergyFlow(this, heatableEnd);
            }

            // This reset runs after the flow calls, so the low resistance applies only while they
            // run.
            this.HeatResistancy = 10000000000f;
        }
    }
}
