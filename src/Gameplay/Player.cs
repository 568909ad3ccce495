/*
 * The player character: a living entity that animates a multi-part sprite, aims its head at the
 * mouse, collects touching items into its inventory and raises Moved whenever its position
 * changes. The constructor places it on the floor near the middle of the grid and routes the
 * grid's mouse presses to the inventory. Update advances a walking cycle of leg and arm angles
 * that Draw reads, choosing one of two mirrored drawing orders by lookLeft. Losing hit points also
 * thickens the damage curtain, and saving stores the inventory after the base entity data.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Squares.Gameplay.Entities;
using Squares.Gameplay.Items;
using Squares.Gui;
using Squares.Helper;
using System;
using Squares.Gameplay.Factory;
using Squares.Save;

namespace Squares.Gameplay
{
    public class Player : Alive
    {
        /*** MOVED Observer ***/
        public event EventHandler Moved;
        /*** GUI ***/
        public Squares.Gui.DamageBloodBackground curtain;

        private float headRotation;
        private float legRotation;
        /// <summary>
        /// Target swing for the legs. Its sign flips each time legRotation passes it, so the walk
        /// cycle oscillates between about ±0.4 radians.
        /// </summary>
        private float aimLegRotation = 0.4f;
        /// <summary>
        /// Angle of the front arm. Values below -0.5 mark a raised working swing that the walk
        /// cycle leaves alone.
        /// </summary>
        private float foreArmRotation;
        private float backArmRotation;
        /// <summary>
        /// Set on each Update from the side the mouse is on, and used by Draw to pick the mirrored
        /// layout.
        /// </summary>
        private bool lookLeft;

        /*** HP Handler ***/
        public override int Hp
        {
            get
            {
                return this._hp;
            }
            set
            {
                // Each point lost raises the curtain's alpha in proportion to the maximum, e.g.
                // losing 50 of 500 adds 25 after truncation to a byte.
                if (value < this._hp)
                {
                    if (this.curtain != null)
                    {
                        this.curtain.Alpha += (byte)((this._hp - value) * 1f / this._hpMax * 255);
                    }
                }
                base.Hp = value;
            }
        }
        public Inventory inventory { get; set; }
        /// <summary>
        /// Source regions of the body parts within the monster sheet. Their widths set the mirrored
        /// origins used in Draw.
        /// </summary>
        Rectangle headRec = new Rectangle(41, 2, 16, 16);
        Rectangle bodyRec = new Rectangle(4, 8, 12, 34);
        Rectangle legRec = new Rectangle(5, 36, 17, 41);
        Rectangle armRec = new Rectangle(64, 2, 8, 28);
        Rectangle backpackRec = new Rectangle(40, 20, 22, 27);

        public Player(World world)
            : base(world)
        {
            this.isObstacle = true;
            // Height is 2 * 32 + 5 = 69. The bottom-left corner is then moved onto the floor found
            // by GetPos, so these start coordinates are replaced.
            this.place = new SRectangle(1800, 1800, 20, 2 * 32 + 5);
            this.place.BottomLeft = this.GetPos();

            this.walkSpeed = 3;
            this.jumpSpeed = 6;

            this._hpMax = 500;
            this._hp = 500;

            this.inventory = new Inventory(world, 100);

            this.color = Color.White;
            this.updateOrder = 150;
            // All body parts are cut from this one sheet.
            this.texture = world.Game.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("images/sheetMonsters");
            
            
            this.sourceRectangle = new Rectangle(2, 2, 20, 75);
            this.name = "Me";

            // Every new player starts with one flint and steel and a waterfall.
            this.inventory.Add(world.items.Flint_and_Steel, 1);

            /*** Handle inventory ***/
            world.grid.PressedL += tile => { this.inventory.ActiveLDown(tile); };
            world.grid.PressedR += tile => { this.inventory.ActiveRDown(tile); };
            world.grid.PressedM += tile => { this.inventory.ActiveMDown(tile); };

            this.inventory.Add(world.items.Waterfall);
        }

        /// <summary>
        /// Grants stacks of materials, devices and craftables, mostly 100 each, with 1000 pipes and
        /// 10,000 wires.
        /// </summary>
        public void AddDebugItems()
        {
            Squares.Gameplay.Factory.Materials materials = this.world.materials;
            Squares.Gameplay.Factory.ItemsFactory items = this.world.items;

            this.inventory.Add(items.Iron_Hammer);
            this.inventory.Add(items.Waterfall);
            this.inventory.Add(items.Heater);
            this.inventory.Add(items.Cooler);
            this.inventory.Add(materials.CobbleStone.ToItem(), 100);
            this.inventory.Add(materials.Ladder.ToItem(), 100);
            this.inventory.Add(materials.Glass.ToItem(), 100);
            this.inventory.Add(materials.Grill.ToItem(), 100);

            this.inventory.Add(items.Fridge, 100);
            this.inventory.Add(items.HeatDetector, 100);
            this.inventory.Add(items.WaterDetector, 100);
            this.inventory.Add(items.Doors, 100);

            this.inventory.Add(items.Pipe, 1000);
            this.inventory.Add(items.Wire, 1000 * 10);
            this.inventory.Add(items.Lever, 100);
            this.inventory.Add(items.Transistor, 100);
            this.inventory.Add(items.GateAnd, 100);
            this.inventory.Add(items.GateOr, 100);
            this.inventory.Add(items.GateNot, 100);
            this.inventory.Add(items.Cross, 100);
            this.inventory.Add(items.Torch, 100);
            this.inventory.Add(items.Chest, 100);

            this.inventory.Add(items.Table, 100);

            // Craftables
            this.inventory.Add(materials.Wool.ToItem(), 100);
            this.inventory.Add(materials.Iron.ToItem(), 100);
            this.inventory.Add(materials.OreIron.ToItem(), 100);
            this.inventory.Add(materials.Log.ToItem(), 100);
            
            // Stairs
            this.inventory.Add(materials.LeftStairs.ToItem(), 100);
            this.inventory.Add(materials.RightStairs.ToItem(), 100);
        }

        private SVector GetPos()
        {
            var grid = this.world.grid;
            // Compares the floor levels of the two middle columns and keeps the larger value. For
            // example, width 100 checks columns 50 and 51 and places the player at x = 51 *
            // tileSize.
            var levelLeft = grid.GetFloorLevel(grid.width / 2);
            var levelRight = grid.GetFloorLevel(grid.width / 2 + 1);
            var level = levelLeft > levelRight ? levelLeft : levelRight;
            return new SVector((grid.width / 2 + 1) * grid.tileSize, level * grid.tileSize);
        }

        /***** SAVE MENAGMENT *****/
        public override void Load(EntitySaveData save) 
        {
            base.Load(save);
            // Reads the inventory from index 0, which matches Save only while the base save leaves
            // the data list empty before the inventory is appended.
            this.inventory = new Inventory(this.world, save.data[0] as InventorySaveData);
        }

        public override EntitySaveData Save()
        {
            EntitySaveData save = base.Save();
            save.data.Add(this.inventory.Save());
            return save;
        }

        public override void Update(Squares.Helper.Input input)
        {
            base.Update(input);

            // The front arm eases back toward zero by a tenth each frame, which ends a working
            // swing.
            this.foreArmRotation /= 1.1f;

            if (this.MobState == State.Walking)
            {
                // The legs step 0.04 radians per frame toward the aim. Once past it, a little
                // above 0.4, the aim flips to -0.4 and the swing reverses.
                if (this.aimLegRotation > 0) { this.legRotation += 0.04f; }
                if (this.aimLegRotation < 0) { this.legRotation -= 0.04f; }

                if (this.aimLegRotation > 0 && this.legRotation > this.aimLegRotation) { this.aimLegRotation = -this.aimLegRotation; }
                if (this.aimLegRotation < 0 && this.legRotation < this.aimLegRotation) { this.aimLegRotation = -this.aimLegRotation; }

                // The arms swing opposite each other with the legs, unless the front arm is still
                // raised in a work swing below -0.5.
                if (this.foreArmRotation > -0.5)
                {
                    this.foreArmRotation = -this.legRotation;
                }
                this.backArmRotation = this.legRotation;
            }
            else if (this.MobState == State.Standing)
            {
                // Halving each frame settles the legs straight within a few frames.
                this.legRotation /= 2;
            }
            else if (this.MobState == State.Working)
            {
                this.foreArmRotation += 0.1f;
            }
                        
            // Picks up at most one overlapping item per update.
            MobileItem c = this.world.GetCollidingItem(this);
            if (c != null)
            {
                this.inventory.Add(c.GetItem());
            }

            // Head pivot when facing right. Facing left uses a pivot 6 pixels further right,
            // matching the mirrored head sprite.
            var center = this.place.Position + new SVector(-3 + 10, 2 + 7);
            var mouse = this.world.RelativeMousePosition;
            if (mouse.X > center.X)
            {
                // Angle toward the mouse, clamped to ±1.2 radians so the head turns no further
                // than about 69 degrees.
                this.headRotation = (float)System.Math.Atan2(mouse.Y - center.Y, mouse.X - center.X);
                if (this.headRotation < -1.2) {this.headRotation = -1.2f;}
                if (this.headRotation > 1.2) { this.headRotation = 1.2f; }
                this.lookLeft = false;
            }
            else
            { 
                center = this.place.Position + new SVector(-3 + 16, 2 + 7);
                // Measured against the flipped x direction and negated, so the same clamp applies
                // to the mirrored head.
                this.headRotation = - (float)System.Math.Atan2(mouse.Y - center.Y, center.X - mouse.X);
                if (this.headRotation < -1.2) { this.headRotation = -1.2f; }
                if (this.headRotation > 1.2) { this.headRotation = 1.2f; }
                this.lookLeft = true;
            }
        }
        
        public override void Tick()
        {
            base.Tick();
        }

        protected override void Move()
        {
            var oldPosition = this.place.Position;
            base.Move();
            // Moved fires only when the base movement changed the position and someone has
            // subscribed.
            if (!oldPosition.Equals(this.place.Position) && this.Moved != null)
            {
                this.Moved(this, EventArgs.Empty);
            }
        }

        public override void Draw(Camera camera)
        {
            // Shared head pivot. The head region is 16 pixels wide, so the same origin works
            // flipped or not.
            var origin = new SVector(8, 14);

            SVector foreArmRotationVector;
            // Facing right, parts are drawn back to front: far leg, back arm, body, near leg, held
            // item, backpack, front arm, head.
            if (this.lookLeft == false)
            {
                foreArmRotationVector = new SVector(0, 20);
                // The held item sits 20 pixels along the front arm from the shoulder and turns
                // with it.
                foreArmRotationVector = foreArmRotationVector.Rotate(this.foreArmRotation);

                // The far leg uses the negated angle so the two legs swing in opposite directions.
                camera.Draw(
                    this.texture,
                    this.place.Position + new SVector(2 + 3, 3 + 28),
                    this.legRec,
                    Color.White,
                    new SVector(4, 3),
                    (-this.legRotation));

                camera.Draw(
                   this.texture,
                   this.place.Position + new SVector(2 + 3, 1 + 13),
                   this.armRec,
                   Color.White,
                   new SVector(5, 5),
                   this.backArmRotation);

                camera.Draw(
                   this.texture,
                   this.place.Position,
                   this.bodyRec,
                   this.color,
                   SVector.Zero,
                   0);

                camera.Draw(
                    this.texture,
                    this.place.Position + new SVector(2 + 3, 3 + 28),
                    this.legRec,
                    Color.White,
                    new SVector(4, 3),
                    this.legRotation);

                Item item = this.inventory.active;
                if (item != null)
                {
                    // Subtracting a quarter turn aligns the item sprite with the arm.
                    camera.Draw(item.texture,
                        new SRectangle(this.place.Position + new SVector(2 + 3, 1 + 13) + foreArmRotationVector, SVector.One * 20),
                        item.sourceRectangle,
                        item.color,
                        new SVector(15, 5),
                        this.foreArmRotation - (float)System.Math.PI / 2
                        );
                }

                camera.Draw(
                   this.texture,
                   this.place.Position + new SVector(2 + 3, 1 + 13),
                   this.backpackRec,
                   Color.Orange,
                   new SVector(-8 + 25, 8),
                   0);

                // The front arm is drawn over the held item and the backpack, so the hand covers
                // them.
                camera.Draw(
                   this.texture,
                   this.place.Position + new SVector(2 + 3, 1 + 13),
                   this.armRec,
                   Color.White,
                   new SVector(5, 5),
                   this.foreArmRotation);

                camera.Draw(
                    this.texture,
                    this.place.Position + new SVector(2 + 3, -3 + 6),
                    this.headRec,
                    this.color,
                    origin,
                    this.headRotation);
            }
            else
            {
                // Facing left, the back arm is drawn first and every part is flipped. Origins are
                // mirrored across the region width, e.g. the leg's 4 becomes 17 - 4 = 13.
                foreArmRotationVector = new SVector(0, 20);
                // Arm and item angles are negated to mirror the pose.
                foreArmRotationVector = foreArmRotationVector.Rotate(- this.foreArmRotation);

                camera.Draw(
                   this.texture,
                   this.place.Position + new SVector(4 + 3, 1 + 13),
                   this.armRec,
                   Color.White,
                   new SVector(5, 5),
                   this.backArmRotation);

                camera.Draw(
                    this.texture,
                    this.place.Position + new SVector(4 + 3, 3 + 28),
                    this.legRec,
                    Color.White,
                    new SVector(13, 3),
                    this.legRotation,
                    SpriteEffects.FlipHorizontally);

                camera.Draw(
                   this.texture,
                   this.place.Position,
                   this.bodyRec,
                   this.color,
                   SVector.Zero,
                   0, 
                   SpriteEffects.FlipHorizontally);

                camera.Draw(
                    this.texture,
                    this.place.Position + new SVector(4 + 3, 3 + 28),
                    this.legRec,
                    Color.White,
                    new SVector(13, 3),
                    -this.legRotation,
                    SpriteEffects.FlipHorizontally);

                Item item = this.inventory.active;
                if (item != null)
                {
                    camera.Draw(item.texture,
                        new SRectangle(this.place.Position + new SVector(4 + 3, 1 + 13) + foreArmRotationVector, SVector.One * 20),
                        item.sourceRectangle,
                        item.color,
                        new SVector(15, 5),
                        -this.foreArmRotation + (float)System.Math.PI / 2
                        );
                }

                // Backpack origin 5 mirrors the 17 used when facing right, across its 22-pixel
                // width.
                camera.Draw(
                   this.texture,
                   this.place.Position + new SVector(4 + 3, 1 + 13),
                   this.backpackRec,
                   Color.Orange,
                   new SVector(5, 8),
                   0, SpriteEffects.FlipHorizontally);

                camera.Draw(
                   this.texture,
                   this.place.Position + new SVector(4 + 3, 1 + 13),
                   this.armRec,
                   Color.White,
                   new SVector(5, 5),
                   -this.foreArmRotation);

                camera.Draw(
                    this.texture,
                    this.place.Position + new SVector(4 + 3, -3 + 6),
                    this.headRec,
                    this.color,
                    origin,
                    this.headRotation,
                    SpriteEffects.FlipHorizontally);
            }
        }

        /// <summary>
        /// Starts a work swing: the arm jumps to -2.5 unless it is already raised. Update then adds
        /// 0.1 per frame while Working and eases the arm back.
        /// </summary>
        public void AnimateWork()
        {
            this.MobState = Alive.State.Working;
            // If arm is not rotated.
            if (this.foreArmRotation > -0.5)
            {
                // Rotate arm.
                this.foreArmRotation = -2.5f;
            }
        }


    }
}
