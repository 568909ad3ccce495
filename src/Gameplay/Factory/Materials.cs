/*
 * Builds one shared catalogue of tile materials, each a Material or subclass carrying hit points,
 * heat values, light, texture and behaviour flags. GetService returns the instance already in
 * Game.Services or constructs one, and the constructor registers itself there, so later calls get
 * the first instance. LoadContent creates every material in an order where later ones copy or
 * point at earlier ones. It then reflects over the public Material properties and keys each
 * material by its property name. FromName and GetList read that list, so they only work after
 * LoadContent has run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Squares.Helper;
using System.Reflection;

namespace Squares.Gameplay.Factory
{
    public class Materials:DrawableGameComponent
    {
        private Random random;
        private ItemsFactory itemsFactory;

        public static Materials GetService(Game game)
        {
            var service = game.Services.GetService(typeof(Materials)) as Materials;
            if (service != null)
                return service;
            return new Materials(game);
        }
        /// <summary>
        /// Returns a new list, so callers can change it without touching the catalogue. Entries
        /// come out sorted by name, because that is the SortedList key.
        /// </summary>
        public List<Material> GetList()
        {
            return new List<Material>(materials.Values);
        }
        Random r = new Random();

        Texture2D texture;
        /// <summary>
        /// Filled only at the end of LoadContent; it is null before that, so FromName and GetList
        /// cannot be used until then.
        /// </summary>
        SortedList<string, Material> materials;

        /// <summary>
        /// Private, so GetService is the only way in. Adding the component to Components lets the
        /// game run its LoadContent, while Enabled and Visible false keep it out of Update and
        /// Draw.
        /// </summary>
        private Materials(Game game)
            : base(game)
        {
            texture = game.Content.Load<Texture2D>("images/sheetMaterials");
            Enabled = false;
            Visible = false;
            game.Components.Add(this);
            game.Services.AddService(GetType(), this);
        }

        /// <summary>
        /// Maps a cell of the material sheet to its source rectangle: 40-pixel tiles on a 42-pixel
        /// pitch with a 1-pixel margin. For example, place(6, 1) is (253, 43, 40, 40).
        /// </summary>
        private Rectangle place(int x, int y)
        {
            return new Rectangle(1 + x * 42, 1 + y * 42, 40, 40);
        }

        protected override void LoadContent()
        {
            random = new Random();
            itemsFactory = ItemsFactory.GetService(Game);

            // Load order matters. Grass drops Dirt, Stone drops CobbleStone, LeftStairs reads
            // Air's background and OreIron melts to LiquidIron, so each of these must already
            // exist when the material that uses it is built.
            Adminium = loadAdminium();
            AdminiumTransparent = loadAdminiumTransparent();

            Air = loadAir();
            Dirt = loadDirt();
            CobbleStone = loadCobbleStone();
            Stone = loadStone();

            Glass = loadGlass();

            LiquidIron = loadLiquidIron();
            // LiquidIron was built while Iron was still null, so its crystalizeTo is null. The
            // cast after these lines sets it again now that Iron exists.
            Iron = loadIron();
            ((Liquid)LiquidIron).crystalizeTo = Iron;

            Ladder = loadLadder();
            Grill = loadGrill();

            LeftStairs = loadLeftStairs();
            RightStairs = loadRightStairs();
            Lava = loadLava();

            OreIron = loadOreIron();

            Leaves = loadLeaves();
            LeavesTransparent = loadLeavesTransparent();
            Log = loadLog();
            Wood = loadWood();

            Grass = loadGrass();
            Sand = loadSand();

            Wool = loadWool();

            Coal = loadCoal();


            // GetProperties lists the public properties, and the as-cast keeps only those holding
            // a Material. Each material's name is overwritten with its property name, with
            // underscores turned to spaces. Names set in the load methods, such as "Adminium 2" or
            // "Cobble Stone", therefore become "AdminiumTransparent" and "CobbleStone". These are
            // the keys that FromName and saved tiles use.
            PropertyInfo[] properties = this.GetType().GetProperties();
            materials = new SortedList<string, Material>();

            foreach (PropertyInfo pi in properties)
            {
                Material m = pi.GetValue(this, null) as Material;
                if (m != null)
                {
                    m.name = pi.Name.Replace("_", " ");
                    materials.Add(m.name, m);
                }
            }
        }

        ////////Конкретные материалы выделены геттерами

        public Material Adminium { get; private set; }
        public Material AdminiumTransparent { get; private set; }
        public Material Air { get; private set; }
        public Material Dirt { get; private set; }
        public Material Sand { get; private set; }
        public Material CobbleStone { get; private set; }
        public Material Stone { get; private set; }
        public Material Glass { get; private set; }
        public Material Iron { get; private set; }
        public Material Ladder { get; private set; }
        public Material Grill { get; private set; }
        public Material LeftStairs { get; private set; }
        public Material RightStairs { get; private set; }
        public Material Lava { get; private set; }
        public Material OreIron { get; private set; }
        public Material LiquidIron { get; private set; }
        public Material Leaves { get; private set; }
        public Material LeavesTransparent { get; private set; }
        public Material Log { get; private set; }
        public Material Wood { get; private set; }
        public Material Wool { get; private set; }
        public Material Grass { get; private set; }
        public Material Coal { get; private set; }

        private Material baseMaterial()
        {
            Material material = new Material();
            material.textureColor = Color.Transparent;
            material.isBackground = true;
            material.name = "Air";
            return material;
        }

        /// <summary>
        /// TryGetValue leaves material null when the name is missing, so an unknown name returns
        /// null instead of throwing.
        /// </summary>
        public Material FromName(string name)
        {
            Material material;
            materials.TryGetValue(name, out material);
            
            return material;
        }

        /// <summary>
        /// Built directly rather than from loadGenericSolid. Air lets air flow, cannot be mined,
        /// and counts as background, which Tile.Build requires of the tile being built on.
        /// </summary>
        private Material loadAir()
        {
            return new Material()
            {
                textureColor = Color.Transparent,
                isBackground = true,
                airFlow = true,
                isMineable = false,
                name = "Air",
                heatResistancy = 50,
                heatCapacity = 5
            };
        }

        /// <summary>
        /// A see-through obstacle that still lets air flow. textureColor is assigned twice, and the
        /// final White is the value kept.
        /// </summary>
        private Material loadGrill()
        {
            Material material = new Material();
            material.hp = 50;
            material.textureColor = Color.Transparent;
            material.isBackground = false;
            material.airFlow = true;

            material.texture = texture;

            material.sourceRectangle = place(0, 1);
            material.isObstacle = true;
            material.textureColor = Color.White;

            material.name = "Grill";
            material.recipe = "StickStick#StickStick";

            return material;
        }

        /// <summary>
        /// Shared base for solid blocks: 100 hp, obstacle, opaque, water-blocking, heat resistance
        /// 500 and capacity 10. Callers copy it and override only what differs.
        /// </summary>
        private Material loadGenericSolid()
        {
            Material material = new Material();
            material.hp = 100;

            material.isObstacle = true;
            material.isOpaque = true;
            material.heatResistancy = 500;
            material.heatCapacity = 10;
            material.textureColor = Color.Gray;

            material.blockWater = true;

            return material;
        }
        /// <summary>
        /// Not mineable, so Tile.Attack, Dig, Destroy and the Hp setter all leave an Adminium tile
        /// untouched.
        /// </summary>
        private Material loadAdminium()
        {
            Material material = loadGenericSolid();
            material.isMineable = false;
            material.textureColor = Color.Black;
            material.heatResistancy = 10000000000;
            material.name = "Adminium";
            return material;
        }

        /// <summary>
        /// Starts from Adminium, so it is still unmineable, an obstacle and water-blocking. It
        /// differs in being see-through, with zero heat resistance and a very large heat capacity.
        /// </summary>
        private Material loadAdminiumTransparent()
        {
            Material material = loadAdminium();

            material.isMineable = false;
            material.isOpaque = false;
            material.textureColor = Color.Transparent;
            material.heatResistancy = 0;
            material.heatCapacity = 10000000000;
            material.name = "Adminium 2";

            return material;
        }

        /// <summary>
        /// Later assignments win: the sheet cell and White replace the Chocolate tint.
        /// colorBackground is what Tile.Build copies onto a tile when dirt is placed there.
        /// </summary>
        private Material loadDirt()
        {
            Material material = loadGenericSolid();

            material.textureColor = Color.Chocolate;
            material.heatResistancy = 5000;
            material.heatCapacity = 50;

            material.texture = texture;
            material.textureColor = Color.White;
            material.sourceRectangle = place(7, 1);
            material.colorBackground = new Color(53, 37, 25);

            material.name = "Dirt";

            return material;
        }

        /// <summary>
        /// Dirt's stats with a different sprite. Digging it yields Dirt, read from the Dirt
        /// property, which is already loaded at this point.
        /// </summary>
        private Material loadGrass()
        {
            Material material = loadDirt();

            material.sourceRectangle = place(8, 1);

            material.name = "Grass";
            material.materialDig = Dirt;
            return material;
        }
        private Material loadSand()
        {
            Material material = loadGenericSolid();

            material.heatResistancy = 5000;
            material.heatCapacity = 100;
            material.isObstacle = true;
            material.isOpaque = true;

            material.texture = texture;
            material.textureColor = Color.White;
            material.sourceRectangle = place(5, 1);
            material.colorBackground = new Color(185, 177, 134);

            material.name = "Sand";

            return material;
        }

        /// <summary>
        /// A non-obstacle liquid with light 50. Tile and LightSystem cap a tile's light value at
        /// its material's light, and lower values are brighter there, so lava tiles stay lit.
        /// </summary>
        private Material loadLava()
        {
            Material material = new Material();
            material.heatResistancy = 20;
            material.heatCapacity = 10;
            material.isObstacle = false;
            material.textureColor = new Color(240, 56, 0, 200);

            material.name = "Lava";
            material.light = 50;

            material.isMineable = false;
            material.isOpaque = false;
            material.isLiquid = true;
            material.isLadder = true;

            return material;
        }

        /// <summary>
        /// hp 200 and hardness 9. Tile.Attack subtracts hardness from each hit, so a hit of at
        /// least 10 is needed to do any damage. Digging drops CobbleStone.
        /// </summary>
        private Material loadStone()
        {
            Material material = loadGenericSolid();

            material.hp = 200;
            material.hardness = 9;

            material.heatResistancy = 5000;
            material.heatCapacity = 150;
                
            
            material.textureColor = new Color(100, 100, 100);
            material.colorBackground = new Color(50, 50, 50);
            material.name = "Stone";
            material.materialDig = CobbleStone;

            material.texture = texture;
            material.textureColor = Color.White;
            material.sourceRectangle = place(6, 1);
            

            return material;
        }

        /// <summary>
        /// A copy of Stone with its own sprite that drops itself. The Stone stats, including
        /// hardness 9, carry over.
        /// </summary>
        private Material loadCobbleStone()
        {
            Material material = loadStone();
            material.sourceRectangle = place(6, 2);
            material.materialDig = material;
            material.name = "Cobble Stone";

            return material;
        }

        /// <summary>
        /// Another Stone copy that drops itself. Its name comes from the property name assigned in
        /// LoadContent.
        /// </summary>
        private Material loadCoal()
        {
            Material material = loadStone();
            material.materialDig = material;
            material.sourceRectangle = place(1, 2);

            return material;
        }

        /// <summary>
        /// A Flammable rather than a plain Material. Its rectangle (85, 43) is the same cell as
        /// place(2, 1).
        /// </summary>
        private Material loadLog()
        {
            Flammable material = new Flammable();
            material.hp = 200;
            material.texture = texture;
            material.textureColor = Color.Brown;
            material.heatResistancy = 200;
            material.heatCapacity = 30;

            material.sourceRectangle = new Rectangle(85, 43, 40, 40);

            return material;
        }

        /// <summary>
        /// Flammable, with recipe string "Log" and recipeAmount 4. Its rectangle (169, 43) is
        /// place(4, 1).
        /// </summary>
        private Material loadWood()
        {
            Flammable material = new Flammable();
            material.texture = texture;
            material.textureColor = Color.White;
            material.heatResistancy = 50;
            material.heatCapacity = 30;

            material.sourceRectangle = new Rectangle(169, 43, 40, 40);

            material.recipe = "Log";
            material.recipeAmount = 4;

            material.isObstacle = true;
            material.isOpaque = true;

            return material;
        }

        /// <summary>
        /// Built from a fresh Leaves material and then made see-through. OnDestroy is cleared, so
        /// breaking this variant never drops a Tree item.
        /// </summary>
        private Material loadLeavesTransparent()
        {
            Material material = loadLeaves();

            material.isOpaque = false;
            material.materialDig = LeavesTransparent;
            material.name = "Leaves 2";
            material.OnDestroy = null;
            return material;
        }

        private Material loadLeaves()
        {
            Flammable material = new Flammable();
            material.texture = texture;

            material.textureColor = new Color(0, 128, 0, 200);
            material.hp = 30;
            material.isOpaque = true;

            material.name = "Leaves";
            material.heatResistancy = 250;
            material.heatCapacity = 1;
            // Same cell as place(3, 1).
            material.sourceRectangle = new Rectangle(127, 43, 40, 40);

            // random.Next() % 100 drops an item only on 91 to 99, so about 9 in 100 destroyed leaf
            // tiles that are not burning drop one. The MobileItem is built from the tile, and its
            // item is then replaced with the factory's Tree. Tile.Dig calls this before turning
            // the tile to Air.
            material.OnDestroy = (tile) => 
            {
                if (random.Next() % 100 > 90 && !tile.onFire)
                {
                    MobileItem item = new MobileItem(tile);
                    item.item = itemsFactory.Tree;
                }
            };

            return material;
        }
        private Material loadWool()
        {
            Flammable material = new Flammable();
            material.texture = texture;
            material.textureColor = Color.White;

            material.hp = 30;
            material.isOpaque = true;
            material.isObstacle = true;

            material.name = "Wool";
            material.heatResistancy = 14250;
            material.heatCapacity = 1;
            // Same cell as place(2, 2).
            material.sourceRectangle = new Rectangle(85, 85, 40, 40);
            return material;
        }


        /// <summary>
        /// Starts as Stone, so it keeps hp 200, hardness 9 and the CobbleStone drop. It is not an
        /// obstacle, lets water through, is flagged as a left slope, and copies Air's background
        /// color.
        /// </summary>
        private Material loadLeftStairs()
        {
            Material material = loadStone();

            material.isObstacle = false;

            material.texture = texture;
            material.colorBackground = Air.colorBackground;

            material.sourceRectangle = place(6, 0);
            material.name = "Stairs";
            material.recipe = "nullStone#StoneStone";

            material.isLeftSlope = true;

            material.blockWater = false;
            return material;
        }
        /// <summary>
        /// Mirror of LeftStairs: it clears the left-slope flag, sets the right one, and uses the
        /// sprite two cells along. Its recipe is the left recipe with the first row reversed.
        /// </summary>
        private Material loadRightStairs()
        {
            Material material = loadLeftStairs();

            material.isLeftSlope = false;
            material.isRightSlope = true;

            material.sourceRectangle = place(8, 0);
            material.recipe = "Stonenull#StoneStone";
            material.blockWater = false;
            return material;
        }

        /// <summary>
        /// Keeps the generic solid flags except opacity, so it blocks movement and water but lets
        /// light pass in LightSystem. Alpha 120 of 255 makes the tint partly transparent.
        /// </summary>
        private Material loadGlass()
        {
            Material material = loadGenericSolid();

            material.hp = 200;

            material.isOpaque = false;
            material.heatResistancy = 5000;
            material.heatCapacity = 50;
            material.textureColor = Color.LightBlue;
            material.textureColor.A = 120;

            material.texture = texture;
            material.sourceRectangle = place(3, 0);
            material.name = "Glass";

            return material;
        }

        /// <summary>
        /// A Meltable whose meltingHeat is 500 and whose meltTo is LiquidIron, which must be loaded
        /// before this.
        /// </summary>
        private Material loadOreIron()
        {
            return new Meltable()
            {
                hp = 400,
                textureColor = Color.White,
                name = "Iron ore",

                texture = texture,
                sourceRectangle = place(1, 1),

                isObstacle = true,
                isOpaque = true,

                hardness = 15,
                meltingHeat = 500,
                meltTo = LiquidIron

            };
        }

        /// <summary>
        /// crystalizeHeat 400 and density 10. The first textureColor is replaced by Yellow.
        /// crystalizeTo reads Iron before Iron is loaded, and LoadContent sets it again afterwards.
        /// </summary>
        private Material loadLiquidIron()
        {
            Liquid material = new Liquid();

            material.heatResistancy = 20;
            material.heatCapacity = 10;
            material.isObstacle = false;
            material.textureColor = new Color(240, 56, 0, 200);
            material.textureColor = Color.Yellow;

            material.name = "Liquid Iron";
            material.light = 40;

            material.isLiquid = true;
            material.isMineable = false;
            material.isOpaque = false;
            material.isLadder = true;

            material.crystalizeHeat = 400;
            material.crystalizeTo = Iron;
            material.density = 10;

            return material;
        }
        /// <summary>
        /// Reuses Stone, so it keeps Stone's CobbleStone drop. Its heatResistancy of 0.05 sits far
        /// below the 5000 of the other solids.
        /// </summary>
        private Material loadIron()
        {
            Material material = loadStone();

            material.hp = 400;

            material.heatResistancy = 0.05f;
            material.heatCapacity = 50;
            material.textureColor = Color.LightSlateGray;
            material.name = "Iron";

            material.texture = texture;
            material.sourceRectangle = place(4, 0);

            material.isObstacle = true;
            material.isOpaque = true;

            material.hardness = 15;

            return material;
        }

        /// <summary>
        /// A climbable, air-flowing tile with recipeAmount 6. It does not start from
        /// loadGenericSolid, so none of the solid flags are set here.
        /// </summary>
        private Material loadLadder()
        {
            Material material = new Material();
            material.hp = 50;
            material.textureColor = Color.DarkOliveGreen;

            material.texture = texture;
            material.sourceRectangle = place(5, 0);
            material.isLadder = true;

            material.heatResistancy = 50;
            material.heatCapacity = 10;

            material.name = "Ladder";

            material.recipe = "SticknullStick#StickStickStick#SticknullStick";
            material.recipeAmount = 6;
            material.airFlow = true;
            return material;
        }
    }
}
