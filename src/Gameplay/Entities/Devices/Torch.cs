/*
 * A torch that acts as a point light with a fixed strength of 50. When unpacked it registers with
 * the grid's light list and is marked as working. When packed it unregisters and stops changing
 * tile light, so ApplyLight only affects its own tile while it is placed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Squares.Gameplay;
using Squares.Gameplay.Entities;
using Squares.Gameplay.Entities.Devices;
using Squares.Gameplay.Factory;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
    class Torch : Device, LightSource
    {           
        private bool works = true;
        public Torch(World world)
            : base(world) 
        {
            sourceRectangle = new Rectangle(197, 1, 12, 28);
            color = Color.White;
            name = "Torch";
        }
        public Torch(Game game): base(game) 
        {
            sourceRectangle = new Rectangle(197, 1, 12, 28);
            color = Color.White;
            name = "Torch";
        }

        public void ApplyLight()
        {
            if (works)
            {
                // Lowers CurrentLight to Strength only when it is above it: 200 becomes 50, and 30
                // stays 30.
                if (tile.CurrentLight > Strength) tile.CurrentLight = Strength;
            }
        }

        public byte Strength { get { return 50; } }

        public LightType Type { get { return LightType.Point; } }

        public SRectangle EffectArea
        {
            get
            {
                // Integer math: (255 - 50) / 20 = 10, so the area starts 10 tiles left of and
                // above the torch and is 20 by 20.
                int inflate = (255 - Strength) / 20;
                return new SRectangle(tile.x - inflate, tile.y - inflate, inflate * 2, inflate * 2);
            }
        }

        public override void Draw(Camera camera)
        {
            base.Draw(camera);
        }

        protected override bool Unpack()
        {
            base.Unpack();

            // Set back to true because Pack sets it to false, and a torch can be packed and
            // unpacked again.
            works = true;
            tile.grid.Lights.AddLightSource(this);
            // Shrinks the placement rectangle with Inflate(-14, -6) after placing.
            place.Inflate(-14, -6);

            return true;
        }
        protected override void Pack()
        {
            base.Pack();

            // A packed torch gives no light until Unpack places it again.
            works = false;
            tile.grid.Lights.RemoveLightSource(this);
        }
    }
}
