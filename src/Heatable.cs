/*
 * Heat state of a device: a settable temperature, plus read-only resistance and capacity.
 */
using Microsoft.Xna.Framework;
using Squares;
using Squares.Helper;

namespace Squares
{
    public interface Heatable
    {
        float HeatTemperature { get; set; }
        float HeatResistancy { get; }
        float HeatCapacity { get; }
   

    }
}
