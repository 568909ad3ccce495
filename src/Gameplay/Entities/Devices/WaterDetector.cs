/*
 * A turning heatable device that reports water in its own tile as temperature: +1000 when the
 * water mass exceeds a threshold, -1000 otherwise, rewritten on every update. The threshold is
 * picked by a five-step mode stored in the state field. Right clicks advance the mode, and Refresh
 * reapplies it.
 */
namespace Squares.Gameplay.Entities.Devices
{
    class WaterDetector : DeviceHeatableTurning
    {
        float signalWater = -1000f;

        public WaterDetector(World world)
            : base(world)
        {
            // Under Heat.EnergyFlow, a near-zero capacity with no resistance makes this device
            // take almost the whole temperature change of each exchange.
            this.HeatCapacity = 0.000001f;
            this.HeatResistancy = 0f;
            this.color = Microsoft.Xna.Framework.Color.Blue;
            this.sourceRectangle = Device.sourcePlace(7, 2);
            this.mode = 0;
            this.name = "Water detector";
        }

        public override string ToString()
        {
            return base.ToString() + "(" + this.signalWater.ToString() + ")";
        }

        int mode
        {
            get { return this.state; }
            set
            {
                // Values above 4 wrap to 0. Each step adds 0.2 to the threshold, e.g. mode 2 fires
                // above 0.6.
                this.state = value;
                if (this.state > 4)
                {
                    this.state = 0;
                }
                switch (this.state)
                {
                    case 0:
                        this.signalWater = 0.2f;
                        break;
                    case 1:
                        this.signalWater = 0.4f;
                        break;
                    case 2:
                        this.signalWater = 0.6f;
                        break;
                    case 3:
                        this.signalWater = 0.8f;
                        break;
                    case 4:
                        this.signalWater = 1f;
                        break;
                }
            }
        }

        public WaterDetector(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            this.HeatCapacity = 0.000001f;
            this.HeatResistancy = 0f;
            this.color = Microsoft.Xna.Framework.Color.White;
            this.sourceRectangle = Device.sourcePlace(7, 2);
            this.mode = 0;
            this.name = "Water detector";
        }

        public override void Refresh()
        {
            base.Refresh();
            // Reassigning through mode resyncs the threshold with a state value set elsewhere.
            this.mode = this.state;
        }

        public override void OnClickedR()
        {
            base.OnClickedR();
            this.mode++;
        }

        public override void Update(Squares.Helper.Input input)
        {
            base.Update(input);
            // The comparison is strict, so mode 4 fires only when water mass exceeds 1.
            if (this.tile.waterMass > this.signalWater)
            {
                this.HeatTemperature = 1000f;
                return;
            }
            this.HeatTemperature = -1000f;
        }
    }
}
