/*
 * Builds the in-game player HUD and the inventory grids that show and edit the player's items.
 * PlayerHud lays out a one-row hotbar over slots 0 to 11 and a hidden three-row bag over slots 12
 * to 47 of the same Inventory. It adds an HP bar, a button that toggles the bag, text labels, a
 * damage overlay and a crafter, and refreshes the labels every frame. Each InventoryBar draws its
 * slots and handles clicks, keys and drag and drop: Input's dragBegin lifts a slot's item into a
 * DraggableItem held in Input.Drag, and dragEnd over a bar drops it through Finish.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Gameplay;
using Squares.Helper;
using Squares.Helper.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Squares.Gui
{
    class PlayerHud : Widget
    {
        World world;
        Label labelInventory, labelTile;
        InventoryBar invSmall, invBig;
        HpBar hpBar;
        Helper.Widgets.Button invButton;

        public PlayerHud(Widget widget, World world) : base (widget)
        {
            this.world = world;

            Initialize();
        }

        private void Initialize()
        {
            Name = "World hud";
            // The HUD spans the whole camera viewport, so its children can be placed against the
            // viewport edges.
            Place = Manager.Camera.Viewport;

            SRectangle r;

            var i = world.player.inventory;
            
            // The hotbar is 12 slots wide and 1 high, starting at slot 0. Only this bar sets
            // handleKeyboard, so only it reacts to number keys and the wheel.
            invSmall = new InventoryBar(i, this, 0, 12, 1);
            invSmall.handleKeyboard = true;
            r = invSmall.Place;
            r.BottomRight = Camera.Viewport.Size - SVector.One * 10;
            invSmall.Place = r;
            invSmall.Enabled = true;

            // The bag shows slots 12 to 47 in three rows of 12. Its bottom-right sits 10 pixels
            // above the hotbar's top-right, and it stays hidden until the button toggles Show.
            invBig = new InventoryBar(i, this, 12, 12, 3);
            r = invBig.Place;
            r.BottomRight = invSmall.Place.UpperRight - new SVector(0, 10);
            invBig.Place = r;
            invBig.Show = false;
            invBig.Enabled = true;

            //Hit Points bar
            hpBar = new HpBar(world.player, this);
            r = hpBar.Place;
            r.BottomLeft = new SVector(10, Camera.Viewport.Height - 10);
            hpBar.Place = r;

            //inventory button
            invButton = new Helper.Widgets.Button(this);
            invButton.textureColor = Color.Orange;
            invButton.texture = Game.Content.Load<Texture2D>("images/sheetMonsters");
            invButton.textureSource = new Rectangle(85, 43, 40, 40);
            invButton.Name = "";
            invButton.Size = new SVector(40, 40);
            r = invButton.Place;
            r.BottomRight = invSmall.Place.BottomLeft - new SVector(10, 4);
            invButton.Place = r;
            invButton.Pressed += x => invBig.Show = !invBig.Show;
            invButton.Enabled = true;


            //labels
            labelInventory = new Label(this);
            labelInventory.Position = Camera.Viewport.BottomLeft + new SVector(10, -100);
            labelTile = new Label(this);
            labelTile.Position = labelInventory.Place.BottomLeft + new SVector(0, 10);

            //hurt frame
            // The player keeps this overlay so damage can show it; it is created once per HUD.
            world.player.curtain = new DamageBloodBackground(this);


            //crafter
            var crafter = new Crafter(this, 2);
            r = crafter.Place;
            r.UpperRight = Camera.Viewport.UpperRight + new SVector(-10, 10);
            crafter.Place = r;
        }

        /// <summary>
        /// Each frame the tile label shows world.active and the inventory label shows the selected
        /// item, and each falls back to empty text when its object is null.
        /// </summary>
        protected override void UpdateElement()
        {
            if (world.active != null)
            {
                labelTile.value = world.active.ToString();
            }
            else
            {
                labelTile.value = "";
            }

            if (world.player.inventory.active != null)
            {
                labelInventory.value = world.player.inventory.active.ToString();
            }
            else
            {
                labelInventory.value = "";
            }
        }

        public override void Remove()
        {
            base.Remove();
        }
    }

    /// <summary>
    /// Shows slots start to start + width * height - 1 of one Inventory. Slots past the inventory's
    /// Count read as empty through its indexer.
    /// </summary>
    class InventoryBar : Widget
    {
        #region Events

        public event EventHandler ItemDragged;
        public event EventHandler ItemTaken;

        #endregion

        /// <summary>
        /// Holds the stack that rides on the cursor during a drag. Abort, Finish and GetOne decide
        /// where the held units end up.
        /// </summary>
        private class DraggableItem : Input.IDraggable
        {
            InventoryBar bar;
            Inventory i;
            int index;
            public Item item
            {
                get;
                private set;
            }

            public DraggableItem(InventoryBar bar, int index)
            {
                this.bar = bar;
                this.i = bar.inventory;
                this.index = index;
                this.item = i[index];

                // Emptying the source slot goes through the indexer, so ItemChanged fires.
                // Dragging an empty slot leaves item null.
                i[index] = null;
            }
            
            /// <summary>
            /// Sends the held stack back to its source slot. It is put back if the slot is empty,
            /// merged if the slot holds the same name, and otherwise passed to Inventory.Add. A
            /// null item means there is nothing left to return.
            /// </summary>
            public void Abort()
            {
                if (item == null)
                    return;

                if (i[index] == null)
                {
                    i[index] = item;
                    item = null;
                }
                else if (i[index].name == item.name)
                {
                    i[index].stack += item.stack;
                    item = null;
                }
                else
                    i.Add(item);
            }

            /// <summary>
            /// Removes one unit after a right-click has placed it in a slot. At zero the item is
            /// cleared first, so the following Abort returns at once.
            /// </summary>
            public void GetOne()
            {
                item.stack--;

                if (item.stack == 0)
                {
                    item = null;
                    Abort();
                }
            }

            /// <summary>
            /// Drops the held stack on slot targetIndex of target, which may be another bar's
            /// inventory.
            /// </summary>
            public void Finish(Inventory target, int targetIndex)
            {
                //it shouldnt ever happen but...
                if (item == null)
                {
                    Abort();
                    return;
                }

                if (target[targetIndex] != null && 
                         item.name == target[targetIndex].name)
                {
                    target[targetIndex].stack += item.stack;
                }
                else if (target[targetIndex] == null ||
                         item.name != target[targetIndex].name)
                {
                    // If the source slot is still empty, the two swap. Dragging a sword from slot
                    // 2 onto a pick in slot 5 leaves the pick in slot 2 and the sword in slot 5;
                    // an empty target leaves slot 2 empty.
                    if(i[index] == null)
                    {
                        i[index] = target[targetIndex];
                        target[targetIndex] = item;
                    }
                    else if(target[targetIndex] == null)
                    {
                        // This case arises when the source slot was refilled during the drag, for
                        // instance by a right-click drop on it, and the target is empty, so the
                        // stack is simply placed.
                        target[targetIndex] = item;
                    }
                    else
                    {
                        // When both the source and the target hold other items, the stack goes
                        // back through Abort.
                        Abort();
                    }
                }
                else
                {
                    Abort();
                }
            }

            /// <summary>
            /// Draws the held item as an 18-pixel square just up and left of point v, with its
            /// count below and to the right.
            /// </summary>
            public void Draw(Camera camera, SVector v)
            {
                if (item == null)
                    return;

                item.Draw(camera, new SRectangle(v.X - 10, v.Y - 10, 18, 18));
                camera.DrawString(item.stack.ToString(), v + new SVector(9, 9));
            }
        }

        /// <summary>
        /// When true, drags may end on this bar and a right-click drops single units. When false, a
        /// right-click instead pulls a matching slot's stack into the held one.
        /// </summary>
        public bool allowDragEnd = true;
        public bool showActive = true;
        public bool handleKeyboard;

        Inventory inventory;
        /// <summary>
        /// Cells are boxSize pixels with frameSize spacing, a 44-pixel pitch. start is the first
        /// inventory slot shown.
        /// </summary>
        int width, height, boxSize, frameSize, start;
        Rectangle frameSource = new Rectangle(85, 1, 40, 40);

        SpriteFont font;

        Color bgColor;
        Texture2D frameTexture;

        public InventoryBar(Inventory inventory, Widget parent, int start, int width, int height)
            : base (parent)
        {
            this.inventory = inventory;
            this.width = width;
            this.height = height;
            this.start = start;

            boxSize = 40;
            frameSize = 4;

            Place = new SRectangle(0, 0, (boxSize + frameSize) * width, (boxSize + frameSize) * height);

            frameTexture = Game.Content.Load<Texture2D>("images/sheetMaterials");
            bgColor = new Color(0, 0, 0, 150);

            font = Game.Content.Load<SpriteFont>("fonts/inventoryFont");

            //input events
            Input.dragBegin += input_dragBegin;
            Input.dragEnd += input_dragEnd;
            HandleMouse = true;
        }

        /// <summary>
        /// Handles a right-click while an item is being dragged. With 5 torches held and
        /// allowDragEnd set, clicking an empty slot puts a one-torch copy there and leaves 4 held.
        /// Clicking a torch slot adds one to it instead.
        /// </summary>
        void InventoryBar_PressedR()
        {
            if (Input.Drag == null)
                return;

            var d = Input.Drag as DraggableItem;

            if (d == null)
                return;

            if (d.item == null)
            {
                d.Abort();
                return;
            }

            // A slot holding a different item is left alone, and the held stack keeps its units.
            int i = PosToItem(RelativeMousePosition - Position);
            if (allowDragEnd)
            {
                if (inventory[i] == null)
                {
                    inventory[i] = d.item.Copy;
                    inventory[i].stack = 1;
                }
                else if (
                    inventory[i].name == d.item.name
                    )
                {
                    inventory[i].stack ++;
                }
                else
                    return;

                d.GetOne();

                if (ItemDragged != null)
                    ItemDragged(this, new EventArgs());
            }
            else
            {
                // Without allowDragEnd, a slot with the same name is emptied into the held stack
                // and ItemTaken is raised.
                if (inventory[i] != null && d.item.name == inventory[i].name)
                {
                    d.item.stack += inventory[i].stack;
                    inventory[i] = null;

                    if (ItemTaken != null)
                        ItemTaken(this, new EventArgs());
                }
            }
        }

        void InventoryBar_PressedL()
        {
            // Selects the clicked slot, so a click on the bag sets index to 12 or above.
            int i = PosToItem(RelativeMousePosition - Position);

            inventory.index = i;
        }

        /// <summary>
        /// Runs for every bar, but only a visible bar that accepts drops acts on it. Over this bar
        /// the held stack is finished onto the slot under the mouse, Input.Drag is cleared and the
        /// mouse is marked as used. Outside Place, this handler leaves Input.Drag untouched.
        /// </summary>
        void input_dragEnd(object sender, EventArgs e)
        {
            if (!allowDragEnd)
                return;

            if (!Show)
                return;

            Input i = sender as Input;

            if (i == null)
                return;

            if (i.Drag == null)
                return;

            DraggableItem d;

            if (Place.Contains(RelativeMousePosition))
            {
                d = i.Drag as DraggableItem;

                if (d == null)
                    return;

                d.Finish(inventory, 
                    PosToItem(RelativeMousePosition - Place.Position));

                i.Drag = null;

                if (ItemDragged != null)
                    ItemDragged(this, new EventArgs());

                i.MouseReady = false;
            }
        }

        public override void Remove()
        {
 	        base.Remove();

            // Unsubscribing from the shared Input events stops a removed bar from handling later
            // drags.
            Input.dragBegin -= input_dragBegin;
            Input.dragEnd -= input_dragEnd;
        }

        /// <summary>
        /// The slot comes from RelativePressedPosition, so the drag picks the slot under the
        /// initial press even after the mouse has moved.
        /// </summary>
        void input_dragBegin(object sender, EventArgs e)
        {
            if (!Show)
                return;

            Input i = sender as Input;

            if (i == null)
                return;

            if (Place.Contains(RelativePressedPosition))
            {
                int x = PosToItem(RelativePressedPosition - Position);
                i.Drag = new DraggableItem(this, x);

                if (ItemTaken != null)
                    ItemTaken(this, new EventArgs());

                i.MouseReady = false;
            }
        }

        /// <summary>
        /// Converts a bar-relative pixel position to a slot by integer division by the 44-pixel
        /// pitch. For the bag, with start 12 and width 12, position (100, 50) gives column 2 and
        /// row 1, which is slot 2 + 12 + 12 = 26.
        /// </summary>
        int PosToItem(SVector position)
        {
            int x = position.X / (boxSize + frameSize);
            int y = position.Y / (boxSize + frameSize);

            return x + y * width + start;
        }

        protected override void UpdateElement()
        {
            base.UpdateElement();
            var i = Input;


            //inventory keys 1-9
            if (handleKeyboard)
            {
                // Keys 1 to 9 select slots 0 to 8 and key 0 selects slot 9. If several are pressed
                // in one frame, the last one checked wins.
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D1))
                    inventory.index = 0;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D2))
                    inventory.index = 1;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D3))
                    inventory.index = 2;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D4))
                    inventory.index = 3;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D5))
                    inventory.index = 4;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D6))
                    inventory.index = 5;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D7))
                    inventory.index = 6;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D8))
                    inventory.index = 7;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D9))
                    inventory.index = 8;
                if (i.IsKeyPressed(Microsoft.Xna.Framework.Input.Keys.D0))
                    inventory.index = 9;

                if (Math.Sign(i.WheelValue) > 0)
                    inventory.Left();
                if (Math.Sign(i.WheelValue) < 0)
                    inventory.Right();
            }
        }

        /// <summary>
        /// Walks rows and then columns, so index counts up from start in the same order PosToItem
        /// computes.
        /// </summary>
        protected override void DrawElement()
        {
            SRectangle box;
            SRectangle size;
            int index = start;

            for (int y = 0; y < height; y ++)
            {
                for (int x = 0; x < width; x ++)
                {
                    size = new SRectangle(
                            x * (boxSize + frameSize),
                            y * (boxSize + frameSize),
                            boxSize,
                            boxSize
                    );

                    size.Position = size.Position + Place.Position;

                    box = size;
                    // The item is drawn inset by 11 pixels inside its 40-pixel cell, and the stack
                    // count goes at the cell's top-left.
                    box.Inflate(-11, -11);

                    Camera.Draw(frameTexture, size, frameSource, new Color(1f,1f,1f,0.2f));
                    Camera.Draw(null, size, bgColor);

                    if (inventory[index] != null)
                    {
                        inventory[index].Draw(Camera, box);

                        Camera.DrawString(inventory[index].stack.ToString(),
                            size.Position + new SVector(1, 0), Color.White, Color.Black, font);

                        // Compares object identity with inventory.active, so the yellow frame
                        // marks the selected slot's item. An empty selected slot gets no frame.
                        if (showActive && inventory[index] == inventory.active)
                            Camera.DrawFrame(size, Color.Yellow, 3);
                    }

                    index++;
                }
            }
        }

        protected override void Widget_Pressed(MouseButton button)
        {
            base.Widget_Pressed(button);

            if (button == MouseButton.Left)
                InventoryBar_PressedL();

            if (button == MouseButton.Right)
                InventoryBar_PressedR();
        }
    }
}
