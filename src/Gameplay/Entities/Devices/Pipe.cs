/*
 * A gold-tinted Wire variant with its own sprite row and heat values. It keeps Wire's neighbour
 * shapes and energy flow but draws without Wire's temperature tint.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
	class Pipe : Wire
	{
		public Pipe(World world)
			: base(world)
		{
			color = Microsoft.Xna.Framework.Color.Gold;
			HeatCapacity = 5;
			HeatResistancy = -1000;
			name = "Pipe";
			sourceItem = sourcePlace(3, 1);
		}
		/// <summary>
		/// Wire's constructor reads sourceI through these overrides, so a pipe starts with its own
		/// straight sprite. The values assigned after base() then replace Wire's heat settings.
		/// </summary>
		protected override Rectangle sourceL
		{ get { return new Rectangle(1, 43, 30, 30); } }
		protected override Rectangle sourceX
		{ get { return new Rectangle(43, 43, 40, 40); } }
		protected override Rectangle sourceY
		{ get { return new Rectangle(85, 43, 40, 30); } }
		protected override Rectangle sourceI
		{ get { return new Rectangle(127, 53, 40, 20); } }
		/// <summary>
		/// przewodnik ciepła
		/// </summary>
		/// <param name="game"></param>
		public Pipe(Microsoft.Xna.Framework.Game game)
			: base(game)
		{
			color = Microsoft.Xna.Framework.Color.Gold;
			HeatCapacity = 5;
			HeatResistancy = -1000;
			name = "Pipe";
			sourceItem = sourcePlace(3, 1);
		}

		public override void Draw(Squares.Helper.Camera camera)
		{
			camera.Draw(texture, place.Center, sourceRectangle, color, new SVector(sourceRectangle.Width / 2, sourceRectangle.Height / 2), rotation);
		}
	}
}
