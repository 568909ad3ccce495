using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Gameplay.Items;
using Squares.Helper;

namespace Squares.Gameplay
{
	/// <summary>
	/// information about Tile
	/// </summary>
	public class Material
	{
		/// <summary>
		/// The type of the material
		/// </summary>
		public enum MaterialType
		{
			/// <summary>
			/// air
			/// </summary>
			Air,
			/// <summary>
			/// opaque
			/// </summary>
			Opaque,
			/// <summary>
			/// transparent
			/// </summary>
			Transparent,
			/// <summary>
			/// fluid (can flow)
			/// </summary>
			Liquid,
			/// <summary>
			/// ladder (you can climb on)
			/// </summary>
			Ladder,
			/// <summary>
			/// right slope
			/// </summary>
			RightSlope,
			/// <summary>
			/// left slope
			/// </summary>
			LeftSlope
		}
		public MaterialType materialType;
		/// <summary>
		/// tekstura
		/// </summary>
		public Texture2D texture;
		/// <summary>
		/// nazwa
		/// </summary>
		public string name;
		/// <summary>
		/// ilość hp
		/// </summary>
		public int hp;
		/// <summary>
		/// wyrób
		/// </summary>
		public Material materialDig;
		/// <summary>
		/// indeks
		/// </summary>
		public byte index;
		/// <summary>
		/// twardość mineralu
		/// </summary>
		public int hardness;
		public bool isMineable = true;
		/// <summary>
		/// Bardzo prosty przepis blokowy
		/// </summary>
		public string recipe;
		public int recipeAmount = 1;
		public float heatCapacity = 10;
		public float heatResistancy = 50f;
		public TileEventHandler OnDestroy;

		public Color textureColor;
		public Color colorBackground;
		public Rectangle sourceRectangle = new Rectangle(0, 0, 40, 40);
		public bool isObstacle = false;
		public bool isOpaque = false;
		public bool isBackground = false;
		public bool isLadder = false;
		public bool airFlow = false;
		public bool isLiquid = false;
		public bool isLeftSlope = false;
		public bool isRightSlope = false;
		/// <summary>
		/// all around is only water
		/// </summary>
		public bool blockWater = false;		
		public byte light = 255;
		public float density;
		public Material()
		{
			// By default digging gives back the same material.
			materialDig = this;
			name = "noname";
			hp = 100;
		}
		public override string ToString()
		{
			return "material " + name;
		}
		public void Draw(Squares.Helper.Camera camera, SRectangle place)
		{
			camera.Draw(texture, place, sourceRectangle, textureColor);
		}
		public Item ToItem()
		{
			return new ItemMaterial(this);
		}
		public virtual void Tick(Tile c) { }
		public static void Flow(Tile c)
		{
			// Swaps with the tile below when that tile is a lighter liquid or background, so
			// denser fluids sink. TileDown must not be null.
			if ((c.TileDown.material.isLiquid && (c.TileDown.material.density < c.material.density)) || c.TileDown.material.isBackground)
			{
				Material tmp = c.material;
				c.material = c.TileDown.material;
				c.TileDown.material = tmp;
			}
		}
	}

	public class Meltable : Material
	{
		/// <summary>
		/// temperatura topnienia
		/// </summary>
		public float meltingHeat = 500;
		public Material meltTo;

		public override void Tick(Tile c)
		{
			base.Tick(c);
			// Converts at strictly above meltingHeat; meltTo must be assigned, or the tile's
			// material becomes null.
			if (c.HeatTemperature > meltingHeat)			
				c.material = meltTo;			
		}
	}
	public class Liquid:Material
	{
		public float crystalizeHeat = 400;
		public Material crystalizeTo;
		public override void Tick(Tile c)
		{
			base.Tick(c);
			// Freezes below crystalizeHeat; the 400 default is lower than the 500 melting default,
			// which leaves a gap where neither change happens.
			if (c.HeatTemperature < crystalizeHeat)
				c.material = crystalizeTo;
		}

	}
	public class Flammable : Material
	{
		/// <summary>
		/// temperatura zapłonu
		/// </summary>
		public float ignitionStartHeat = 400;
		/// <summary>
		/// obrażenia od ognia
		/// </summary>
		public int ignitionDamage = 5;
		public float ignitionAddHeat = 50;
		public override void Tick(Tile c)
		{
			base.Tick(c);
			// Ignites when the tile or any of its four neighbours is above the threshold; all four
			// neighbours must exist.
			if (c.HeatTemperature > ignitionStartHeat
				|| c.TileDown.HeatTemperature > ignitionStartHeat
				|| c.TileUp.HeatTemperature > ignitionStartHeat
				|| c.TileLeft.HeatTemperature > ignitionStartHeat
				|| c.TileRight.HeatTemperature > ignitionStartHeat
				)
			{

				c.onFire = true;
				// Burning adds heat to the tile every tick, so a fire keeps itself going until the
				// material changes.
				c.HeatTemperature += ignitionAddHeat;
				c.Attack(ignitionDamage, Damage.Fire);
			}
			else
				c.onFire = false;
		}
	}

}
