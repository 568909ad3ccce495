/*
 * Serializable inventory snapshot holding an array of saved items.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Squares.Save
{
    [Serializable()]
    public class InventorySaveData
    {
        public ItemSaveData[] items;
    }
}
