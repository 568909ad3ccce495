/*
 * A single game component that builds the item catalogue and crafting table. GetService returns
 * the registered instance or creates one. LoadContent loads the item texture, calls every public
 * property of this class that returns an Item, adds an ItemMaterial for each material, and then
 * keys a crafting table by recipe string. FromName and Craft give out copies of these entries.
 * Each recipe property builds a new object, and a new device for device items, each time it is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Squares.Gameplay.Items;
using Microsoft.Xna.Framework.Content;
using Squares.Gameplay.Entities.Devices;

namespace Squares.Gameplay.Factory
{
    public class ItemsFactory : DrawableGameComponent
    {
        /// <summary>
        /// Keyed by item name; for materials, by material name.
        /// </summary>
        SortedList<string, Item> items;
        /// <summary>
        /// Maps an exact recipe string to a product whose stack is its recipeAmount.
        /// </summary>
        SortedList<string, Item> crafting;
        Materials materials;

        Texture2D textureItems;

        public static ItemsFactory GetService(Game game)
        {
            ItemsFactory itemsFactory = game.Services.GetService(typeof(ItemsFactory)) as ItemsFactory;

            // The constructor registers the new instance as a service, so later calls find it
            // instead of creating another.
            if (itemsFactory == null) itemsFactory = new ItemsFactory(game);

            return itemsFactory;
        }
        private ItemsFactory(Game game): base(game)
        {
            game.Components.Add(this);
            game.Services.AddService(this.GetType(), this);

            // Disabled and invisible, so the game never calls its Update or Draw; it serves only
            // as a data holder.
            base.Enabled = false;
            base.Visible = false;
        }

        protected override void LoadContent()
        {
            // Must come before the reflection loop, since the property getters pass textureItems
            // to the items they create.
            textureItems = Game.Content.Load<Texture2D>("images/sheetItems");
            materials = Materials.GetService(Game);

            items = new SortedList<string, Item>();
            // Reads all public properties, including inherited ones. The as Item cast drops any
            // that are not items.
            PropertyInfo[] properties = this.GetType().GetProperties();
            foreach (PropertyInfo prop in properties)
            {               
                Item item = prop.GetValue(this, null) as Item;
                if (item != null)
                {
                    // SortedList.Add throws on a duplicate key, so two items or materials with the
                    // same name stop loading.
                    items.Add(item.name, item);
                }
            }
            foreach (Material m in materials.GetList())
            {
                items.Add(m.name, new ItemMaterial(m));
            }

            crafting = new SortedList<string, Item>();
            foreach (Item item in items.Values)
            {
                Item product = item.Copy;
                // The stack is set on the copy, so the entry in items keeps its own stack.
                product.stack = product.recipeAmount;
                if (item.recipe != null)
                {
                    // Items with a null recipe get no crafting entry. Two items with the same
                    // recipe string would throw here.
                    crafting.Add(item.recipe, product);
                }
            }

            RecipesToTxt();
        }
      
        public Item FromName(string name)
        {
            if (name == null) return null;           
            // Materials are checked first, so a material name always gives a new ItemMaterial,
            // even if items has an entry with that name.
            Material material = materials.FromName(name);
            if (material != null)
            {            
                return new ItemMaterial(material);
            }
            Item item = null;
            items.TryGetValue(name, out item);
            // An unknown name gives null. A known one gives item.Copy, not the stored entry.
            return item == null ? null : item.Copy;
        }

        public Item Craft(string input)
        {
            Item item = null;
            // The input must match the recipe string exactly, for example "Wood#Stick", or the
            // result is null.
            if (!crafting.TryGetValue(input, out item))
            {
                return null;
            }
            return item.Copy;
        }

        private Rectangle SourcePlace(int x, int y)
        {
            // Cells are 40 pixels square on a 42-pixel pitch with a 1-pixel border, so (2, 1)
            // gives (85, 43, 40, 40).
            return new Rectangle(1+42*x, 1+42*y, 40, 40);
        }

        public Item Heater { get 
            {
                return new ItemTool("Heater", 5, (Tile c) =>
                {
                    // Tiles with a capacity above 1000 are skipped. The action always returns
                    // false.
                    if (c.HeatCapacity > 1000) return false;
                    if (c.HeatTemperature < 10000)
                    {
                        // It adds 100 only while the tile is below 10000, so 9950 becomes 10050
                        // and stops there.
                        c.HeatTemperature += 100;                       
                    }
                    return false;
                }, textureItems, SourcePlace(0, 0), Color.Red);               
            } }
        public Item Cooler
        {
            get
            {
                return new ItemTool("Cooler", 5, (Tile c) =>
                {
                    if (c.HeatCapacity > 1000) return false;
                    // The mirror of Heater: -950 becomes -1050 and stops there.
                    if (c.HeatTemperature > -1000)
                    {
                        c.HeatTemperature -= 100;
                    }
                    return false;
                }, textureItems, SourcePlace(1, 0), Color.Blue);
            }
        }

        public Item Waterfall
        {
            get
            {
                return new ItemTool("Waterfall", 5, (Tile c) =>
                {
                    // Obstacle tiles are left alone. Other tiles are set to full water mass and
                    // registered with the grid's water simulation.
                    if (c.material.isObstacle) return false;
                    c.waterMass = 1f;
                    c.massNew = 1f;
                    c.grid.Water.AddWaterTile(c);                   
                    return false;
                }, textureItems, SourcePlace(0, 0), Color.Blue);
            }
        }

        public Item Flint_and_Steel
        {
            get
            {
                return new ItemTool("Flints", 5, (Tile c) =>
                {
                       Flammable f = c.material as Flammable;
                       // Only tiles with a Flammable material are affected; they are set 100 above
                       // their ignitionStartHeat.
                       if (f != null) c.HeatTemperature = f.ignitionStartHeat+100;
                       return false;
                }, textureItems, SourcePlace(5, 0), Color.White);
            }
        }


        public Item Wooden_Hammer{get {ItemTool t = new ItemTool("Wooden Hammer", 15, null, textureItems, SourcePlace(2, 0), Color.White); t.recipe = "Wood#Stick"; return t;}}
        public Item Stone_Hammer{get {ItemTool t = new ItemTool("Stone Hammer", 30, null, textureItems, SourcePlace(2, 1), Color.White); t.recipe = "CobbleStone#Stick"; return t;}}
        public Item Iron_Hammer{get {
                ItemTool t = new ItemTool("Iron Hammer", 50, (Tile c) =>
                {
                    Minecart m = new Minecart(c.grid.world);
                    // Spawns a Minecart centred on the tile that was used.
                    m.place.Center = c.place.Center;                    
                    return false;
                }, textureItems, SourcePlace(2, 2), Color.White); 
                t.recipe = "Iron#Stick"; 
                return t;
        }}
        public Item Sword { get 
            {ItemTool t = new ItemTool("Sword", 50, null, textureItems, SourcePlace(4, 0), Color.White);
                t.recipe = "Iron#Iron#Stick";
                return t; } }

        public void RecipesToTxt()
        {
            StringBuilder sb = new StringBuilder();
            // The header also explains the recipe syntax used below: '#' separates rows and "null"
            // marks an empty slot.
            sb.AppendLine("This file is generated automatically (" + DateTime.Now.ToString() + ")");
            sb.AppendLine("# - new line");
            sb.AppendLine("null - empty field");
            sb.AppendLine();
            for (int i=0; i<crafting.Count; i++)
            {
                // The index is padded to three digits, so 7 becomes "007". Entries come out in
                // SortedList key order.
                sb.AppendLine("#"+i.ToString("000")+" "+crafting.Keys[i]+" -> " + crafting.Values[i] +" x "+ crafting.Values[i].stack);
            }
            // The file is written in the working directory and replaces any earlier recipes.txt.
            TextWriter textWriter = new StreamWriter("recipes.txt");
            textWriter.Write(sb.ToString());
            textWriter.Flush();
            textWriter.Close();
            System.IO.File.WriteAllText("recipes.txt",sb.ToString());
            return;
        }
        #region Grid-Items#
        public Item Stick
        {
            get
            {
                // Two Wood in one column make four Sticks.
                Item it = new Item("Stick", textureItems, SourcePlace(3, 0), Color.White); it.recipe = "Wood#Wood"; it.recipeAmount = 4;
                return it;
            }
        }

        public Item Pipe
        {
            get
            {
                // Three rows: Iron across the top, an empty middle row, and Iron across the
                // bottom.
                return new ItemDevice(new Pipe(Game),
                    "IronIronIron#nullnullnull#IronIronIron", 6);
            }
        }
    
        public Item Wire
        {
            get
            {
                return new ItemDevice(new Wire(Game), 
                    "IronIronIron", 6);
            }
        }

        public Item Doors
        {
            get
            {
                return new ItemDevice(new Doors(Game),
                    "StickStickStick#StickGlassStick#StickGlassStick", 1);
            }
        }
        public Item Lever
        {
            get
            {
                return new ItemDevice(new BinaryLever(Game),
                    "Stick#Wire", 1);
            }
        }
        public Item Transistor
        {
            get
            {
                return new ItemDevice(new PipeTransistor(Game),
                    "Wire#Pipe", 1);
            }
        }

        public Item GateAnd
        {
            get
            {
                return new ItemDevice(new GateAnd(Game), null, 1);
            }
        }
        public Item GateNot
        {
            get
            {
                return new ItemDevice(new GateNot(Game), null, 1);
            }
        }
        
        public Item Fridge
        {
            get
            {
                return new ItemDevice(new Fridge(Game), 
                    "PipeGlassPipe", 1);
            }
        }
        public Item GateOr
        {
            get
            {
                return new ItemDevice(new GateOr(Game), null, 1);
            }
        }
        public Item Cross
        {
            get
            {
                return new ItemDevice(new Cross(Game), 
                    "nullPipenull#PipePipePipe#nullPipenull", 6);

            }
        }

        public Item Torch
        {
            get
            {
                return new ItemDevice(new Torch(Game), 
                    "Coal#Stick", 4);
            }
        }
        public Item Tree
        {
            get
            {
                return new ItemDevice(new Tree(Game), null, 1);
            }
        }

        public Item HeatDetector
        {
            get
            {
                return new ItemDevice(new HeatDetector(Game), "Glass#Wire", 1);
            }
        }

        public Item WaterDetector
        {
            get
            {
                return new ItemDevice(new WaterDetector(Game), null, 1);
            }
        }
        #endregion
        #region Gui-Items
        public Item Chest
        {
            get
            {
                // A 3-by-3 ring of Wood with an empty centre slot.
                return new ItemDevice(new Chest(Game), "WoodWoodWood#WoodnullWood#WoodWoodWood", 1);
            }
        }
        public Item Table
        {
            get
            {
                return new ItemDevice(new Table(Game), "WoodWood#StickStick", 1);
            }
        }
        #endregion
    }    
}
