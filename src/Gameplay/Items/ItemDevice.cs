/*
 * Wraps a Device as an inventory item. Its name and drawing come from the device, and a
 * right-click action places a copy of it on an empty tile. Two such items match only when they
 * hold the same device instance.
 */
using Microsoft.Xna.Framework.Graphics;
using Squares.Gameplay.Entities;
using Squares.Gameplay.Entities.Devices;
using Squares.Helper;

namespace Squares.Gameplay.Items
{    
    public class ItemDevice : Item
    {
        public Device device { get; private set; }

        public override string ToString()
        {
            return device.ToString();
        }

        public override string name { get { return device != null ? device.name : ""; } set { if (this.device != null) { this.device.name = value; } } }

        public ItemDevice(Device device, string recipe, int recipeAmount)
            : base(device.name, device.texture, device.sourceRectangle, device.color)
        {
            this.recipe = recipe;
            this.recipeAmount = recipeAmount;
            this.device = device;

            this.texture = device.texture;
            // Replaces the device rectangle and colour passed to the base item with a fixed icon
            // region in white.
            this.sourceRectangle = new Microsoft.Xna.Framework.Rectangle(85, 127, 40, 40);
            this.color = Microsoft.Xna.Framework.Color.White;
        }

        public override bool ItemActionR(Tile c)
        {
            // Occupied tiles are refused; otherwise the result is whatever CloneToTile reports.
            if (c.device != null)
            {
                return false;
            }
            return this.device.CloneToTile(c);
        }

        public override void Draw(Camera c, SRectangle place)
        {
            this.device.Draw(c, place);
        }

        public override bool Compare(Item item)
        {
            var other = item as ItemDevice;
            if (other == null)
            {
                return false;
            }
            return other.device == this.device;
        }
    }
}
