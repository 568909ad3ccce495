/*
 * Serializable state of one tile, filled by Tile.Save and read back by Tile's loading constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Squares.Save
{
    [Serializable]
    public class TileSaveData
    {
        /// <summary>
        /// The material's name, which is the key Materials.FromName looks up.
        /// </summary>
        public string material;
        public int hp;

        public int x;
        public int y;

        public float temperature;

        public uint backgroundColor;

        public bool onfire;
    }
}
