/*
 * Moves an entity on each update by its velocity, with slope, tile collision, water and gravity
 * handling. Move resolves slopes first, then the X step and its collision, then the Y step and its
 * collision. It then applies ground friction and adds gravity for the next frame.
 */
using Microsoft.Xna.Framework;
using Squares.Gameplay.Entities.Devices;
using Squares.Helper;
using System;

namespace Squares.Gameplay
{
	/// <summary>
	/// entity with automated physics
	/// </summary>
	public class Mobile : Entity
	{
		/// <summary>
		/// prędkość
		/// </summary>
		public Vector2 velocity;
		/// <summary>
		/// shoud be slowed by air flow
		/// </summary>
		public bool OnWaterLadderMode { get; protected set; }
		/// <summary>
		/// should accept gravity
		/// </summary>
		public bool stopGravity { get; set; }
		protected float walkSpeed = 3f;
		protected float jumpSpeed = 6f;
		/// <summary>
		/// is on the ground
		/// </summary>
		public bool OnGround
		{
			get;
			protected set;
		}

		/// <summary>
		/// physical entity
		/// </summary>
		/// <param name="world"></param>
		public Mobile(World world)
			:base(world)
		{
			this.updateOrder = 2;
		}
		/// <summary>
		/// update
		/// </summary>
		/// <param name="input"></param>
		public override void Update(Input input)
		{
			base.Update(input);

			Move();
		}
		/// <summary>
		/// fizyka
		/// </summary>
		protected virtual void Move()
		{
			bool onSlope = false;
			OnGround = false;
			int e;
			SRectangle obstacle;
			if (TileLegs.material.isLeftSlope)
			{
				// On a left slope the floor rises to the right. With the tile's left edge at 200,
				// its bottom at 240 and centre X at 210, e = 10 and the bottom is lifted to 230.
				e = place.Center.X - TileLegs.place.Left;
				if (place.Bottom > TileLegs.place.Bottom - e)
				{
					place.Bottom = TileLegs.place.Bottom - e;
					velocity.Y = 0;
					OnGround = true;
					onSlope = true;
				}
			}
			else if (TileLegs.material.isRightSlope)
			{
				e = TileLegs.place.Right - place.Center.X;
				if (place.Bottom > TileLegs.place.Bottom - e)
				{
					place.Bottom = TileLegs.place.Bottom - e;
					velocity.Y = 0;
					OnGround = true;
					onSlope = true;
				}
			}
			place.X += (int)Math.Round(velocity.X);
			if (!onSlope)
				if (world.CheckCollisions(this, out obstacle))
				{
					velocity.X = 0;
					if (place.Center.X < obstacle.Center.X)
						place.Right = obstacle.Left;
					else
						place.Left = obstacle.Right;
				}
			if (TileFoot.waterMass > 0.5)
				OnWaterLadderMode = true;
			// Falling speed is capped at 2 while OnWaterLadderMode is set. It is cleared at the
			// end of Move, so it lasts one frame unless it is set again.
			if (OnWaterLadderMode)
				if (velocity.Y > 2)
					velocity.Y = 2;
			place.Y += (int)Math.Round(velocity.Y);
			if (world.CheckCollisions(this, out obstacle))
			{
				velocity.Y = 0;
				if (place.Center.Y < obstacle.Center.Y)
				{
					place.Bottom = obstacle.Top;
					OnGround = true;
				}
				else
				{
					place.Top = obstacle.Bottom;
				}
			}
			// Halving on each grounded frame, with Math.Round's to-even rounding, turns velocity 3
			// into moves of 3, 2, 1 and then 0 pixels.
			if (OnGround)
				velocity.X /= 2f;
			velocity += world.gravity;
			OnWaterLadderMode = false;
		}
	}
}
