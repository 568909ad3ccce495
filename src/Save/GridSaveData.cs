/*
 * Serializable grid snapshot: a tile array plus the grid's width and height.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Squares.Save
{
    [Serializable()]
    public class GridSaveData
    {
        public TileSaveData[,] tiles;
        public int width;
        public int height;
    }
}
