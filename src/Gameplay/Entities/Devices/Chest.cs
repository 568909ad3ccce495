/*
 * Places a 16-slot storage device on a tile and shows its inventory in an InventoryBar while it is
 * open. A right click flips state between 0 and 1. Refresh then builds or removes the bar to
 * match, and ties it to the player's Moved event so that walking closes it. Draw eases the lid
 * toward a quarter turn or back, and Save and Load carry the inventory after Device's tile
 * coordinates.
 */
using Microsoft.Xna.Framework;
using Squares.Helper;
using System;
using System.Collections.Generic;

namespace Squares.Gameplay.Entities.Devices
{
	class Chest : Device
	{
		Microsoft.Xna.Framework.Rectangle coverSource;

		Inventory inventory;

		float coverRotation;

		Squares.Gui.InventoryBar bar;

		Squares.Gui.PlayerHud root { get { return world.Game.Services.GetService(typeof(Squares.Gui.PlayerHud)) as Squares.Gui.PlayerHud; } }
		public Chest(World world)
            : base(world)
        {            
			sourceRectangle = new Microsoft.Xna.Framework.Rectangle(43, 169, 40, 40);
			coverSource = new Rectangle(1, 169, 40, 12);
			color = Microsoft.Xna.Framework.Color.White;
			name = "Chest";
			texture = world.Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("images/sheetDevices");
        }
		public override void Load(Save.EntitySaveData save)
		{
			base.Load(save);
			// data[1] is the inventory written by Save after the tile coordinates. Its items go
			// into the inventory that Unpack made, which the bar of a chest saved open shows.
			var saved = new Inventory(world, save.data[1] as Save.InventorySaveData);
			for (int i = 0; i < saved.Count; i++)
				inventory[i] = saved[i];
		}
		public override Save.EntitySaveData Save()
		{
			Save.EntitySaveData data = base.Save();
			data.data.Add(inventory.Save());
			return data;
		}
		/// <summary>
        /// skrzynia
        /// </summary>
        /// <param name="game"></param>
        public Chest(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
			// This world-less chest is not added to any entity list; CloneToTile copies it and
			// gives the copy a world, a tile and an Unpack.
			texture = game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("images/sheetDevices");
			sourceRectangle = new Microsoft.Xna.Framework.Rectangle(43, 169, 40, 40);
			coverSource = new Rectangle(1, 169, 40, 12);
			color = Microsoft.Xna.Framework.Color.White;
			name = "Chest";
        }

		/// <summary>
		/// załóż
		/// </summary>
		/// <returns></returns>
		protected override bool Unpack()
		{
			// Created here rather than in a constructor, so each copy that CloneToTile makes of a
			// template gets its own inventory instead of sharing one reference.
			inventory = new Inventory(world, 16);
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
				if (bar != null)
				{
					bar.Remove();
					bar = null;

					// A new delegate over the same instance method compares equal to the one that
					// was added, so this removes the earlier subscription.
					world.player.Moved -= new EventHandler(player_Moved);
				}
			}
			if (state == 1)
			{

				if (bar == null)
				{
					bar = new Squares.Gui.InventoryBar(inventory, world.Manager, 0, 4, 4);
					bar.Position = SVector.One * 100;
					world.player.Moved += new EventHandler(player_Moved);
				}
			}
		}
		/// <summary>
		/// przypisanie na podniesienie
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void player_Moved(object sender, EventArgs e)
		{
			state = 0;
			Refresh();
		}
		/// <summary>
		/// rysowanie
		/// </summary>
		/// <param name="c"></param>
		public override void Draw(Squares.Helper.Camera c)
		{
			// The lid moves 0.1 radians per Draw call, so opening takes 16 frames: 15 steps reach
			// 1.5, and the 16th overshoots to 1.6 and is clamped to PiOver2.
			if (state == 1 && coverRotation < MathHelper.PiOver2)
				coverRotation += 0.1f;
			if (state == 0 && coverRotation > 0)
				coverRotation -= 0.1f;
			if (coverRotation < 0)
				coverRotation = 0;
			if (coverRotation > MathHelper.PiOver2)
				coverRotation = MathHelper.PiOver2;
			base.Draw(c);
			// The lid pivots about (39, 10) of its 40x12 source, near its bottom-right corner, and
			// that point is placed at the same offset from the chest's top-left.
			SVector origin = new SVector(39, 10);
			c.Draw(texture, place.Position + origin, coverSource, color, origin, coverRotation);
		}

		/// <summary>
		/// zapakuj przedmiot
		/// </summary>
		protected override void Pack()
		{
			// State is cleared first, so the Refresh in base.Pack removes the bar and detaches
			// from Moved before the chest dies.
			state = 0;
			base.Pack();
		}
	}
}
