using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper;
using Squares.Save;
using System;
using System.Linq;

namespace Squares.Gameplay
{
	/// <summary>
	/// Postawowa klasa obiektów
	/// </summary>
	public abstract class Entity
	{
		/// <summary>
		/// kolor podświetlenia
		/// </summary>
		static protected Color selectionColor = new Color(255, 255, 255, 50);
		/// <summary>
		/// kolejność wykonywania
		/// </summary>
		public int updateOrder = 100;
		/// <summary>
		/// nazwa
		/// </summary>
		public string name = "noname";
		/// <summary>
		/// kolor
		/// </summary>
		public Color color;
		/// <summary>
		/// tekstura
		/// </summary>
		public Texture2D texture;
		/// <summary>
		/// loaktion
		/// </summary>
		public SRectangle place;
		/// <summary>
		/// wnętrze tekstury
		/// </summary>
		public Rectangle sourceRectangle;
		/// <summary>
		/// fizyczna przeszkoda
		/// </summary>
		public bool isObstacle = false;
		/// <summary>
		/// świat
		/// </summary>
		public World world;
		/// <summary>
		/// Objekt na ziemii
		/// </summary>
		protected bool isOnGround;
		/// <summary>
		/// stan
		/// </summary>
		public int state { get; set; }
		/// <summary>
		/// zaznaczenie
		/// </summary>
		private bool selected;
		/// <summary>
		/// tekst
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return name;
		}
		/// <summary>
		/// życie
		/// </summary>
		protected int _hp = 100;
		/// <summary>
		/// Maksimum życia
		/// </summary>
		protected int _hpMax = 100;
		/// <summary>
		/// punkty życia
		/// </summary>
		public virtual int Hp
		{
			get { return _hp; }
			set
			{
				// Die runs on every write that leaves hp at zero or below, so writing a low value
				// twice calls Die twice.
				_hp = value;
				if (_hp <= 0)
					Die();
			}
		}
		/// <summary>
		/// Procentowe obcięte życie
		/// </summary>
		public float hpFraction { get { return (float)_hp / _hpMax; } }
		/// <summary>
		/// Tile object near the entity
		/// </summary>
		public Tile TileNear
		{
			get
			{
				return world.grid.FromPosition(place.Center, true);
			}
		}
		/// <summary>
		/// Tile object bellow the entity
		/// </summary>
		public Tile TileFoot
		{
			get
			{
				// One pixel below the bottom edge, so this is the tile the entity stands on, not
				// the one its feet are in.
				return world.grid.FromPosition(place.Center + new SVector(0, place.Height / 2 + 1), true);
			}
		}
		/// <summary>
		/// Tile object in the legs of the entity
		/// </summary>
		public Tile TileLegs
		{
			get
			{
				// One pixel above the bottom edge, inside the entity, unlike TileFoot which looks
				// just below it.
				return world.grid.FromPosition(place.Center + new SVector(0, place.Height / 2 - 1), true);
			}
		}
		/// <summary>
		/// Tile object in the head of the entity
		/// </summary>
		public Tile TileHead
		{
			get
			{
				return world.grid.FromPosition(place.Center - new SVector(0, place.Height / 2 - 1), true);
			}
		}
		/// <summary>
		/// Tile object in the center of the entity
		/// </summary>
		public Tile TileCenter
		{
			get
			{
				return world.grid.FromPosition(place.Center, true);
			}

		}
		/// <summary>
		/// should facing right
		/// </summary>
		protected bool flip;
		/// <summary>
		/// create object
		/// </summary>
		/// <param name="world"></param>
		public Entity(World world)
		{
			this.world = world;
			// A null world is allowed for template instances made from a Game; they are never
			// registered for update.
			if (world != null)
				world.entitiesNew.Add(this);
			place = new SRectangle(100, 100, 30, 30);
			color = Color.White;
		}
		/// <summary>
		/// The object drops to the pile of debitage
		/// </summary>
		public virtual void Die()
		{
			// Death only queues the entity for removal; it stays in the world until the queue is
			// processed.
			world.entitiesOld.Add(this);
		}
		/// <summary>
		/// update
		/// </summary>
		/// <param name="input"></param>
		public virtual void Update(Input input)
		{
			if (input.MouseReady && place.Contains(world.RelativeMousePosition))
			{
				world.activeEntity = this;
				if (input.IsMousePressedR)
				{
					OnClickedR();
				}
				if (input.IsMouseDownL)
					OnPressedL();
				selected = true;
				// Claiming the mouse stops entities updated later in the same frame from also
				// reacting to this click.
				input.MouseReady = false;
			}
			else
				selected = false;
		}
		/// <summary>
		/// Rysuj
		/// </summary>
		/// <param name="camera"></param>
		public virtual void Draw(Camera camera)
		{
			// When flip is set the sprite is drawn unflipped, so the sheet art faces the opposite
			// way to the flag.
			if (flip)
				camera.Draw(texture, place.Position, sourceRectangle, color, SVector.Zero, 0f, SpriteEffects.None);
			else
				camera.Draw(texture, place.Position, sourceRectangle, color, SVector.Zero, 0f, SpriteEffects.FlipHorizontally);

			if (selected)
				camera.Draw(null, place, new Color(255, 255, 255, 60));

		}
		/// <summary>
		/// wykonane raz na sekundę
		/// </summary>
		public virtual void Tick()
		{
		}
		/// <summary>
		/// kliknięcie prawym przyciskiem myszy
		/// </summary>
		public virtual void OnClickedR()
		{			
		}
		/// <summary>
		/// klikanie lewym przyciskiem myszy
		/// </summary>
		public virtual void OnPressedL()
		{
		}
		/// <summary>
		/// Załaduj
		/// </summary>
		/// <param name="save"></param>
		public virtual void Load(EntitySaveData save)
		{
			name = save.name;
			// Assigned through Hp, so loading a save with hp at zero or below runs Die straight
			// away.
			Hp = save.hp;
			place.Position = save.position;
		}
		public virtual EntitySaveData Save()
		{
			EntitySaveData data = new EntitySaveData();
			data.name = this.name;
			data.hp = Hp;
			data.state = state;
			data.position = this.place.Position;
			data.type = this.GetType().FullName;
			return data;
		}
	}
}
