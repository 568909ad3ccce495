/*
 * Helpers that map temperatures to colours and move heat between two heatable objects.
 */
using Microsoft.Xna.Framework;

namespace Squares
{

    static class Heat
    {
       public static Microsoft.Xna.Framework.Color TemperatureColor(float temperature)
        {
            if (temperature > 0)
            {
                // Positive values tint red and others blue, with alpha T/100, so ±50 gives half
                // opacity.
                return new Microsoft.Xna.Framework.Color(1, 0, 0, temperature / 100);
            }
            return new Microsoft.Xna.Framework.Color(0,0,1, -temperature / 100);
        }

       /// <summary>
       /// Flow energy
       /// </summary>
       public static void EnergyFlow(Heatable a, Heatable b)
       {
           var r = a.HeatResistancy + b.HeatResistancy;
           if (r < 0) { r = 0; }
           var temperatureDifference = a.HeatTemperature  - b.HeatTemperature;
           // For example, with a at 100, b at 0, resistances summing to 1 and equal capacities,
           // the flow is 50, a ends at 75 and b at 25.
           var flow = temperatureDifference /(r+1);
           var ratio = a.HeatCapacity / (a.HeatCapacity + b.HeatCapacity);
           // The side with the smaller capacity takes the larger share of the change.
           a.HeatTemperature -= flow * (1 - ratio);
           b.HeatTemperature += flow * ratio; 
       }

       public static Microsoft.Xna.Framework.Color TemperatureColorNonAlpha(float temperature)
       {
           if (temperature > 0)
           {
               return Squares.Helper.Camera.HSVtoRGB(0, temperature / 500, 1);
           }
           return Squares.Helper.Camera.HSVtoRGB(240, -temperature / 500, 1);
       }
    }
}
