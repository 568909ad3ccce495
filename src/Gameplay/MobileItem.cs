/*
 * A loose item lying in the world, wrapping one Item. Its constructors build it from an item, a
 * material, a dug tile's drop, or a device. Save appends the item's name after the base entity
 * data, and Load reads it back from data[0] by name, so that index must match what Save wrote.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Squares.Helper;
using Squares.Gameplay.Entities.Devices;
using Squares.Gameplay.Items;
using Squares.Gameplay.Factory;
using Squares.Save;


namespace Squares.Gameplay
{
    public class MobileItem : Mobile
    {
        public Item item;

        public MobileItem(World w)
            : base(w)
        {
            place.Size = SVector.One * 18;
            updateOrder = 10;
        }

        public override void Load(EntitySaveData save)
        {
            base.Load(save);
            item = world.items.FromName((string)save.data[0]);
        }

        public override EntitySaveData Save()
        {
            EntitySaveData save = base.Save();
            save.data.Add(item.name);
            return save;
        }

        /// <summary>
        /// When speed is set, the item gets a random velocity: horizontal from -2.5 up to 2.5,
        /// vertical from 0 down to -5.
        /// </summary>
        public MobileItem(World w, SVector position, Item i, bool speed)
            : base(w)
        {
            place = new SRectangle(position, SVector.One * 18);
            item = i;
            if (speed)
                velocity = new Vector2((float)w.input.random.NextDouble() * 5 - 2.5f, -(float)w.input.random.NextDouble() * 5);

            //Предмет не может быть нулевым
            if (item == null)
                throw new Exception();
        }

        public MobileItem(World w, SVector position, Material m, bool speed)
            : this(w, position, m.ToItem(), speed)
        {
        }

        /// <summary>
        /// Drops the tile's materialDig at the tile's current place. Tile.Dig only calls this when
        /// materialDig is set.
        /// </summary>
        public MobileItem(Tile c) : this(c.grid.world, c.place.Position, c.material.materialDig, true)
        {

        }

        public MobileItem(Device d) : this(d.world, d.place.Center, new ItemDevice(d, null, 1), true)
        {
        }

        public override void Draw(Camera camera)
        {
            // Shifted down one pixel just for drawing and then restored, so the stored place is
            // unchanged.
            place.Y += 1;
            item.Draw(camera, place);
            place.Y -= 1;
        }

        public override void Update(Input input)
        {
            base.Update(input);

            SRectangle obstacle;
            // While it overlaps an obstacle, the item is lifted 5 units each update.
            if (world.CheckCollisions(this, out obstacle))
                place.Y -= 5;
        }

        public Item GetItem()
        {
            // Picking the item up calls Die and hands the item back to the caller.
            Die();
            return item;
        }
    }
}
