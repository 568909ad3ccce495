using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper;

namespace Squares.Gameplay.Entities.Devices
{
	/// <summary>
	/// connect 3x
	/// </summary>
	abstract class DeviceWire3Ways : DeviceHeatable
	{
		/// <summary>
		/// obracanie
		/// </summary>
		private float rotation;
		/// <summary>
		/// przewodnik ciepła
		/// </summary>
		/// <param name="world"></param>
		public DeviceWire3Ways(World world)
			: base(world)
		{
			HeatCapacity = 10f;
			HeatResistancy = 10000000000;
			color = Microsoft.Xna.Framework.Color.White;
		}
		/// <summary>
		/// przewodnik ciepła
		/// </summary>
		/// <param name="game"></param>
		public DeviceWire3Ways(Microsoft.Xna.Framework.Game game)
			: base(game)
		{
			HeatCapacity = 10f;
			HeatResistancy = 10000000000;
			color = Microsoft.Xna.Framework.Color.White;
		}

		protected Heatable b;
		protected Heatable e;
		protected Heatable c;
		/// <summary>
		/// Odświerz
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			// U, D, L and R are taken as a snapshot; b and e are the through pair and c is the
			// branch.
			bool U = heatableUp != null;
			bool D = heatableDown != null;
			bool L = heatableLeft != null;
			bool R = heatableRight != null;
			// A vertical through-line is used only when both Up and Down exist; otherwise the line
			// defaults to Left-Right, even if those sides are empty.
			if (U)
			{
				if (D)
				{
					b = heatableUp;
					e = heatableDown;
					if (L)
					{
						c = heatableLeft;
						rotation = -MathHelper.PiOver2;
						return;
					}
					else
					{
						c = heatableRight;
						rotation = MathHelper.PiOver2;
						return;
					}
				}
			}
			b = heatableLeft;
			e = heatableRight;

			if (D)
			{
				c = heatableDown;
				rotation = MathHelper.Pi;
				return;
			}
			else
			{
				// When Down is missing the branch is Up, which may be null, and then rotation
				// stays 0.
				c = heatableUp;
				rotation = 0f;
				return;
			}
		}
		/// <summary>
		/// rysuj
		/// </summary>
		/// <param name="camera"></param>
		public override void Draw(Squares.Helper.Camera camera)
		{
			// Rotation turns about the sprite centre, so it is drawn at place.Center and not at
			// the top-left corner.
			SVector origin = new SVector(sourceRectangle.Width / 2, sourceRectangle.Height / 2);
			camera.Draw(texture, place.Center, sourceRectangle, color, origin, rotation);
		}
	}
}
