/*
 * Heatable devices that turn their sprite to face a connected neighbour. The angle is recomputed
 * on every Refresh and the sprite is drawn rotated about a fixed origin at the tile centre.
 */
namespace Squares.Gameplay.Entities.Devices
{
    class DeviceHeatableTurning : DeviceHeatable
    {
        protected float rotation;
        Squares.Helper.SVector origin;

        public DeviceHeatableTurning(World world)
            : base(world) 
        {
            origin = new Squares.Helper.SVector(20, 20);
        }
        public DeviceHeatableTurning(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            origin = new Squares.Helper.SVector(20, 20);
        }

        public override void Refresh()
        {
            base.Refresh();

            // Checks run down, left, up, right, so the last present neighbour wins. For example,
            // with both down and right attached the angle is 1.5π.
            if (this.heatableDown != null)
            {
                this.rotation = 0f;
            }
            if (this.heatableLeft != null)
            {
                this.rotation = (float)System.Math.PI * 0.5f;
            }
            if (this.heatableUp != null)
            {
                this.rotation = (float)System.Math.PI * 1f;
            }
            if (this.heatableRight != null)
            {
                this.rotation = (float)System.Math.PI * 1.5f;
            }
        }
        public override void Draw(Squares.Helper.Camera camera)
        {
            camera.Draw(texture, tile.placeMax.Center, sourceRectangle, color, origin, rotation);
        }

    }

}
