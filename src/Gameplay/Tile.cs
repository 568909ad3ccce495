/*
 * One cell of the Grid: a Material plus per-tile hit points, light levels, temperature, fire,
 * water values and an optional device. Setting material resets hp to the material's hp and puts
 * out fire, which Swap, Build, Burn, Dig and Destroy all rely on. Damage arrives through Attack or
 * the Hp setter. Running out of hp leads to Dig, which drops an item, or to Destroy, which drops
 * none; both leave Air. Save copies the persistent fields into a TileSaveData, and the loading
 * constructor restores them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Squares.Gameplay.Entities.Devices;
using Squares.Helper;
using Squares.Save;

namespace Squares.Gameplay
{
    public class Tile:Heatable
    {
        private Material _material;
        private int hp;

        public readonly Grid grid;
        public readonly int x;
        public readonly int y;
        public bool onFire;
        public float waterMass;
        public float massNew;

        public Gameplay.Entities.Devices.Device device;

        ///////////Интерфейс

        public byte CurrentLight { get; set; }
        public byte DefaultLight { get; set; }
        public bool isWaterObstacle { get { return material.blockWater; } }
        public int Hp
        {
            get
            {
                return hp;
            }
            // Ignored for unmineable materials. At zero or below, the tile is dug and drops its
            // item.
            set
            {
                if (material.isMineable == false)
                    return;

                hp = value;
                if (hp <= 0)
                    Dig();
            }
        }
       
        /// <summary>
        /// Hardness is subtracted from each hit, and a hit that leaves less than 1 does nothing.
        /// Against Stone (hardness 9), a hit of 12 does 3 damage and, if it empties hp, digs the
        /// tile with a drop. A hit of 11 does 2 and destroys the tile without one.
        /// </summary>
        public void Attack(int hit, Damage damage)
        {
            if (material.isMineable == false)
                return;

            int realHit = hit - material.hardness;

            if (realHit < 1)
                return;

            hp -= realHit;

            if (hp <= 0)
                if (realHit > 2)
                    Dig(); 
                else
                    Destroy();
        }

        public Tile(Material material, int x, int y, Grid grid)
        {
            this.material = material;
            this.x = x; this.y = y;
            this.grid = grid;

            // Capped at 235, the same level LightSystem uses for moonlight.
            DefaultLight = 235 < material.light ? (byte)235 : material.light;
            CurrentLight = DefaultLight;
        }

        /// <summary>
        /// Restores material, position, background, hp, temperature and fire from the save.
        /// </summary>
        public Tile(Grid grid, TileSaveData save)
        {
            // The material setter resets hp and onFire, so the saved values must be assigned after
            // it, as they are below.
            material = grid.world.materials.FromName(save.material);
            x = save.x; y = save.y;
            this.grid = grid;

            DefaultLight = 235 < material.light ? (byte)235 : material.light;
            CurrentLight = DefaultLight;
            colorBackground = new Color(save.backgroundColor);
            hp = save.hp;
            HeatTemperature = save.temperature;
            onFire = save.onfire;
        }

        public TileSaveData Save()
        {
            TileSaveData save = new TileSaveData();
            save.hp = hp;
            save.material = material.name;
            save.temperature = HeatTemperature;
            // Stored as the packed uint and rebuilt with new Color(uint) on load.
            save.backgroundColor = colorBackground.PackedValue;
            save.onfire = onFire;

            save.x = x;
            save.y = y;

            return save;
        }

        public float HeatTemperature { get; set; }
        public float HeatResistancy { get { return material.heatResistancy; } }
        public float HeatCapacity { get { return material.heatCapacity; } }
        public Color colorBackground { get; set; }

        public Color temperatureColor { get { return Heat.TemperatureColor(HeatTemperature); } }
        public float hpFraction { get { return (float)hp / material.hp; } }
        /// <summary>
        /// True only for temperatures strictly between -100 and 100.
        /// </summary>
        public bool isSafe { get { return HeatTemperature < 100 && HeatTemperature > -100; } }
        public Material material {
            get
            {
                return _material;
            }
            set
            {
                // A null material is ignored, and the old material is kept.
                if (value == null)
                    return;

                _material = value;

                hp = _material.hp;
                onFire = false;
            }
        }

        /// <summary>
        /// Only the materials move. Each tile gets the new material's full hp and loses its fire,
        /// while temperature, background and light stay where they are.
        /// </summary>
        public void Swap(Tile c)
        {
            Material temp = c.material;
            c.material = material;
            material = temp;
        }

        /// <summary>
        /// True for the eight neighbours and for the tile itself.
        /// </summary>
        public bool isNear(Tile b)
        {
            return (x == b.x || x == b.x - 1 || x == b.x + 1)
                && (y == b.y || y == b.y - 1 || y == b.y + 1);
        }

        public Tile TileUp { get { return grid[x, y - 1]; } }
        public Tile TileDown { get { return grid[x, y + 1]; } }
        public Tile TileLeft { get { return grid[x - 1, y]; } }
        public Tile TileRight { get { return grid[x + 1, y]; } }

        public SRectangle placeMax
        {
            get
            {
                return new SRectangle(x * grid.tileSize, y * grid.tileSize, grid.tileSize, grid.tileSize);
            }
        }

        public SRectangle place
        {
            get
            {
                SRectangle place = placeMax;
                // Damaged tiles draw smaller. With a tileSize of 35, full hp gives no border and
                // half hp gives 5 pixels on each side.
                int borderSize = (int)((1 - hpFraction) * grid.tileSize/3.5f);
                place.Inflate(-borderSize, -borderSize);
                return place;
            }
        }

        public void Draw()
        {
            grid.painter.Draw(null, placeMax, colorBackground);
            material.Draw(grid.painter, place);
        }

        /// <summary>
        /// Building is allowed only on a background tile with at least one non-background
        /// neighbour, and an obstacle may not be placed where it overlaps the player. Returns
        /// whether the material was placed.
        /// </summary>
        public bool Build(Material material)
        {
            if (this.material.isBackground == false)
                return false;
            if (TileUp.material.isBackground &&
                TileRight.material.isBackground &&
                TileDown.material.isBackground && TileLeft.material.isBackground)
                return false;

            if (material.isObstacle)
            {
                if (place.Intersects(grid.world.player.place))
                    return false;
            }

            // The tile keeps its background unless the new material has one of its own.
            if (material.colorBackground != Color.Transparent)
                colorBackground = material.colorBackground;

            this.material = material;

            return true;
        }

        /// <summary>
        /// Turns the tile to Air with no drop and no OnDestroy call.
        /// </summary>
        public void Burn()
        {
            material = grid.materials.Air;
        }

        public void Dig()
        {
            if (material.isMineable == false)
                return;
            if (material.isBackground)
                return;
                //Добыча сопряжена с выделением предметов в мир
            if (material.materialDig != null && !onFire)
                new MobileItem(this);

            // OnDestroy runs before the material changes, so it still sees the original material.
            // A burning tile skips the drop but still runs OnDestroy.
            if (material.OnDestroy != null)
                material.OnDestroy(this);

            material = grid.materials.Air;
        }

        /// <summary>
        /// Like Dig, but with no item and no OnDestroy call.
        /// </summary>
        public void Destroy()
        {
            if (material.isMineable == false)
                return;
            if (material.isBackground)
                return;
                //Ломание - уничтожение
            material = grid.materials.Air;
        }

        public override string ToString()
        {
            return x + " " + y + " " + material.ToString();
        }
    }
}
