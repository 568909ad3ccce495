/*
 * Serializable record of one item: its name and stack size.
 */
using System;

namespace Squares.Save
{
    [Serializable]
    public class ItemSaveData
    {
        public string name;
        public int stack;
    }
}
