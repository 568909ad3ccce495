/*
 * A Mobile that adds itself to the world's vehicle list when created and loads the vehicle sprite
 * sheet as its texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Squares.Helper;
namespace Squares.Gameplay
{
    public class Vehicle: Mobile
    {
        public Vehicle(World world):base(world)
        {
            world.vehicles.Add(this);
            //Задание текстуры
            texture = world.Game.Content.Load<Texture2D>("images/sheetVehicles");
        }
    }
}
