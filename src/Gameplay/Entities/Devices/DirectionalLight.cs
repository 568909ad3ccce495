/*
 * A directional light device that adds itself to its grid's light list when unpacked and removes
 * itself when packed. Its light values are fixed: ApplyLight does nothing, Strength is 0 and
 * EffectArea is SRectangle.Zero.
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
    class DirectionalLight : Device, LightSource
    {           
        public DirectionalLight(World world)
            : base(world) 
        {
            name = "DirectionalLight";
        }
        public DirectionalLight(Game game): base(game) 
        {
            name = "DirectionalLight";
        }

        public void ApplyLight()
        {

        }

        public byte Strength { get { return 0; } }

        public LightType Type { get { return LightType.Directional; } }

        public SRectangle EffectArea
        {
            get
            {
                return SRectangle.Zero;
            }
        }

        public override void Draw(Camera camera)
        {
            base.Draw(camera);
        }

        protected override bool Unpack()
        {
            base.Unpack();            
            // Registration happens after base.Unpack, so tile is already set. Pack removes the
            // same instance again.
            tile.grid.Lights.AddLightSource(this);
            return true;
        }
        protected override void Pack()
        {
            base.Pack();
            tile.grid.Lights.RemoveLightSource(this);
        }
    }
}
