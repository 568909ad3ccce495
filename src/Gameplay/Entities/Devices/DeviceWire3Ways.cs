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

		protected Heatable heatableBegin;
		protected Heatable heatableEnd;
		protected Heatable heatableBranch;
		/// <summary>
		/// Odświerz
		/// </summary>
		public override void Refresh()
		{
			base.Refresh();
			// U, D, L and R are taken as a snapshot; heatableBegin and heatableEnd are the through
			// pair and heatableBranch is the branch.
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
					heatableBegin = heatableUp;
					heatableEnd = heatableDown;
					if (L)
					{
						heatableBranch = heatableLeft;
						rotation = -MathHelper.PiOver2;
						return;
					}
					else
					{
						heatableBranch = heatableRight;
						rotation = MathHelper.PiOver2;
						return;
					}
				}
			}
			heatableBegin = heatableLeft;
			heatableEnd = heatableRight;

			if (D)
			{
				heatableBranch = heatableDown;
				rotation = MathHelper.Pi;
				return;
			}
			else
			{
				// When Down is missing the branch is Up, which may be null, and then rotation
				// stays 0.
				heatableBranch = heatableUp;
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
