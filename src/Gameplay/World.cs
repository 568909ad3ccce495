/*
 * Runs one game map: it owns the tile grid, the entity lists, the camera and the player, and
 * drives them each frame. Update lets the player controller act, marks the mouse as used when it
 * points beyond the player's reach, and advances a fixed-step ticker that fires Tick once it
 * passes one second. It then applies queued entity additions and removals, updates entities and
 * the grid, and recentres the camera on the player. A world is built either fresh from the Options
 * service or from save data, where entities are recreated by type name through reflection. Both
 * paths call Initialize first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Squares.Helper;

namespace Squares.Gameplay
{
    public class World : SObject
    {
        #region Properties

        /// <summary>
        /// Both constructors hand this to the player, and Update runs it before anything else.
        /// </summary>
        PlayerController controller;
        public Factory.Materials materials;
        public Factory.ItemsFactory items;

        /// <summary>
        /// game object
        /// </summary>
        public Game Game { get; private set; }
        public Camera Camera { get; private set; }

        /// <summary>
        /// Holds pending removals, which are applied after pending additions at the start of
        /// UpdateEntities, so an entity queued in both lists in one frame ends up removed.
        /// </summary>
        public List<Entity> entitiesOld;
        public List<Entity> entitiesNew;
        /// <summary>
        /// Kept sorted by ascending updateOrder, which is also the order for Update, Tick and Draw.
        /// </summary>
        public List<Entity> entities;
        public List<Vehicle> vehicles;

        Entity _activeEntity;
        public Entity activeEntity
        {
            get { return _activeEntity; }
            set
            {
                _activeEntity = value;
            }
        }
        public Player player { get; set; }

        public int tileSize { get; set; }
        public Vector2 gravity { get; set; }

        public Grid grid { get; set; }

        public bool Pause { get; set; }
        public SVector RelativeMousePosition { get { 
            return Camera.Unproject(input.MousePosition); } }

        private int x;
        private int y;

        //Access to mouse
        public Input input;

        public Gui.WorldManager Manager
        {
            get;
            private set;
        }

        #endregion

        public World(Gui.WorldManager manager)
        {
            Game = manager.Game;
            Manager = manager;
            Initialize();

            NewWorld();
        }

        private void NewWorld()
        {
            Options o = Game.Services.GetService(typeof(Options)) as Options;
            x = o.MapSize.X;
            y = o.MapSize.Y;

            grid = new Grid(this, x, y);
            grid.drawMode = Grid.DrawMode.SemiTemperature;

            Player p = new Player(this);
            
            player = p;
            if(o.GiveTestItems)
                p.AddDebugItems();
            p.Controller = controller;

            Pause = false;
        }

        public World(Gui.WorldManager manager, Save.WorldSaveData save)
        {
            Game = manager.Game;
            Manager = manager;
            Initialize();

            //load tiles
            grid = new Grid(this, save.grid);
            Entity en;
            
            foreach (var e in save.entities)
            {
                // Each saved entity type needs a public constructor taking a single World
                // argument; an entry without one is skipped.
                var c = System.Type.GetType(e.type).GetConstructor(new System.Type[]{this.GetType()});
                if (c == null)
                    continue;
                en = c.Invoke(new object[]{this}) as Entity;
                en.Load(e);
                

                // Save writes the player first, so the first Player loaded is the saved one.
                if (player == null)
                    player = en as Player;
            }

            // Update reads player.TileHead every frame, so a save without a Player is rejected
            // here.
            if (player == null)
                throw new System.Exception();

            player.Controller = controller;
        }

        public void Load(Save.WorldSaveData save)
        {
        }

        
        

        /// <summary>
        /// Both constructors call this before building anything. items must be set before an
        /// Inventory is rebuilt from save data, because that constructor looks items up by name in
        /// world.items.
        /// </summary>
        public override void Initialize()
        {
            Camera = new Camera(Game);
            input = Game.Services.GetService(typeof(Input)) as Input;
            materials = Gameplay.Factory.Materials.GetService(Game);
            items = Gameplay.Factory.ItemsFactory.GetService(Game);

            tileSize = 40;
            gravity = new Vector2(0, 0.3f);
            entities = new List<Entity>();
            entitiesNew = new List<Entity>();
            entitiesOld = new List<Entity>();
            vehicles = new List<Vehicle>();

            Initialized = true;

            controller = new PlayerController(this);
        }

        void UpdateEntities()
        {
            #region Add entities

            bool append;
            // Inserts each new entity after the last entity with a lower or equal updateOrder,
            // keeping the list sorted; equal orders go after existing ones.
            foreach(Entity e in entitiesNew)
            {
                // Take entities with updateOrder 1, 2, 2, 5. A new entity of order 2 fails the
                // tail check because 5 > 2, the backward scan stops at index 2, and it is inserted
                // at index 3. An entity of order 0 matches nothing and goes to the front.
                if (entities.Count == 0)
                    entities.Add(e);
                else if (entities[entities.Count - 1].updateOrder <= e.updateOrder)
                    entities.Add(e);
                else
                {
                    append = false;
                    for (int i = entities.Count - 1; i >= 0; i--)
                        if (entities[i].updateOrder <= e.updateOrder)
                        {
                            entities.Insert(i + 1, e);
                            append = true;
                            break;
                        }
                    if (!append)
                        entities.Insert(0, e);
                }
            }
            entitiesNew.Clear();

            foreach (Entity e in entitiesOld)
                entities.Remove(e);
            entitiesOld.Clear();

            #endregion
            #region Find mouse over

            // Subtracting Camera.Focus turns the screen mouse position into world space. Entities
            // are tested in list order, and only the first hit becomes activeEntity and gets the
            // press callbacks. Clearing MouseReady marks the mouse as used. Nothing is tested when
            // MouseReady is already false, for example after the reach check in Update.
            activeEntity = null;
            if (input.MouseReady)
                foreach(Entity e in entities)
                    if (e.place.Contains(input.MousePosition - Camera.Focus))
                    {
                        activeEntity = e;
                        if (input.IsMouseDownL)
                            e.OnPressedL();
                        if (input.IsMousePressedR)
                            e.OnClickedR();
                        input.MouseReady = false;

                        break;
                    }
            #endregion

            foreach(Entity e in entities)
                e.Update(input);
        }

        public override void Update()
        {
            controller.Update();

            //check rendering
            var mouseTile = grid.FromPosition(RelativeMousePosition, true);
            var headTile = player.TileHead;
            var line = grid.RenderLine(headTile, mouseTile);

            // The mouse is out of reach unless its tile is near the render line from the player's
            // head and within 4 tiles of the head on both axes. With the head at (10, 10), a mouse
            // tile at (15, 10) fails because 15 > 14.
            if (!mouseTile.isNear(line) || 
                mouseTile.x < headTile.x - 4 ||
                mouseTile.x > headTile.x + 4 || 
                mouseTile.y < headTile.y - 4 || 
                mouseTile.y > headTile.y + 4
               )
            {
                input.MouseReady = false;
            }

            // The ticker advances a fixed 16 ms per Update call, not by elapsed real time. After
            // 62 calls it holds 992 ms, so Tick fires on the 63rd call at 1008 ms, and Tick resets
            // it to zero, dropping the extra 8 ms.
            ticker += TimeSpan.FromMilliseconds(16);
            if (ticker > TimeSpan.FromSeconds(1))
                Tick();

            UpdateEntities();
            grid.Update();
            FocusCamera();
        }

        TimeSpan ticker = TimeSpan.Zero;

        /// <summary>
        /// PlayerHud shows this object's text: the hovered entity if there is one, otherwise the
        /// grid's active object.
        /// </summary>
        public object active
        {
            get
            {
                if (activeEntity != null)
                    return activeEntity;
                return grid.active;
            }
        }

        private void Tick()
        {
            foreach (Entity e in entities)
                e.Tick();

            grid.Tick();

            ticker = TimeSpan.Zero;
        }

        public override void Draw()
        {
            Camera.Begin();

            grid.BeforeEntitiesDraw();

            foreach(Entity e in entities)
                e.Draw(Camera);

            // The hovered entity gets a translucent white overlay, drawn after all entities and
            // before the grid's second pass.
            if (activeEntity != null)
                Camera.Draw(null, activeEntity.place, new Color(1, 1, 1, 0.2f));

            grid.AfterEntitiesDraw();

            Camera.End();
        }

        /// <summary>
        /// Focus is the world-to-screen offset. With the viewport centre at (400, 300) and the
        /// player centred at (1000, 500), Focus becomes (-600, -200), and the hit test in
        /// UpdateEntities maps screen (400, 300) back to (1000, 500). Without a player, Focus is
        /// just the viewport centre.
        /// </summary>
        private void FocusCamera()
        {
            Camera.Focus = Camera.Viewport.Center;

            if (player != null)
                Camera.Focus -= player.place.Center;
        }

        /// <summary>
        /// Scans every tile from the one under the entity's upper-left corner to the one under its
        /// bottom-right, column by column. The first obstacle tile whose placeMax overlaps the
        /// entity is reported through r. If there is none, r is SRectangle.Zero and the result is
        /// false.
        /// </summary>
        public bool CheckCollisions(Entity entity, out SRectangle r)
        {
            var upperLeft = grid.FromPosition(entity.place.UpperLeft, true);
            var bottomRight = grid.FromPosition(entity.place.BottomRight, true);

            for (int i = upperLeft.x; i <= bottomRight.x; i ++)
                for (int j = upperLeft.y; j <= bottomRight.y; j ++)
                {
                    var b = grid[i, j];
                    if (b.material.isObstacle &&
                        entity.place.Intersects(b.placeMax)
                        )
                    {
                        r = b.placeMax;
                        return true;
                    }
                }
            r = SRectangle.Zero;
            return false;
        }

        /// <param name="entity">entity</param>
        /// <returns>item</returns>
        public MobileItem GetCollidingItem(Entity entity)
        {
            // Each MobileItem's rectangle is shrunk by a negative Inflate before the test, so
            // touching the edge is not enough. The first hit is queued in entitiesOld, which takes
            // it out at the next UpdateEntities, and it is returned. Each call yields at most one
            // item.
            foreach (Entity e in entities)
            {
                var m = e as MobileItem;
                if (m != null)
                {
                    var r = e.place;
                    r.Inflate(-10, -5);
                    if (r.Intersects(entity.place))
                    {
                        entitiesOld.Add(m);
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the whole map to map.png at 4 pixels per tile. Entities are first drawn at full
        /// scale into their own target with Focus zeroed, so world coordinates land on target
        /// pixels. Tiles, that entity layer stretched to c.Viewport, and a darkness layer then go
        /// into the final target. For a 200 by 100 grid the file is 800 by 400 pixels and the
        /// entity target is 8000 by 4000. The focus is restored at the end.
        /// </summary>
        public void GeneratePng()
        {
            //gpu memory devices
            var g = Game.GraphicsDevice;

            //scale up png
            int s = 4;

            //render target
            var t = Camera.CreateRenderTarget2D(g, grid.width * s, grid.height * s, 0, SurfaceFormat.Color);
            

            var c = Camera;
            SVector cameraFocus = c.Focus;
            c.Focus = SVector.Zero;

            //rendering entities
            var r = Camera.CreateRenderTarget2D(g, grid.width * tileSize, grid.height * tileSize, 0, SurfaceFormat.Color);
            g.SetRenderTarget(r);
            g.Clear(Color.Transparent);

            c.Begin();
            foreach (Entity e in entities)
                e.Draw(c);
            c.End();

            //render tiles
            g.SetRenderTarget(null);
            g.SetRenderTarget(t);
            c.Begin();
            c.Draw(null, c.Viewport, Color.SkyBlue);

            //back
            for (int i = 0; i < grid.width; i ++)
            {
                for (int j = 0; j < grid.height; j ++)
                {
                    var b = grid[i, j];
                    var m = b.material;

                    // Each tile is painted with its background colour first, then with its
                    // material texture tinted by textureColor.
                    c.Draw(null, new SRectangle(i * s, j * s, s, s), m.sourceRectangle, b.colorBackground);

                    c.Draw(m.texture, new SRectangle(i * s, j * s, s, s), m.sourceRectangle, m.textureColor);
                }
            }

            c.Draw(r, c.Viewport, Color.White);

            //darkness
            for (int i = 0; i < grid.width; i++)
            {
                for (int j = 0; j < grid.height; j ++)
                {
                    var b = grid[i, j];
                    // The tile's CurrentLight becomes the alpha of a black square, so a larger
                    // value draws darker.
                    c.Draw(null, 
                        new SRectangle(i * s, j * s, s, s),  
                        new Color(0, 0, 0, (int)b.CurrentLight));
                }
            }

            
            c.End();
            g.SetRenderTarget(null);
            // Restores the back buffer before saving the image.
            //png
            using (var f = System.IO.File.Create("map.png"))
                t.SaveAsPng(f, t.Width, t.Height);
            t.Dispose();
            r.Dispose();
            c.Focus = cameraFocus;
        }

        public Save.WorldSaveData Save()
        {
            Save.WorldSaveData s = new Save.WorldSaveData();

            // The loading constructor rebuilds the grid from save.grid before it creates any
            // entity.
            s.grid = grid.Save();

            // The player goes first, so it is loaded before the devices whose Refresh hooks it.
            s.entities.Add(player.Save());
            foreach (Entity e in entities)
                if (e != player)
                    s.entities.Add(e.Save());

            return s;
        }
    }
}
