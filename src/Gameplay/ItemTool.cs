/*
 * A tool item that takes a fixed hit amount off a tile on one action and runs an optional delegate
 * on the right action. Unlike Item, it compares equal only to itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Squares.Gameplay
{
    /// <summary>
    /// narzędzie 
    /// </summary>
    public class ItemTool:Item
    {
        public delegate bool ActionItem(Tile c);
        public int hit;
        public ActionItem rDownAction;
        public string ItemName
        {
            get
            {
                return "tool " + name;
            }
        }

        public ItemTool(string name, int hit,ActionItem action,Texture2D texture,Rectangle source,Color color)
            :base(name,texture,source,color)
        {
            this.hit = hit;
            this.rDownAction = action;
        }
        public override bool ItemActionR(Tile c)
        {
            if (rDownAction != null)
                rDownAction(c);
            // The delegate's bool result is dropped; this returns false whether or not an action
            // ran.
            return false;
        }

        /// <summary>
        /// Dlubanie danym narzędziem
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public bool ItemActionL(Tile c)
        {
            // Each call subtracts hit from the tile's Hp once; for example, hit 25 on 100 hp
            // leaves 75.
            c.Hp -= hit;
            return false;
        }
        public bool ItemCompare(Item item)
        {
            return this == item;
        }
        public override bool Compare(Item item)
        {
            ItemTool t1 = item as ItemTool;
            if (t1 == null)
                return false;
            // This is reference identity, so two tools of the same type, or a Copy of this one,
            // are never equal.
            if (t1 == this)
                return true;
            return false;
        }
        /// <summary>
        /// Przysłoń oryginalny napis "toString" 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "tool " + name;
        }
	}
}
