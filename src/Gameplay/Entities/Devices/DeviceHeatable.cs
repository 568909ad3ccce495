namespace Squares.Gameplay.Entities.Devices
{
	/// <summary>
	/// przewodnik ciepła
	/// </summary>
	class DeviceHeatable:Device,Heatable
	{
		/// <summary>
		/// tempretura
		/// </summary>
		public float HeatTemperature { get; set; }
		/// <summary>
		/// opor
		/// </summary>
		public float HeatResistancy { get; protected set; }
		/// <summary>
		/// gęstość ciepła
		/// </summary>
		public float HeatCapacity { get; protected set; }
		/// <summary>
		/// przewodnik ciepła
		/// </summary>
		/// <param name="game"></param>
		public DeviceHeatable(Microsoft.Xna.Framework.Game game)
			:base(game)
		{
			HeatCapacity = 10;
			HeatResistancy = 1000000;
			
		}
		public override void Load(Save.EntitySaveData save)
		{
			base.Load(save);
			// Index 1 comes right after the tile coordinates that Device.Save stores at index 0.
			HeatTemperature = (float)save.data[1];
		}
		public override Save.EntitySaveData Save()
		{
			Save.EntitySaveData data = base.Save();
			data.data.Add(HeatTemperature);
			return data;
		}
		public DeviceHeatable(World world)
			:base(world)
		{
			HeatCapacity = 10;
			HeatResistancy = 1000000;		
		}

		/// <summary>
		/// Only devices count as heat neighbours; a tile's own material temperature is not returned
		/// here.
		/// </summary>
		private Heatable GetHeatable(Tile c)
		{
			if (c == null)
				return null;
			if (c.device == null)
				return null;
			return c.device as Heatable;
		}
		/// <summary>
		/// Heatable in the Up of the Tile
		/// </summary>
		protected Heatable heatableUp { get { return GetHeatable(tile.TileUp); } }
		/// <summary>
		/// Heatable in the Down of the Tile
		/// </summary>
		protected Heatable heatableDown { get { return GetHeatable(tile.TileDown); } }
		/// <summary>
		/// Heatable in the Left of the Tile
		/// </summary>
		protected Heatable heatableLeft { get { return GetHeatable(tile.TileLeft); } }
		/// <summary>
		/// Heatable in the right of the Tile
		/// </summary>
		protected Heatable heatableRight { get { return GetHeatable(tile.TileRight); } }
		/// <summary>
		/// ile jest zajętych miejsc
		/// </summary>
		protected int CountNeighbours
		{
			// A count from 0 to 4 of heat-conducting neighbours; Wire.Refresh picks its straight,
			// corner, T or cross shape from it.
			get
			{
				int i = 0;
				if (heatableUp != null)
					i++;
				if (heatableDown != null)
					i++;
				if (heatableLeft != null)
					i++;
				if (heatableRight != null)
					i++;
				return i;
			}
		}
	}
}
