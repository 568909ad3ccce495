/*
 * Two-tile doors that claim the tile above on placement and switch both tiles between the air
 * material when open and glass when closed. The state field drives everything: a right click steps
 * it, heat from the device below forces it, and Refresh writes the matching materials to both
 * tiles.
 */
namespace Squares.Gameplay.Entities.Devices
{
    class Doors : DeviceHeatable
    {
        Material open;
        Material closed;


        public Doors(World world)
            : base(world)
        {
            // The open and closed materials come from the game's Materials service, which must be
            // registered before a door is built.
            var materials = world.Game.Services.GetService(typeof(Squares.Gameplay.Factory.Materials)) as Squares.Gameplay.Factory.Materials;
            this.open = materials.Air;
            this.closed = materials.Glass;

            this.name = "Doors";
            this.sourceRectangle = new Microsoft.Xna.Framework.Rectangle(337, 43, 40, 80);
            this.color = Microsoft.Xna.Framework.Color.Red;
        }

        public Doors(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            var materials = game.Services.GetService(typeof(Squares.Gameplay.Factory.Materials)) as Squares.Gameplay.Factory.Materials;
            this.open = materials.Air;
            this.closed = materials.Glass;

            this.name = "Doors";
            this.sourceRectangle = new Microsoft.Xna.Framework.Rectangle(337, 43, 40, 80);
            this.color = Microsoft.Xna.Framework.Color.Red;
        }

        protected override bool Unpack()
        {
            if (base.Unpack())
            {
                // Placement fails unless the tile above is free of obstacles and devices. On
                // success the door's rectangle grows one tile upward and that tile points back at
                // the door.
                if (this.tile.TileUp.material.isObstacle || this.tile.TileUp.device != null)
                {
                    return false;
                }
                this.place.Y -= this.world.tileSize;
                this.place.Height += this.world.tileSize;
                this.tile.TileUp.device = this;
                return true;
            }
            return false;
        }

        protected override void Pack()
        {
            this.state = 0;
            base.Pack();
            // Release the upper tile only if it still belongs to this door.
            if (this.tile.TileUp.device == this)
            {
                this.tile.TileUp.device = null;
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            // Wraps the click counter, so successive clicks alternate 0, 1, 0.
            if (this.state > 1)
            {
                this.state = 0;
            }

            if (this.state == 0)
            {
                this.tile.material = this.open;
                this.tile.TileUp.material = this.open;
            }

            if (this.state == 1)
            {
                this.tile.material = this.closed;
                this.tile.TileUp.material = this.closed;
            }
        }

        public override void OnClickedR()
        {
            base.OnClickedR();
            this.state++;
            this.Refresh();
        }

        public override void Update(Squares.Helper.Input input)
        {
            base.Update(input);
            if (this.heatableDown == null) { return; }
            var oldState = this.state;
            // Above 100 closes the door and below -100 opens it. Between these values the current
            // state is kept, and Refresh runs only when the state changes.
            if (this.heatableDown.HeatTemperature > 100 ) 
            { 
                this.state = 1;
            }
            if (this.heatableDown.HeatTemperature < -100)
            {
                this.state = 0;
            }

            if (this.state != oldState)
            {
                this.Refresh();
            }
        }
    }
}
