/*
 * Keeps a fixed row of item slots and a selected slot whose item drives the mouse actions on
 * tiles. Add merges an item into a stack of the same name or puts it in the first empty slot. Take
 * removes one unit and clears the slot when the stack runs out, and Left and Right move the
 * selection between occupied slots with wrap-around. Save writes one entry per slot and the
 * loading constructor rebuilds them by name through world.items, so slot positions survive a save.
 */
using System;

namespace Squares.Gameplay
{
    public class Inventory
    {
        World world;
        Item[] items;
        public int index;

        public int indexMax { get { return items.Length; } }
        /// <summary>
        /// Searches down from index - 1, then wraps and searches from the last slot down to index +
        /// 1. With items in slots 1 and 3 of five and index 1, slot 0 is empty, so the wrap picks
        /// slot 3. If no other slot is occupied, index stays put.
        /// </summary>
        public void Left()
        {
            if (index > indexMax)
                index = indexMax;

            if (index > 0)
                for (int i = index - 1; i >= 0; i--)
                    if (items[i] != null)
                    {
                        index = i;
                        return;
                    }

            for (int i = indexMax - 1; i > index; i--)
                if (items[i] != null)
                {
                    index = i;
                    return;
                }
        }
        /// <summary>
        /// Mirrors Left: searches up from index + 1, then wraps and searches from slot 0 up to
        /// index - 1.
        /// </summary>
        public void Right()
        {
            if (index > indexMax)
                index = indexMax;

            if (index < Count - 1)
                for (int i = index + 1; i < indexMax; i++)
                    if (items[i] != null)
                    {
                        index = i;
                        return;
                    }

            for (int i = 0; i < index; i++)
                if (items[i] != null)
                {
                    index = i;
                    return;
                }
        }

        public event EventHandler ItemChanged;
        public Item active { get { return items[index]; } }

        public Inventory(World world, int capacity)
        {
            this.world = world;
            items = new Item[capacity];
        }

        /// <summary>
        /// Capacity is the saved array length, and null entries stay empty slots.
        /// </summary>
        public Inventory(World world, Squares.Save.InventorySaveData save)
        {
            this.world = world;

            items = new Item[save.items.Length];

            for (int i = 0; i < items.Length; i ++)
            {
                if (save.items[i] != null)
                {
                    items[i] = world.items.FromName(save.items[i].name);
                    items[i].stack = save.items[i].stack;
                }
            }
        }

        public Save.InventorySaveData Save()
        {
            var s = new Squares.Save.InventorySaveData();
            s.items = new Squares.Save.ItemSaveData[items.Length];

            for (int i = 0; i < items.Length; i ++)
            {
                if (items[i] != null)
                    s.items[i] = items[i].Save();
            }

            return s;
        }


        public int Count { get { return items.Length; } }

        /// <summary>
        /// An index past the end reads as null and stores nothing, and ItemChanged is raised after
        /// every set either way.
        /// </summary>
        public Item this[int x]
        {
            get
            {
                if (x < Count)
                    return items[x];
                return null;
            }
            set
            {
                if (x < Count)
                    items[x] = value;
                if (ItemChanged != null)
                    ItemChanged(this, new EventArgs());
            }
        }

        public bool Add(Item item)
        {
            return Add(item, 1);
        }

        private int FindEmpty()
        {
            for (int i = 0; i < Count; i++)
                if (items[i] == null)
                    return i;

            return -1;
        }

        /// <summary>
        /// The amount overwrites the item's stack first. So Add(torch, 3) while holding 5 torches
        /// leaves that stack at 8, and the passed object is not stored. This writes the array
        /// directly and raises no ItemChanged.
        /// </summary>
        public bool Add(Item item, int amount)
        {
            if (item == null)
                return false;

            item.stack = amount;

            foreach (Item i in items)
                if (i != null && i.name == item.name)
                {
                    i.stack += item.stack;
                    return true;
                }

            int index = FindEmpty();
            if (index != -1)
            {
                items[index] = item;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the same object, whose stack may now be zero. Clearing the slot goes through the
        /// indexer, so ItemChanged fires.
        /// </summary>
        public Item Take()
        {
            Item i = active;
            i.stack--;
            if (i.stack <= 0)
                this[index] = null;

            return i;
        }

        public Item Take(int i)
        {
            if (i > Count)
                return null;

            Item item = this[i];

            if (item == null)
                return null;

            item.stack--;
            if (item.stack <= 0)
                this[i] = null;

            return item;
        }

        /// <summary>
        /// The damage is the tool's hit when the selected item is an ItemTool, and 10 otherwise.
        /// </summary>
        public void ActiveLDown(Tile c)
        {
            if (c == null || !c.isSafe)
                return;

            ItemTool i = active as ItemTool;

            int hit = 10;
            if (i != null)
                hit = i.hit;

            c.Attack(hit, Damage.Punch);
        }

        /// <summary>
        /// After the item action, Hp is restored to the material's full hp only while
        /// HeatTemperature stays between -100 and 100.
        /// </summary>
        public void ActiveRDown(Tile c)
        {
            if (c == null)
                return;

            if (active != null)
                if (active.ItemActionR(c))
                    Take();
            
            if(c.HeatTemperature > 100 || c.HeatTemperature < -100)
                return;

            c.Hp = c.material.hp;
        }

        /// <summary>
        /// Unlike the right-click path, Hp is restored first and without a temperature check.
        /// </summary>
        public void ActiveMDown(Tile c)
        {
            if (c == null)
                return;

            c.Hp = c.material.hp;

            if (active != null)
                if (active.ItemActionM(c))
                    Take();
        }

        /// <summary>
        /// Keeps the capacity, empties every slot, selects slot 0 and raises ItemChanged once.
        /// </summary>
        public void Clear()
        {
            items = new Item[items.Length];
            index = 0;

            if (ItemChanged != null)
                ItemChanged(this, new EventArgs());
        }
    }
}
