/*
 * A crafting grid widget. One inventory holds size×size grid slots plus a result slot at index
 * size×size. One bar shows the grid and a second shows the result to its left. Any drag into or
 * take from the grid reruns Craft, which turns the occupied part of the grid into a recipe string
 * and stores the world's match in the result slot. Taking the result calls Take on every grid
 * slot, then crafts again.
 */
using System;
using System.Linq;
using Squares.Helper;
using Squares.Helper.Widgets;
using Squares.Gameplay;

namespace Squares.Gui
{
    class Crafter : Widget
    {
        InventoryBar bar;
        InventoryBar result;
        Gameplay.Factory.Materials materials;
        int size;
        World world;
        Inventory inv;

        public Crafter(Widget c, int size)
            : base(c)
        {
            this.size = size;
            this.inv = new Inventory(world, size * size + 1);
            bar = new InventoryBar(inv, this, 0, size, size);
            // The result bar covers only the last slot, which is the one Craft writes.
            result = new InventoryBar(inv, this, size * size, 1, 1);
            bar.Enabled = true;
            this.Size = bar.Place.Size + result.Place.Size;
            // The grid bar is shifted right by the result width so the two bars sit side by side.
            bar.Position = new SVector(result.Place.Width, bar.Position.Y);
            bar.ItemDragged += new EventHandler(bar_ItemDragged);
            bar.ItemTaken += new EventHandler(bar_ItemTaken);
            bar.showActive = false;
            result.ItemTaken += new EventHandler(result_ItemTaken);
            result.Enabled = true;
            result.allowDragEnd = false;
            result.showActive = false;
            materials = Squares.Gameplay.Factory.Materials.GetService(Game);
            WorldManager wm = Game.Services.GetService(typeof(WorldManager)) as WorldManager;
            world = wm.World;
        }

        public void Unpack(World w, SVector v)
        {
            // The loop stops before the last slot, so the result stays in place and only grid
            // items are dropped at v and cleared.
            for (int i = 0; i < inv.Count - 1; i++)
            {
                if (inv[i] != null)
                {
                    new MobileItem(w, v, inv[i], true);
                    inv[i] = null;
                }
            }
        }

        void bar_ItemTaken(object sender, EventArgs e)
        {
            Craft();
        }

        void bar_ItemDragged(object sender, EventArgs e)
        {
            Craft();
        }

        void result_ItemTaken(object sender, EventArgs e)
        {
            // The inputs are consumed by calling Take on each grid slot before the result is
            // recomputed.
            for (int i = 0; i < size * size; i++)
            {
                inv.Take(i);
            }
            Craft();
        }

        void Craft()
        {
            // Min starts high and max starts low, so they close in only on occupied cells. On an
            // empty grid the row loop never runs and the recipe is an empty string.
            int xMin = size - 1;
            int yMin = size - 1;
            int xMax = 0;
            int yMax = 0;
            Item[,] itemArray = new Item[size, size];
            //Remplit le tableau de 2 dim avec notre liste d'items a 1 dim
            for (int j = 0; j < size; j++)
            {
                for (int i = 0; i < size; i++)
                {
                    itemArray[i, j] = inv[i + j * size];
                    if (itemArray[i, j] != null)
                    {
                        if (i < xMin)
                        {
                            xMin = i;
                        }
                        if (i > xMax)
                        {
                            xMax = i;
                        }
                        if (j < yMin)
                        {
                            yMin = j;
                        }
                        if (j > yMax)
                        {
                            yMax = j;
                        }
                    }
                }
            }

            //Genere la chaine de caractere correspondante a la recette du craft
            string recipeString = "";
            // The bounding box is walked row by row, so the same shape gives the same string
            // wherever it sits. For example, with size 3 and Wood at (1,0) and (1,1), the box is x
            // 1..1, y 0..1 and the string is Wood#Wood.
            for (int j = yMin; j <= yMax; j++)
            {
                for (int i = xMin; i <= xMax; i++)
                {
                    if (itemArray[i, j] != null)
                    {
                        recipeString += itemArray[i, j].name;
                    }
                    else
                    {
                        recipeString += "null";
                    }

                }
                if (j < yMax)
                {
                    recipeString += "#";
                }
            }

            //Ecrit le resultat du craft dans le slot result
            inv[size * size] = world.items.Craft(recipeString);

        }

        protected override void DrawElement()
        {
            base.DrawElement();
        }
    }
}
