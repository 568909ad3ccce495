/*
 * A heat-conducting segment whose sprite, rotation and drawn area follow the Heatable devices on
 * its four sides. Refresh picks a straight, corner, three-way or cross shape from the neighbour
 * count. Update moves energy through Heat.EnergyFlow between the wire and each neighbour, plus the
 * tile beyond an open end, and Draw tints the wire by temperature.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
	class Wire : DeviceHeatable
	{
		protected float rotation;
		/// <summary>
		/// exit floating association
		/// </summary>
		Heatable exit;
		public Wire(World world)
			: base(world)
		{
			updateOrder = 0;
			HeatCapacity = 1E-06f;
			HeatResistancy = -100;
			color = Microsoft.Xna.Framework.Color.White;
			sourceRectangle = sourceI;
			name = "Wire";
		}
		protected virtual Microsoft.Xna.Framework.Rectangle sourceL
		{ get { return new Microsoft.Xna.Framework.Rectangle(1, 1, 26, 26); } }
		protected virtual Microsoft.Xna.Framework.Rectangle sourceX
		{ get { return new Microsoft.Xna.Framework.Rectangle(43, 1, 40, 40); } }
		protected virtual Microsoft.Xna.Framework.Rectangle sourceY
		{ get { return new Microsoft.Xna.Framework.Rectangle(85, 1, 40, 26); } }
		protected virtual Microsoft.Xna.Framework.Rectangle sourceI
		{ get { return new Microsoft.Xna.Framework.Rectangle(127, 16, 40, 10); } }
		/// <summary>
		/// przewodnik ciepła
		/// </summary>
		/// <param name="game"></param>
		public Wire(Microsoft.Xna.Framework.Game game)
			: base(game)
		{
			updateOrder = 0;
			HeatCapacity = 1E-06f;
			HeatResistancy = -100;
			color = Microsoft.Xna.Framework.Color.White;
			sourceRectangle = sourceI;
			name = "Wire";
		}

		public override void Draw(Squares.Helper.Camera camera)
		{
			// Temperatures above 100 draw red and below -100 draw blue, with both bounds
			// exclusive.
			if (HeatTemperature > 100)
				color = Color.Red;
			else if (HeatTemperature < -100)
				color = Color.Blue;
			else
				color = Color.White;
			// sourcePlace(3, 1) gives (127, 43, 40, 40), the icon Device uses when the wire is
			// drawn as an item.
			sourceItem = sourcePlace(3, 1);
			camera.Draw(texture, place.Center, sourceRectangle, color, new SVector(sourceRectangle.Width / 2, sourceRectangle.Height / 2), rotation);
		}
		public override void Update(Input input)
		{
			base.Update(input);
			if (exit != null)
			{
				Heat.EnergyFlow(exit, this);
			}
			if (heatableUp != null)
			{
				Heat.EnergyFlow(heatableUp, this);
			}
			if (heatableDown != null)
			{
				Heat.EnergyFlow(heatableDown, this);
			}
			if (heatableLeft != null)
			{
				Heat.EnergyFlow(heatableLeft, this);
			}
			if (heatableRight != null)
			{
				Heat.EnergyFlow(heatableRight, this);
			}
		}
		public override void Refresh()
		{
			int i = CountNeighbours;
			bool U = heatableUp != null;
			bool D = heatableDown != null;
			bool L = heatableLeft != null;
			bool R = heatableRight != null;
			// These defaults are reset on every call; with no neighbours they stay, giving a
			// horizontal straight segment.
			rotation = 0;
			sourceRectangle = sourceI;
			exit = null;
			place = tile.placeMax;
			place.Inflate(0, -15);
			// This margin narrows the full tile to the straight sprite's thickness. With a 40-wide
			// tile, Wire's 10-high sourceI gives d = 15 and Pipe's 20-high one gives 10.
			int d = (tile.place.Width - sourceI.Height) / 2;
			if (i == 1)
			{
				place = tile.placeMax;
				if (U)
				{
					exit = tile.TileDown;
					rotation = MathHelper.PiOver2;
					place.Inflate(-d, 0);
					return;
				}
				else if (D)
				{
					exit = tile.TileUp;
					rotation = MathHelper.PiOver2;
					place.Inflate(-d, 0);
					return;
				}
				else if (L)
				{
					exit = tile.TileRight;
					rotation = 0;
					place.Inflate(0, -d);
					return;
				}
				else if (R)
				{
					exit = tile.TileLeft;
					rotation = 0;
					place.Inflate(0, -d);
					return;
				}
			}
			else if (i == 2)
			{
				place = tile.placeMax;
				if (U)
				{
					if (D)
					{
						rotation = MathHelper.PiOver2;
						place.Inflate(-d, 0);
						return;
					}
				}
				if (L)
				{
					if (R)
					{
						rotation = 0;
						place.Inflate(0, -d);
						return;
					}
				}
				// The two neighbours are not a straight pair, so this is a corner. Place shrinks
				// to the sprite size and is pinned to the tile corner between the two neighbours,
				// and the rotation turns the sprite to face them.
				sourceRectangle = sourceL;
				place.Width = sourceRectangle.Width;
				place.Height = sourceRectangle.Height;
				if (U)
				{
					if (L)
					{
						rotation = 0;
						return;
					}
				}
				if (U)
				{
					if (R)
					{
						rotation = MathHelper.PiOver2;
						place.UpperRight = tile.place.UpperRight;
						return;
					}
				}
				if (D)
				{
					if (R)
					{
						rotation = MathHelper.Pi;
						place.BottomRight = tile.place.BottomRight;
						return;
					}
				}
				if (D)
				{
					if (L)
					{
						rotation = 3 * MathHelper.PiOver2;
						place.BottomLeft = tile.place.BottomLeft;
						return;
					}
				}
			}
			else if (i == 3)
			{
				place = tile.placeMax;
				sourceRectangle = sourceY;
				// The Y's band is trimmed to the sprite height and sits on the side opposite the
				// missing neighbour. The !U and !L cases push it to the bottom or right edge of
				// tile.place, while !D and !R keep placeMax's top or left edge.
				if (!U)
				{
					rotation = MathHelper.Pi;
					place.Height = sourceRectangle.Height;
					place.Bottom = tile.place.Bottom;
					return;
				}
				else if (!R)
				{
					rotation = 3 * MathHelper.PiOver2;
					place.Width = sourceRectangle.Height;
					return;
				}
				else if (!D)
				{
					rotation = 0;
					place.Height = sourceRectangle.Height;
					return;
				}
				else if (!L)
				{
					rotation = MathHelper.PiOver2;
					place.Width = sourceRectangle.Height;
					place.Right = tile.place.Right;
					return;
				}
			}
			else if (i == 4)
			{
				place = tile.placeMax;
				sourceRectangle = sourceX;
				rotation = 0;
			}
		}
	}
}
