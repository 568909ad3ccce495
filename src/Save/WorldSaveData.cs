/*
 * Serializable root of a saved world: the grid, every entity's data and the inventories.
 */
using System;
using System.Collections.Generic;

namespace Squares.Save
{
    [Serializable]
    public class WorldSaveData
    {
        public GridSaveData grid;
        public List<EntitySaveData> entities = new List<EntitySaveData>();
        public List<InventorySaveData> inventories;
    }
}
