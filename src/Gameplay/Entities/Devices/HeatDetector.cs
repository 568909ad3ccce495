/*
 * A heat detector that compares the temperature of its tile with a threshold picked by its mode.
 * It then sets its own temperature to +1000 when the tile is hotter and -1000 otherwise. The mode
 * is stored in the shared state field, a right-click cycles it through six thresholds, and Refresh
 * works the threshold out again from state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Squares.Gameplay;
using Squares.Gameplay.Entities;
using Squares.Gameplay.Entities.Devices;
using Squares.Gameplay.Factory;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
    class HeatDetector : DeviceHeatableTurning
    {
        /// <summary>
        /// The starting -1000 never takes effect, because both constructors set mode to 0, which
        /// sets 50.
        /// </summary>
        private float signalHeat = -1000f;
        public HeatDetector(World world): base(world) 
        {
            HeatCapacity = 0.000001f;
            HeatResistancy = 0;
            color = Color.White;
            sourceRectangle = Device.sourcePlace(7, 2);

            mode = 0;
            name = "Heat detector";
        }
        public override string ToString()
        {
            return base.ToString() + "(" + signalHeat.ToString() + ")";
        }

        private int mode
        {
            get {return state;}
            set
            {
                state = value;
                // Steps past 5 wrap around, so a click from 5 makes 6, which becomes 0 and gives a
                // threshold of 50. A negative state matches no case and keeps the previous
                // threshold.
                if (state > 5) state = 0;
                switch (state)
                {
                    case 0: signalHeat = 50; break;
                    case 1: signalHeat = 100; break;
                    case 2: signalHeat = 500; break;
                    case 3: signalHeat = -500; break;
                    case 4: signalHeat = -100; break;
                    case 5: signalHeat = -50; break;
                }
                color = Heat.TemperatureColorNonAlpha(signalHeat);
            }
        }
        public HeatDetector(Game game) : base(game) 
        {
            HeatCapacity = 0.000001f;
            HeatResistancy = 0;
            color = Color.White;
            sourceRectangle = Device.sourcePlace(7, 2);
            mode = 0;
            name = "Heat detector";
        }             
        public override void Refresh()
        {
            base.Refresh();
            // Runs the state back through the setter, so signalHeat and color match a state that
            // was set directly.
            this.mode = this.state;
        }
        public override void OnClickedR()
        {
            base.OnClickedR();
            this.mode += 1;
        }
        public override void Update(Input input)
        {
            base.Update(input);
            
            // Exactly at the threshold, the tile is not hotter, so the output is -1000.
            if (tile.HeatTemperature > signalHeat)
            {
                HeatTemperature = 1000f;
            }
            else
            {
                HeatTemperature = -1000f;
            }

        }
    }
}
