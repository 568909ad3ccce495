/*
 * Serializable snapshot of an entity: type name, name, hit points, position, state and a list of
 * extra data. Load rebuilds the entity by reflection from the type name.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using Squares.Helper;
using Squares.Gameplay;

namespace Squares.Save
{
    [Serializable]
    public class EntitySaveData
    {
        public List<object> data = new List<object>();
        public string name;
        public string type;
        public int hp;
        public SVector position;
        public int state;

        void Load(World world)
        {
            // GetConstructor returns null if the type has no (World) constructor; that entry is
            // skipped.
            ConstructorInfo ci = Type.GetType(type).GetConstructor(new Type[] { typeof(World) });
            if (ci == null)
                return;
            // A result that is not an Entity is dropped. Otherwise the entity reads this data back
            // before it joins the world's entity list.
            Entity e = ci.Invoke(new object[] { world }) as Entity;
            if (e == null)
            {
                return;
            }
            e.Load(this);
            world.entities.Add(e);
        }
    }
}
