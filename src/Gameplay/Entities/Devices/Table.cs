/*
 * A crafting device that spans its tile and the tile to its right, and shows a Crafter window
 * while state is 1. Right clicks toggle the state and moving the player closes the window. Refresh
 * creates or tears down the window and the Moved subscription together, keyed on whether crafter
 * is null.
 */
using Microsoft.Xna.Framework;
using Squares.Gameplay.Items;
using Squares.Gui;
using Squares.Helper;
using System;
using System.Collections.Generic;

namespace Squares.Gameplay.Entities.Devices
{
	/// <summary>
	/// table with crafting
	/// </summary>
	class Table : Device
	{		
		public Table(World world)
            : base(world)
        {
			sourceRectangle = new Microsoft.Xna.Framework.Rectangle(85, 169, 80, 40);
			color = Microsoft.Xna.Framework.Color.White;
			name = "Table";
        }

		public Table(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            texture = game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("images/sheetDevices");
			sourceRectangle = new Microsoft.Xna.Framework.Rectangle(85, 169, 80, 40);
			color = Microsoft.Xna.Framework.Color.White;
			name = "Table";
        }

		/// <summary>
		/// załóż
		/// </summary>
		/// <returns></returns>
		protected override bool Unpack()
		{
			// Widening place by one tile makes the 80-wide sprite and mouse hits cover both cells.
			// Registering on the right tile marks that tile as occupied and lets the neighbour
			// pass in Device.Unpack reach this table.
			place.Width += world.tileSize;
			tile.TileRight.device = this;
			return base.Unpack();
		}

		/// <summary>
		/// prawy klawisz myszy
		/// </summary>
		public override void OnClickedR()
		{
			if (state == 0)
				state = 1;
			else
				state = 0;
			Refresh();

		}
		/// <summary>
		/// odświerz
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			if (state == 0)
			{
				if (crafter != null)
				{
					// The crafter is given the table's centre before it is removed. The field is
					// then cleared so that a later open builds a new window.
					crafter.Unpack(world, place.Center);
					crafter.Remove();
					crafter = null;
					world.player.Moved -= new EventHandler(player_Moved);
				}
			}
			if (state == 1)
			{
				if (crafter == null)
				{
					crafter = new Squares.Gui.Crafter(world.Manager, 3);
					crafter.Position = SVector.One * 100;
					world.player.Moved += new EventHandler(player_Moved);
				}
			}
		}
		
		/// <summary>
		/// zapakuj przedmiot
		/// </summary>
		protected override void Pack()
		{
			if (crafter != null)
				crafter.Remove();
			// The right tile is freed here because Device.Die clears only the table's own tile.
			tile.TileRight.device = null;
			state = 0;
			base.Pack();
		}
		/// <summary>
		/// przypisanie na poniesienie
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void player_Moved(object sender, EventArgs e)
		{
			state = 0;
			Refresh();
		}
		Squares.Gui.Crafter crafter;
		Squares.Gui.PlayerHud root { get { return world.Game.Services.GetService(typeof(Squares.Gui.PlayerHud)) as Squares.Gui.PlayerHud; } }
	}
}
