/*
 * Wraps a Material as an inventory item. It copies the material's name, texture, colour and recipe
 * fields in, and hands building, background painting, drawing and comparison on to the material.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Gameplay.Entities;
using Squares.Gameplay.Entities.Devices;
using Squares.Gameplay.Factory;
using Squares.Helper;

namespace Squares.Gameplay.Items
{
    public class ItemMaterial : Item
    {
        private Material material;

        public override string ToString()
        {
            return material.ToString();
        }

        public ItemMaterial(Material material)
            : base(material.name, material.texture, material.sourceRectangle, material.textureColor)
        {
            this.material = material;
            this.recipe = material.recipe;
            this.recipeAmount = material.recipeAmount;
        }

        public override bool ItemActionR(Tile c)
        {
            if (c == null) return false;
            // Refuses to build on tiles hotter than 100 or colder than -100, so 150 or -101 fail
            // while 100 itself works.
            if (c.HeatTemperature > 100 || c.HeatTemperature < -100) return false;
            return c.Build(this.material);
        }

        public override bool ItemActionM(Tile c)
        {
            // Sets only the background colour and always returns false. A null tile is not checked
            // here.
            c.colorBackground = material.colorBackground;
            return false;
        }
        public override void Draw(Camera c, SRectangle place)
        {
            this.material.Draw(c, place);
        }

        public override bool Compare(Item item)
        {
            ItemMaterial im = item as ItemMaterial;
            if (im == null) return false;
            // Two ItemMaterials are equal when their wrapped materials compare equal with ==. Any
            // other item type never matches.
            return (im.material == this.material);
        }
    }
}
