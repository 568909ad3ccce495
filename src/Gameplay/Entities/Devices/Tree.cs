/*
 * A sapling device that counts its ticks in state and, once past 10, writes a tree of Log and
 * Leaves materials into the grid around its tile and then dies. Both constructors read the three
 * materials from the game's Materials service into static fields, so every tree shares the values
 * set by the latest construction. Placement needs an Air tile above Dirt.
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
    class Tree:Device
    {
        /// <summary>
        /// Static fields shared by all trees; each constructor overwrites them.
        /// </summary>
        static Material Log, Leaves, LeavesT;
        public Tree(World world): base(world) 
        {
            sourceRectangle = Device.sourcePlace(6, 0);
            name = "Tree";
            color = Color.White;
            Materials materials = world.Game.Services.GetService(typeof(Materials)) as Materials;
            Tree.Log = materials.Log;
            Tree.Leaves = materials.Leaves;
            Tree.LeavesT = materials.LeavesTransparent;
        }
        public Tree(Game game) : base(game)
        {
            sourceRectangle = Device.sourcePlace(6, 0);
            name = "Tree";
            color = Color.White;
            Materials materials = game.Services.GetService(typeof(Materials)) as Materials;
            Tree.Log = materials.Log;
            Tree.Leaves = materials.Leaves;
            Tree.LeavesT = materials.LeavesTransparent;
        }

        public void Grow()
        {
            Grid grid = tile.grid;

            // The shape spans x-2..x+2 and y-6..y, so it grows only where all of that is on the
            // grid.
            if (tile.x-2 < 0) return; if (tile.y - 6 < 0) return; if (tile.x + 2 >= grid.width) return;

            // The trunk is four Log tiles, from the tree's own tile up to y-3.
            grid[tile.x, tile.y].material = Log;
            grid[tile.x, tile.y - 1].material = Log;
            grid[tile.x, tile.y - 2].material = Log;
            grid[tile.x, tile.y - 3].material = Log;

            grid[tile.x - 1, tile.y - 3].material = Leaves;
            grid[tile.x + 1, tile.y - 3].material = Leaves;

            grid[tile.x - 2, tile.y - 4].material = Leaves;
            grid[tile.x - 1, tile.y - 4].material = Leaves;
            grid[tile.x, tile.y - 4].material = Leaves;
            grid[tile.x + 1, tile.y - 4].material = Leaves;
            grid[tile.x + 2, tile.y - 4].material = Leaves;

            grid[tile.x - 2, tile.y - 5].material = Leaves;
            grid[tile.x - 1, tile.y - 5].material = Leaves;
            // The centre column above the trunk, at y-5 and y-6, uses the LeavesTransparent
            // material.
            grid[tile.x, tile.y - 5].material = LeavesT;
            grid[tile.x + 1, tile.y - 5].material = Leaves;
            grid[tile.x + 2, tile.y - 5].material = Leaves;

            grid[tile.x - 1, tile.y - 6].material = Leaves;
            grid[tile.x, tile.y - 6].material = LeavesT;
            grid[tile.x + 1, tile.y - 6].material = Leaves;

            // Die runs only after the full shape is written. An early bounds return skips it, so
            // Grow is tried again on the next tick.
            this.Die();
        }


        public override void Tick()
        {
            base.Tick();
            // Starting from 0, state reaches 11 on the eleventh tick, which is the first value
            // above 10.
            state += 1;

            if (state > 10)
            {
                this.Grow();
            }
        }




        public override bool Test(Tile c)
        {
            // Test accepts Dirt or Grass under the tile. Unpack accepts only Dirt, so on Grass
            // Test passes but Unpack returns false.
            if (c.TileDown.material == c.grid.world.materials.Dirt || c.TileDown.material == c.grid.world.materials.Grass) return true;
            return false;            
        }

        protected override bool Unpack()
        {
            base.Unpack();

            // Checked after base.Unpack, and the result tells the caller whether placing worked.
            if (tile.material != world.materials.Air) return false;
            if (tile.TileDown.material != world.materials.Dirt) return false;
            return true;
        }      
    }
}
