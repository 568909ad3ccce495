using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper;
using Squares.Save;

namespace Squares.Gameplay.Entities.Devices
{
	public abstract class Device:Entity
	{
		protected Rectangle sourceItem;
		/// <summary>
		/// text
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "device " + name;
		}
		/// <summary>
		/// Tile where is the device
		/// </summary>
		public Tile tile { get; set; }
		public Device(World world)
			:base(world)
		{
			// This constructor needs a world that is not null, because it reads world.Game to load
			// the sheet.
			texture = world.Game.Content.Load<Texture2D>("images/sheetDevices");
			name = "noname";
		}
		public Device(Microsoft.Xna.Framework.Game game)
			:base(null)
		{			
			texture = game.Content.Load<Texture2D>("images/sheetDevices");
			
		}
		public override void Die()
		{
			base.Die();
			// Requires tile to be set; a template device that was never placed has no tile.
			tile.device = null;
		}
		public override int Hp
		{
			get
			{
				return base.Hp;
			}
			set
			{
				base.Hp = value;
				// Base.Hp may already have called Die; Pack then refreshes its neighbours, calls
				// Die again and spawns the item.
				if (Hp <= 0)
					Pack();
			}
		}
		/// <summary>
		/// clone the device to the tile
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public bool CloneToTile(Tile c)
		{
			if (!Test(c))
				return false;
			// Shallow clone of the template: reference fields such as texture are shared, while
			// world, tile and place are reassigned below.
			c.device = this.MemberwiseClone() as Device;
			Device d = c.device;
			d.world = c.grid.world;
			d.tile = c;
			d.world.entitiesNew.Add(d);
			d.place = c.placeMax;
			// Unpack runs only after tile and place are set, because Refresh and its neighbour
			// lookups read tile.
			d.Unpack();
			return true;
		}
		/// <summary>
		/// check, is device could be placed to the tile
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public virtual bool Test(Tile c)
		{
			return true;
		}
		protected virtual bool Unpack()
		{
			Refresh();
			// Only TileUp is null-checked; Down, Left and Right are expected to exist at this
			// tile's position.
			if (tile.TileUp != null)
				if(tile.TileUp.device != null)
					tile.TileUp.device.Refresh();
			if (tile.TileDown.device != null)
				tile.TileDown.device.Refresh();
			if (tile.TileLeft.device != null)
				tile.TileLeft.device.Refresh();
			if (tile.TileRight.device != null)
				tile.TileRight.device.Refresh();
			return true;
		}
		/// <summary>
		/// zapakuj device jako przedmiot
		/// </summary>
		protected virtual void Pack()
		{
			Refresh();
			if (tile.TileUp != null)
				if (tile.TileUp.device != null)
					tile.TileUp.device.Refresh();
			if (tile.TileDown.device != null)
				tile.TileDown.device.Refresh();
			if (tile.TileLeft.device != null)
				tile.TileLeft.device.Refresh();
			if (tile.TileRight.device != null)
				tile.TileRight.device.Refresh();
			// Neighbours are refreshed before Die clears tile.device, so at that moment they still
			// see this device next to them.
			this.Die();
			new MobileItem(this);
		}
		/// <summary>
		/// rysuj
		/// </summary>
		/// <param name="c"></param>
		/// <param name="place"></param>
		public virtual void Draw(Camera c, SRectangle place)
		{
			if (sourceItem != Rectangle.Empty)
			{
				c.Draw(texture, place, sourceItem, color);
			}
			else
			{
				float width = place.Width;
				float scale;
				// The longer side of the sprite is scaled to the slot width. Example: a 80x40
				// source in a 40-wide slot gives scale=0.5, drawn 40x20 and centred.
				if (sourceRectangle.Width > sourceRectangle.Height)
					scale = width / sourceRectangle.Width;
				else
					scale = width / sourceRectangle.Height;
				SRectangle a = new SRectangle(place.X, place.Y, sourceRectangle.Width, sourceRectangle.Height);
				a.Size *= scale;
				a.Centerize(place);
				c.Draw(texture, a, sourceRectangle, color);
			}
		}
		/// <summary>
		/// test - podpięcie obrażeń
		/// </summary>
		public override void OnPressedL()
		{
			Hp -= 10;
		}
		/// <summary>
		/// refresh
		/// </summary>
		public virtual void Refresh() { }
		protected static Rectangle sourcePlace(int x, int y)
		{
			// The sheet uses a 42-pixel grid: 40-pixel cells with a 1-pixel border on each side.
			// Cell (3,1) starts at (127,43).
			return new Rectangle(1 + 42 * x, 1 + 42 * y, 40, 40);
		}
		public override void Load(EntitySaveData save)
		{
			// data[0] holds the tile coordinates, so subclasses must append their own values after
			// base.Save, starting at index 1.
			SVector p = (SVector)save.data[0];
			tile = world.grid[p.X, p.Y];
			tile.device = this;
			place = tile.placeMax;
			Unpack();
			// The saved state is applied after Unpack, as a right click applies it, so that a closed
			// Doors' own upper tile does not fail its placement check.
			state = save.state;
			Refresh();
			// Base.Load runs last, so its Hp assignment can already see tile when Die or Pack is
			// triggered.
			base.Load(save);
		}
		public override EntitySaveData Save()
		{
			EntitySaveData data = base.Save();
			data.data.Add(new SVector(tile.x, tile.y));
			return data;
		}
	}
}
