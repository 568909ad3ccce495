/*
 * Keeps the rectangular array of tiles for a world and drives its per-frame logic, drawing and
 * saving, with WaterSystem holding the liquid simulation beside it. Grid builds its tiles either
 * fresh, by filling them with Air and running MapFactory, or from GridSaveData; both paths add one
 * DirectionalLight at tile (1,0). Each Update turns the mouse into an active tile and raises press
 * events, exchanges heat between neighbours around the visible area, then updates lights and
 * water. Tick advances boiling and per-material logic over the interior. Drawing is split into two
 * passes so entities can be drawn between the tiles and the water and darkness overlays.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper;
using Squares.Save;
using Squares.Gameplay.Entities.Devices;
using Squares.Gameplay.Factory;
using Squares.Gameplay.Map;
using DirectionalLight = Squares.Gameplay.Entities.Devices.DirectionalLight;

namespace Squares.Gameplay
{
    public class Grid : SObject
    {
        /// <summary>
        /// Picks an extra overlay for BeforeEntitiesDraw, where SemiTemperature adds a temperature
        /// tint over each tile's background.
        /// </summary>
        public enum DrawMode
        {
            Normal,
            Temperature, 
            SemiTemperature
        }

        public delegate void TileAction(Tile c);

        #region Events

        public event TileEventHandler ActiveChanged;
        public event TileEventHandler PressedL;
        public event TileEventHandler PressedM;
        public event TileEventHandler PressedR;

        #endregion Events

        #region Private Fields

        /// <summary>
        /// Semi-transparent blue (alpha 0.9) drawn over tiles holding more than 0.05 water in
        /// AfterEntitiesDraw.
        /// </summary>
        private static readonly Color waterColor = new Color(0.1960784f, 0.1960784f, 0.6745098f, 0.9f);
        /// <summary>
        /// Used only by AirFlow for its random temperature swaps; Initialize replaces it with a new
        /// instance.
        /// </summary>
        private Random random = new Random();

        /// <summary>
        /// логика освещения блоков
        /// </summary>
        private LightSystem lights;

        /// <summary>
        /// логика жидкостей
        /// </summary>
        private WaterSystem waterSystem;

        /// <summary>
        /// Sprite sheet loaded by both construction paths; selectionSource picks the cursor frame
        /// drawn over the active tile.
        /// </summary>
        private Texture2D selectionTexture;

        /// <summary>
        /// массив блоков на поле
        /// </summary>
        private Tile[,] tiles;

        /// <summary>
        /// рамка курсора
        /// </summary>
        private Rectangle selectionSource = new Rectangle(85, 1, 40, 40);

        #endregion Private Fields

        #region Public Fields

        /// <summary>
        /// ширина поля в блоках
        /// </summary>
        public readonly int width;

        /// <summary>
        /// высота поля в блоках
        /// </summary>
        public readonly int height;

        #endregion Public Fields

        #region Constructors

        /// <summary>
        /// width and height must be set before Initialize, which sizes the tile array from them,
        /// and lights must exist because Initialize adds a light source to it.
        /// </summary>
        public Grid(World world, int x, int y)
        {
            this.world = world;

            lights = new LightSystem(this); // логика освещения
            waterSystem = new WaterSystem(this);

            width = x;
            height = y;

            Initialize();
        }

        /// <summary>
        /// Restores a grid without calling Initialize, so no map is generated and drawMode keeps
        /// its default, Normal. save.tiles must be at least width by height.
        /// </summary>
        public Grid(World world, GridSaveData save)
        {
            this.world = world;

            lights = new LightSystem(this); // логика освещения
            waterSystem = new WaterSystem(this);

            width = save.width;
            height = save.height;

            tiles = new Tile[width, height];
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    tiles[i, j] = new Tile(this, save.tiles[i,j]);
                }
            }

            // Same light source Initialize adds, so a loaded grid is lit the same way as a
            // generated one.
            lights.AddLightSource(new DirectionalLight(world.Game) { tile = this[1,0] });

            selectionTexture = world.Game.Content.Load<Texture2D>("images/sheetMaterials");
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Side of one tile in world units, used to convert between tile indices and positions.
        /// </summary>
        public int tileSize
        {
            get { return world.tileSize; }
        }

        public World world { get; set; }

        public DrawMode drawMode { get; set; }

        /// <summary>
        /// материалы (для draw)
        /// </summary>
        public Materials materials
        {
            get { return world.materials; }
        }

        /// <summary>
        /// логика освещения
        /// </summary>
        public LightSystem Lights
        {
            get { return lights; }
        }

        public WaterSystem Water
        {
            get { return waterSystem; }
        }

        /// <summary>
        /// для проецирования координат блока на позицию рисования
        /// </summary>
        public Camera painter
        {
            get { return world.Camera; }
        }

        public Tile[,] Tiles
        {
            get { return tiles; }
        }

        /// <summary>
        /// Returns null for any coordinate off the grid instead of throwing; GetSurroundingTiles
        /// and MapFactory.FillMap depend on this, while code that indexes tiles directly must stay
        /// in range itself.
        /// </summary>
        public Tile this[int x, int y]
        {
            get 
            {
                if (x < 0 || y < 0 || x >= width || y >= height)
                {
                    return null;
                }

                return tiles[x, y];
            }
            
        }

        /// <summary>
        /// текущий блок
        /// </summary>
        public Tile active { get; private set; }

        /// <summary>
        /// предыдущий блок
        /// </summary>
        public Tile activeOld { get; private set; }

        /// <summary>
        /// Верхний левый блок видимой области
        /// </summary>
        public Tile TileLeftUpper
        {
            get
            {
                // Looks up the world point one tile beyond the screen's top-left corner so a
                // partly visible edge tile is included; the clamped lookup keeps the result inside
                // the grid, so it is never null.
                return this.FromPosition(painter.Unproject(-tileSize, -tileSize), true);
            }
        }

        /// <summary>
        /// Правый нижний блок видимой области
        /// </summary>
        public Tile TileRightBottom
        {
            get
            {
                // Same as TileLeftUpper for the bottom-right corner, one tile past the viewport,
                // clamped to the grid.
                return this.FromPosition(painter.Unproject(world.Camera.Viewport.BottomRight + SVector.One * tileSize), true);
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Возвращает блоки, окружающие указанный
        /// </summary>
        /// <param name="focusTile">Стержневой блок</param>
        /// <param name="radius">Радиус</param>
        /// <param name="getContained">Получать окруженные блоки, т.е. не по краям окружности</param>
        /// <returns>Список блоков, растущих от focusTile</returns>
        public List<Tile> GetSurroundingTiles(Tile focusTile, int radius, bool getContained)
        {
            // Works on the square of side 2 * radius + 1 centred on focusTile. With getContained
            // false only the square's border ring is taken, so radius 1 gives 8 tiles. With true,
            // a tile is taken only when both its column and its row differ from focusTile's, so
            // radius 1 gives the 4 diagonal tiles. Positions past the grid edge add null entries.
            List<Tile> tiles = new List<Tile>();

            int x0 = focusTile.x - radius;
            int x1 = focusTile.x + radius;
            int y0 = focusTile.y - radius;
            int y1 = focusTile.y + radius;

            for (int p = x0; p <= x1; p++)
            {
                for (int q = y0; q <= y1; q++)
                {
                    if (!getContained)
                    {
                        if (p == x0 || p == x1 || q == y0 || q == y1)
                            tiles.Add(this[p, q]);
                    }
                    else
                    {
                        if (focusTile.x != p && focusTile.y != q)
                            tiles.Add(this[p, q]);
                    }
                }
            }
            
            return tiles;
        }

        /// <summary>
        /// Получить блок по его координатам в мире
        /// </summary>
        public Tile FromPosition(SVector position, bool safe)
        {
            // Integer division truncates toward zero, so a negative coordinate is moved one tile
            // lower: X = -10 with tileSize 40 gives 0, then -1. With safe set, the result is
            // clamped to the grid; without it, off-grid positions give null.
            int x, y;

            x = position.X / tileSize;
            y = position.Y / tileSize;

            if (position.X < 0)
                x--;

            if (position.Y < 0)
                y--;

            if (safe)
            {
                if (x < 0)
                    x = 0;
                if (y < 0)
                    y = 0;

                if (x >= width)
                    x = width - 1;
                if (y >= height)
                    y = height -1;

            }

            return this[x, y];
        }

        /// <summary>
        /// Отдает указатель на верхний правый блок, добираясь к которому мы не встретили препятствий
        /// </summary>
        /// <param name="b"> - нижний левый блок (b - begin)</param>
        /// <param name="e"> - верхний правый блок (e - end)</param>
        public Tile RenderLine(SVector b, SVector e)
        {
            // Both ends are clamped into the grid first, because the tile overload indexes the
            // array directly.
            return RenderLine(FromPosition(b,true), FromPosition(e,true));
        }

        /// <summary>
        /// Отдает указатель на верхний правый блок, добираясь к которому мы не встретили препятствий
        /// </summary>
        /// <param name="b"> - нижний левый блок (b - begin)</param>
        /// <param name="e"> - верхний правый блок (e - end)</param>
        public Tile RenderLine(Tile b, Tile e)
        {
            // Walks from b toward e and returns the first obstacle tile it meets, or e if there is
            // none. A straight line checks from b inclusive to e exclusive. Any other line steps
            // one tile at a time along its longer axis, checking each tile after b up to and
            // including e. Both tiles must lie on the grid.
            int x0 = b.x;
            int y0 = b.y;
            int x1 = e.x;
            int y1 = e.y;

            int x;
            int y;
            
            #region ровная линия
            // случай прямого рендера для экономии ресурсов
            if (x0 == x1 || y0 == y1)
            {
                if (x0 > x1) { for (x = x0; x > x1; x--) { if (tiles[x, y0].material.isObstacle) { return this[x, y0]; } } }
                else if (x0 < x1) { for (x = x0; x < x1; x++) { if (tiles[x, y0].material.isObstacle) { return this[x, y0]; } } }
                else if (y0 > y1) { for (y = y0; y > y1; y--) { if (tiles[x0, y].material.isObstacle) { return this[x0, y]; } } }
                else if (y0 < y1) { for (y = y0; y < y1; y++) { if (tiles[x0, y].material.isObstacle) { return this[x0, y]; } } }

                return e;
            }
            #endregion ровная линия

            // true - более длинный. этого мы наклонные линии при расчете увеличиваем (как бы растягиваем)
            bool steep = Math.Abs(y1 - y0) > Math.Abs(x1 - x0);

            // For steep lines the axes are swapped, so the loop always advances x by exactly one.
            // Lookups swap the coordinates back.
            if (steep)
            {
                #region swap

                int temp;

                temp = x0;
                x0 = y0;
                y0 = temp;

                temp = x1;
                x1 = y1;
                y1 = temp;

                #endregion swap
            }

            // These deltas are taken after the swap, so deltaX is the longer span and deltaY the
            // shorter.
            int deltaX = Math.Abs(x1 - x0);
            int deltaY = Math.Abs(y1 - y0);

            int error = 0;
           
            int x_put = x0;
            int y_put = y0;

            int x_step = 0;
            int y_step = 0;
           
            if (x0 < x1) { x_step = 1; }
            else if (x0 > x1){ x_step = -1; }

            if (y0 < y1)
            {
                y_step = 1;
            }
            else if (y0 > y1)
            {
                y_step = -1;
            }           
            
            // Both coordinates differ here because straight lines have already returned, so x_step
            // is never 0 and the loop reaches x1.
            while (x_put != x1)
            {
                x_put += x_step;
                error += deltaY;

                // Integer line stepping: the minor coordinate advances once the accumulated error
                // reaches deltaX, so the trace ends on the target. For example, with deltaX 4 and
                // deltaY 2, y steps on the 2nd and 4th moves of x.
                if (error >= deltaX)
                {
                    y_put += y_step;
                    error -= deltaX;
                }

                #region rendering

                // In the steep case x_put holds the row and y_put the column, so the indices are
                // swapped back.
                if (steep)
                {
                    if(tiles[y_put, x_put].material.isObstacle)
                        return this[y_put, x_put];
                }
                else
                {
                    if (tiles[x_put, y_put].material.isObstacle)
                        return this[x_put, y_put];
                }

                #endregion rendering
            }

            return e;
        }

        /// <summary>
        /// Scans column x from row 1 downward and returns the row just above the first obstacle. It
        /// returns 0 when there is no obstacle in rows 1 to height - 2, and also when the obstacle
        /// sits at row 1; Trees treats 0 as no floor.
        /// </summary>
        public int GetFloorLevel(int x)
        {
            for (int i = 1; i < height - 1; i++)
            {
                if (tiles[x,i].material.isObstacle)
                {
                    return i - 1;
                }
            }

            return 0;
        }
        #endregion Public

        #region Protected Methods

        /// <summary>
        /// Вызывается Logic
        /// </summary>
        public override void Update()
        {
            // логика активации блоков
            if (world.input.MouseReady)
            {
                // This lookup is not clamped: a mouse outside the grid leaves active null, and a
                // press handler is then called with null.
                active = this.FromPosition(world.RelativeMousePosition, false);
                MouseButton press = world.input.PressedButton;
                MouseButton click = world.input.ClickedButton;

                // At most one press event fires per frame, checked in the order left, right,
                // middle. Each fires only when a handler is subscribed, and the player's work
                // animation plays only then.
                if (press == MouseButton.Left && PressedL != null)
                {
                    PressedL(active);
                    world.player.AnimateWork();
                }
                else if (press == MouseButton.Right && PressedR != null)
                {
                    PressedR(active);
                    world.player.AnimateWork();
                }
                else if (press == MouseButton.Middle && PressedM != null)
                {
                    PressedM(active);
                    world.player.AnimateWork();
                }

            }
            // мышки нету
            else
            {
                active = null;
            }

            // обновление активных
            if (active != activeOld)
            {
                // When the cursor leaves a tile, that tile's Hp is reset to its material's full hp
                // unless it is burning, so partial damage does not remain.
                if (activeOld != null)
                {
                    if (!activeOld.onFire)
                    {
                        activeOld.Hp = activeOld.material.hp;
                    }
                }
            }
            activeOld = active;

            // блоки за пределами видимости мы не обновляем (расчет света, расчет температуры)
            Tile tileStart = TileLeftUpper;
            // The visible range is widened by 50 tiles on each side, then clamped to 1 to width -
            // 2 and 1 to height - 2. This keeps every tile and neighbour that EnergyFlow touches
            // on the grid.
            int leftup_x = tileStart.x - 50;
            int leftup_y = tileStart.y - 50;

            tileStart = TileRightBottom;
            int rightdown_x = tileStart.x + 50;
            int rightdown_y = tileStart.y + 50;

            if (leftup_x < 1) { leftup_x = 1; }
            if (leftup_y < 1) { leftup_y = 1; }
            if (rightdown_x > width - 2) { rightdown_x = width - 2; }
            if (rightdown_y > height - 2) { rightdown_y = height - 2; }

            // Heat exchange runs first, then lights, then water, once per Update. Tiles outside
            // the widened range get no heat exchange.
            EnergyFlow(this[leftup_x, leftup_y], this[rightdown_x, rightdown_y]);
            lights.UpdateLights();
            waterSystem.UpdateWater();
        }

        /// <summary>
        /// Tile drawing is done in BeforeEntitiesDraw and AfterEntitiesDraw instead.
        /// </summary>
        public override void Draw()
        {
        }

        /// <summary>
        /// Runs boiling first, then each interior tile's material Tick; the outer row and column
        /// are skipped. Unlike Update, this covers the whole grid whatever the view.
        /// </summary>
        public void Tick()
        {
            waterSystem.Tick();
            for (int i = 1; i < width - 1; i++)
            {
                for (int j = 1; j < height - 1; j++)
                {
                    Tile tile = this[i, j];
                    tile.material.Tick(tile);
                }
            }
        }

        /// <summary>
        /// Отрисовка заднего фона (пока без свойств)
        /// </summary>
        public void BeforeEntitiesDraw()
        {
            // Both corners come from clamped lookups, so the loops below can index tiles directly.
            Tile tileStart = TileLeftUpper;
            Tile tileEnd = TileRightBottom;

            Camera cam = world.Camera;

            // A single SkyBlue rectangle spanning the visible tiles is drawn first, under all of
            // them.
            cam.Draw(null, new SRectangle(tileStart.placeMax.UpperLeft,
                new SVector(tileSize * (tileEnd.x - tileStart.x), 
                    tileSize * (tileEnd.y - tileStart.y))), Color.SkyBlue);

            // рисование блоков
            for (int i = tileStart.x; i <= tileEnd.x; i++)
            {
                for(int j = tileStart.y; j <= tileEnd.y; j++)
                {
                    Tile current = tiles[i,j];
                    Material material = current.material;

                    // Each tile is drawn in layers: background colour, an optional temperature
                    // tint, the material texture, then fire.
                    cam.Draw(null, new SRectangle(i * tileSize, j * tileSize, 
                        tileSize, tileSize), material.sourceRectangle, current.colorBackground);

                    if(drawMode == DrawMode.SemiTemperature)
                        painter.Draw(null, new SRectangle(i * tileSize, j * tileSize, tileSize, tileSize), 
                            material.sourceRectangle, tiles[i, j].temperatureColor);

                    SRectangle m = new SRectangle(i * tileSize, j * tileSize,
                        tileSize, tileSize);
                    // The material texture shrinks as the tile loses hp: with tileSize 40 and
                    // hpFraction 0.5, a = 0.5 * 40 / 3.5 = 5.7, truncated to 5, so the texture is
                    // drawn at 30 by 30 in the centre.
                    int a = (int)((1 - current.hpFraction) * tileSize / 3.5f);

                    m.Inflate(-a, -a);

                    cam.Draw(material.texture, m, material.sourceRectangle, material.textureColor);

                    if (current.onFire)
                    {
                        // The fire overlay comes from Iron's texture sheet at a fixed source
                        // rectangle, drawn over the full tile.
                        cam.Draw(materials.Iron.texture, new SRectangle(i * tileSize, j * tileSize,
                            tileSize, tileSize), new Rectangle(295, 1, 40, 40), Color.White);
                    }
                }
            }

            // The cursor frame is drawn last so it sits above all tiles.
            if (active != null)
            {
                painter.Draw(selectionTexture, active.place, selectionSource, Color.Blue);
            }
        }

        /// <summary>
        /// Draws over entities: water first, then darkness, for the same clamped visible range.
        /// </summary>
        public void AfterEntitiesDraw()
        {
            Tile tileStart = TileLeftUpper;
            Tile tileEnd = TileRightBottom;
            Camera cam = world.Camera;

            for (int i = tileStart.x; i <= tileEnd.x; i++)
            {
                for (int j = tileStart.y; j <= tileEnd.y; j++)
                {
                    Tile current = tiles[i, j];

                    #region water

                    // Tiles with 0.05 or less water are not drawn; the same threshold decides
                    // which tile is the surface.
                    if (current.waterMass > 0.05f)
                    {
                        SRectangle placeWater = new SRectangle(i * tileSize, j * tileSize,
                            tileSize, tileSize);

                        // A tile with no water above it is the surface, so its fill is drawn from
                        // the bottom, proportional to its mass.
                        if (current.TileUp.waterMass < 0.05f)
                        {
                            // With waterMass 0.5 and tileSize 40 the rectangle is 20 high and ends
                            // at the tile's bottom edge, so the lower half is blue. Tiles lying
                            // below the surface are drawn full.
                            placeWater.Height = (int)(current.waterMass * tileSize);
                            placeWater.Bottom = (j + 1) * tileSize;
                        }

                        // water
                        cam.Draw(null, placeWater, waterColor);
                    }

                    #endregion water
                    // lights
                    if (current.CurrentLight != 10)
                    {
                        // Any light value other than 10 draws a black rectangle whose alpha is
                        // that value cast to int.
                        cam.Draw(null, new SRectangle(i * tileSize, j * tileSize,
                            tileSize, tileSize), new Color(0, 0, 0, (int)current.CurrentLight));
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless a is at least as hot as b and both materials allow airflow. Then
        /// random.Next(100) passes only for 96 to 99, a 4% chance to swap the two temperatures.
        /// EnergyFlow passes a tile and the one above it, so a hotter tile sometimes trades its
        /// temperature upward.
        /// </summary>
        public void AirFlow(Tile a, Tile b)
        {
            if (a.HeatTemperature < b.HeatTemperature 
                || !a.material.airFlow)
            {
                return;
            }

            if(b.material.airFlow)
            {
                if (random.Next(100) > 95)
                    HeatFlip(a, b);
            }
        }

        /// <summary>
        /// Mirrors the save constructor: each tile's data is stored at the same index, along with
        /// both dimensions.
        /// </summary>
        public GridSaveData Save()
        {
            GridSaveData save = new GridSaveData();

            save.tiles = new TileSaveData[width, height];

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    save.tiles[i, j] = tiles[i, j].Save();
                }
            }

            save.width = width;
            save.height = height;

            return save;
        }

        #endregion Protected Methods

        #region Internal Methods

        /// <summary>
        /// The Air tiles must exist before MapFactory runs, because it only changes materials of
        /// existing tiles. Lava is heated after generation because the generator is what places
        /// lava.
        /// </summary>
        public override void Initialize()
        {
            random = new Random(); 

            tiles = new Tile[width, height];

            #region puttingVariables

            drawMode = DrawMode.Normal;

            #endregion puttingVariables

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // Each tile is created knowing its own coordinates and this grid.
                    tiles[i, j] = new Tile(materials.Air, i, j, this);
                }
            }

            new MapFactory(world).Generate(this);

            selectionTexture = world.Game.Content.Load<Texture2D>("images/sheetMaterials");

            #region LavaTemperatures // прогрев лавы

            // Every lava tile starts at 1500 degrees.
            foreach (Tile tile in tiles)
            {
                if (tile.material == materials.Lava)
                {
                    tile.HeatTemperature = 1500f;
                }
            }
            #endregion LavaTemperatures

            lights.AddLightSource(new DirectionalLight(world.Game) { tile = this[1, 0] });
        }

        /// <summary>
        /// Swaps the two temperatures, so the total heat of the pair is kept.
        /// </summary>
        private void HeatFlip(Tile a, Tile b)
        {
            float T = a.HeatTemperature;

            a.HeatTemperature = b.HeatTemperature;
            b.HeatTemperature = T;
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Each tile in the range, except the range's first row and column, is compared with its
        /// left and upper neighbours, so each adjacent pair is visited once per call. Pairs
        /// differing by 0.1 or less are skipped. Only vertical pairs also get the AirFlow chance.
        /// </summary>
        private void EnergyFlow(Tile from, Tile to)
        {
            for (int i = from.x + 1; i <= to.x; i++)
            {
                for (int j = from.y + 1; j <= to.y; j++)
                {
                    Tile cur = tiles[i, j];
                    Tile up = tiles[i, j - 1];
                    Tile left = tiles[i - 1, j];

                    if (MathHelper.Distance(cur.HeatTemperature, left.HeatTemperature) > 0.1)
                    {
                        Heat.EnergyFlow(cur, left);
                    }

                    if (MathHelper.Distance(cur.HeatTemperature, up.HeatTemperature) > 0.1)
                    {
                        Heat.EnergyFlow(cur, up);
                        AirFlow(cur, up);
                    }
                }
            }

        }
        #endregion Private Methods

    }

    #region waterSystem

    /// <summary>
    /// Moves water between tiles with two buffers: each pass reads waterMass, writes the changes
    /// into massNew, then copies massNew back. Only tiles in waterTiles are simulated, so water
    /// moving into a tile must also put that tile in the list.
    /// </summary>
    public class WaterSystem
    {
        /// <summary>
        /// A tile holds massMax when full. Each step of depth may hold massCompressMax more. Flows
        /// larger than flowMin are halved, and vertical moves are capped at flowMax per pass.
        /// </summary>
        private readonly float massMax = 1f;
        private readonly float massCompressMax = 0.1f;
        private readonly float flowMin = 0.1f;
        private readonly float flowMax = 0.5f;

        /// <summary>
        /// Holds each tile at most once, because AddWaterTile checks Contains first.
        /// </summary>
        private List<Tile> waterTiles;
        private Grid grid;

        public void AddWaterTile(Tile newTile)
        {
            if (waterTiles.Contains(newTile))
                return;

            waterTiles.Add(newTile);
        }

        public void RemoveWaterTile(Tile remTile)
        {
            if (!waterTiles.Contains(remTile))
                return;

            waterTiles.Remove(remTile);
        }

        public WaterSystem(Grid grid)
        {
            this.grid = grid;
            this.waterTiles = new List<Tile>();
        }

        /// <summary>
        /// Each tick above 100 degrees halves the temperature and divides massNew by 1.1, for
        /// example 1.0 becomes about 0.909. The change reaches waterMass at the next UpdateWater
        /// copy.
        /// </summary>
        public void Tick()
        {
            foreach (Tile tile in waterTiles)
            {
                // проверка на кипение
                if (tile.HeatTemperature > 100f)
                {
                    tile.HeatTemperature /= 2;
                    tile.massNew /= 1.1f;
                }
            }
        }

        /// <summary>
        /// List changes are gathered in added and removed and applied after the loop, because
        /// changing a List while a foreach runs over it throws.
        /// </summary>
        public void UpdateWater()
        {
            float flow;
            List<Tile> added = new List<Tile>();
            List<Tile> removed = new List<Tile>();
            Tile curTile;

            // флип
            foreach (Tile cur in waterTiles)
            {
                // A tile that has become an obstacle passes all its pending mass to the tile above
                // and leaves the list.
                if (cur.isWaterObstacle)
                {
                    cur.TileUp.massNew += cur.massNew;
                    cur.massNew = 0f;
                    removed.Add(cur);
                    added.Add(cur.TileUp);
                }

                if (!cur.isWaterObstacle)
                {
                    flow = 0f;
                    // remainWater is what this tile can still give this pass. Flows are measured
                    // from waterMass, the value at the start of the pass, so tiles handled earlier
                    // do not change later tiles' inputs.
                    float remainWater = cur.waterMass;
                    if (cur.waterMass <= 0f)
                    {
                        removed.Add(cur);
                    }

                    if (remainWater > 0f)
                    {
                        curTile = cur.TileDown;
                        if (!curTile.isWaterObstacle)
                        {
                            // The lower tile is filled up to its stable share. For 1.0 above 0.5,
                            // the total 1.5 gives a share of (1 + 0.15) / 1.1 = 1.045, so the flow
                            // is 0.545. That is over flowMin, so it is halved to 0.273, within the
                            // cap of min(0.5, 1.0).
                            flow = get_stable_state_b(remainWater + curTile.waterMass) - curTile.waterMass;
                            if (flow > flowMin)
                            {
                                flow *= 0.5f;
                            }

                            flow = constrain(flow, 0, min(flowMax, remainWater));
                            cur.massNew -= flow;
                            curTile.massNew += flow;
                            remainWater -= flow;
                            added.Add(curTile);
                        }

                        if (cur.massNew <= 0f)
                        {
                            removed.Add(cur);
                        }

                        if (remainWater > 0f)
                        {
                            curTile = cur.TileLeft;
                            if (!curTile.isWaterObstacle)
                            {
                                // Sideways flow is a quarter of the level difference: 0.8 beside
                                // 0.2 gives 0.15. A fuller neighbour gives a negative value, which
                                // clamps to 0.
                                flow = (cur.waterMass - curTile.waterMass) / 4;
                                flow = constrain(flow, 0, remainWater);
                                cur.massNew -= flow;
                                curTile.massNew += flow;
                                remainWater -= flow;
                                added.Add(curTile);
                            }

                            if (cur.massNew <= 0f)
                            {
                                removed.Add(cur);
                            }

                            if (remainWater > 0f)
                            {
                                curTile = cur.TileRight;
                                if (!curTile.isWaterObstacle)
                                {
                                    flow = (cur.waterMass - curTile.waterMass) / 4;
                                    flow = constrain(flow, 0, remainWater);
                                    cur.massNew -= flow;
                                    curTile.massNew += flow;
                                    remainWater -= flow;
                                    added.Add(curTile);
                                }

                                if (cur.massNew <= 0f)
                                {
                                    removed.Add(cur);
                                }

                                if (remainWater > 0f)
                                {
                                    curTile = cur.TileUp;
                                    if (!curTile.isWaterObstacle)
                                    {
                                        // Only mass above the stable share moves up. With
                                        // remainWater 1.2 and an empty tile above, the share is (1
                                        // + 0.12) / 1.1 = 1.018, so the flow is 0.182, halved to
                                        // 0.091.
                                        flow = remainWater - get_stable_state_b(remainWater + curTile.waterMass);
                                        if (flow > flowMin)
                                        {
                                            flow *= 0.5f;
                                        }

                                        flow = constrain(flow, 0, min(flowMax, remainWater));
                                        cur.massNew -= flow;
                                        curTile.massNew += flow;
                                        remainWater -= flow;
                                        added.Add(curTile);
                                    }

                                    if (cur.massNew <= 0f)
                                    {
                                        removed.Add(cur);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // добавление
            foreach (Tile cur in added)
            {
                // Newly wet tiles join the list before the copy, so their massNew becomes
                // waterMass in this same pass.
                this.AddWaterTile(cur);
            }

            // флип-флоп
            foreach (Tile cur in waterTiles)
            {
                // Every listed tile gets its new mass at once, which ends the pass.
                cur.waterMass = cur.massNew;
            }

            // удаление
            foreach (Tile cur in removed)
            {
                // A tile that a later neighbour filled again in this pass stays in the list.
                if (cur.waterMass <= 0f)
                    RemoveWaterTile(cur);
            }

        }

        /// <summary>
        /// Clamps amt into low to high; if low exceeds high, low wins.
        /// </summary>
        private float constrain(float amt, float low, float high)
        {
            if (amt < low)
            {
                return low;
            }
            if (amt > high)
            {
                return high;
            }

            return amt;
        }

        private float min(float valuef1, float valuef2)
        {
            if (valuef1 < valuef2)
                return valuef1;
            else
                return valuef2;
        }

        /// <summary>
        /// Gives how much the lower of two stacked tiles should hold for a given total. A total up
        /// to 1 all goes below. Up to 2.1 the lower tile gets (1 + total * 0.1) / 1.1. Above that,
        /// (total + 0.1) / 2, so a total of 3 splits as 1.55 below and 1.45 above.
        /// </summary>
        private float get_stable_state_b(float total_mass)
        {
            if (total_mass <= 1)
            {
                return 1;
            }

            if (total_mass < 2 * massMax + massCompressMax)
            {
                return (massMax * massMax + total_mass * massCompressMax) / (massMax + massCompressMax);
            }

            return (total_mass + massCompressMax) / 2;
        }
    }

    #endregion waterSystem
}
