/*
 * Fills a Grid with generated terrain: hill columns of dirt over stone, then sand, iron and coal
 * ore, caves, a lava layer, trees, sheep, grass and a solid frame. Most steps build a bool map
 * from tile materials with FilterMap, smooth it with a cellular automaton in ApplyCellular, and
 * write it back to interior tiles with ApplyBitmap. Generate must be called first, because it sets
 * the grid that width, height and every step read. The order of steps matters: later steps read
 * materials that earlier ones wrote, and the frame is laid last over the edges.
 */
using Squares.Gameplay.Entities.Devices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Runtime.CompilerServices;
using Squares.Helper;
using Squares.Gameplay.Entities.Monsters;
using Squares.Gameplay.Factory;

namespace Squares.Gameplay.Map
{
    class MapFactory
    {
        /// <summary>
        /// GridAntiFilter receives a cell's map value and the tile to change; GridFilter turns a
        /// tile into a map value.
        /// </summary>
        private delegate void GridAntiFilter(bool b, Tile c);
        private delegate bool GridFilter(Tile c);

        private World world;
        private Materials m;
        private Grid grid;

        private int width
        {
            get
            {
                return grid.width;
            }
        }

        private int height
        {
            get
            {
                return grid.height;
            }
        }

        /// <summary>
        /// генератор случайных чисел
        /// </summary>
        private Random rand = new Random();

        public MapFactory(World world)
        {
            this.world = world;
            m = world.materials;
        }

        /// <summary>
        /// One automaton step over interior cells. A true cell stays true when more than
        /// overpopulation of its 8 neighbours are true; a false cell becomes true when more than
        /// repopulation are. With (3, 4), a wall with 4 wall neighbours survives, and an empty cell
        /// needs 5 to fill. Border cells of the result stay false.
        /// </summary>
        private bool[,] ApplyCellular(bool[,] input, int overpopulation, int repopulation)
        {
            bool[,] result = new bool[width, height];

            for (int i = 1; i < width - 1; i++)
            {
                for (int j = 1; j < height - 1; j++)
                {
                    int NumberOfWalls = Walls(input, i, j);

                    if (input[i, j])
                    {
                        result[i, j] = (NumberOfWalls > overpopulation);
                    }
                    else
                    {
                        result[i, j] = (NumberOfWalls > repopulation);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Covers the whole grid, border included, so the automaton sees the true border
        /// neighbours.
        /// </summary>
        private bool[,] FilterMap(GridFilter func)
        {
            bool[,] bmap = new bool[width, height];

            for(int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    bmap[i, j] = func(grid[i, j]);
                }
            }

            return bmap;
        }

        /// <summary>
        /// Touches only interior tiles, so the border rows and columns are never changed here.
        /// </summary>
        private void ApplyBitmap(bool[,] solidMap, GridAntiFilter func)
        {
            for (int i = 1; i < width - 1; i++)
            {
                for (int j = 1; j < height - 1; j++)
                {
                    func(solidMap[i,j], grid[i,j]);
                }
            }
        }

        /// <summary>
        /// "вырезает" пещеры в блоках
        /// </summary>
        private void Caves()
        {
            // Half of the stone cells are marked empty before three automaton passes with (3, 4),
            // which grows them into connected caves.
            Random rnd = new Random();
            bool[,] bmap = FilterMap((Tile c) => { return c.material.isObstacle; });

            // заносим в тело выкопанные блоки воздуха
            for (int i = 1; i < width - 1; i++)
            {
                for (int j = 1; j < height - 1; j++)
                {
                    if (grid[i, j].material == m.Stone)
                    {
                        if (rnd.Next(1000) < 500) // 50% заносить
                        {
                            bmap[i, j] = false;

                        }
                    }
                }
            }

            // генерируем пещеры
            for (int i = 0; i < 3; i++)
            {
                bmap = ApplyCellular(bmap, 3, 4);
            }

            // Only turns tiles into Air and leaves their background colour as it was, unlike
            // Smooth.
            ApplyBitmap(bmap, (bool b, Tile c) =>
            {
                if (!b) c.material = m.Air;
            });
        }

        /// <summary>
        /// сглаживает (блоками воздуха) поверхность
        /// </summary>
        private void Smooth()
        {
            // One pass with (3, 4): a solid tile with 3 or fewer solid neighbours becomes Air with
            // Air's background. Empty tiles are never filled.
            bool[,] bmap = FilterMap((Tile c) => { return c.material.isObstacle; });

            bmap = ApplyCellular(bmap, 3, 4);

            ApplyBitmap(bmap, (bool b, Tile c) =>
            {
                if (!b)
                {
                    c.material = m.Air;
                    c.colorBackground = m.Air.colorBackground;
                }
            });
        }

        private void GenerateHills()
        {
            // чем выше значение, тем чаще холмы меняют направление
            float ss = 0.30f;
            // The whole grid starts as Air; each column is then filled from its dirt row down.
            FillMap(0, 0, width, height, m.Air);

            #region шаблон
            // The dirt surface starts at row height / 3 and stone 10 rows lower; a larger row
            // number means lower on the map.
            int shablon_dirt = height / 3;
            int shablon_stone = shablon_dirt + 10;

            Random r = new Random();

            for (int i = 0; i < width; i++)
            {
                // Rows above 14 are pushed down one per column until they reach it. With height
                // 30, dirt starts at 10 and reaches 14 after four columns unless the random walk
                // moves it back.
                if (shablon_dirt < 14)
                    shablon_dirt++;
                if (shablon_stone < 14)
                    shablon_stone++;

                double r_dirt = r.NextDouble();
                double r_stone = r.NextDouble();

                // Dirt fills from its row to the bottom, then stone overwrites from its own row
                // down, leaving a dirt band on top.
                Pylon(i, shablon_dirt, m.Dirt);
                Pylon(i, shablon_stone, m.Stone);

                // dirt
                if (r_dirt < ss)
                {
                    shablon_dirt++;
                }
                else if (r_dirt > 1 - ss)
                {
                    shablon_dirt--;
                }

                // stone
                if (r_stone < ss)
                {
                    shablon_stone++;
                }
                else if (r_stone > 1 - ss)
                {
                    shablon_stone--;
                }

                // ограничения
                if (shablon_stone > shablon_dirt + 10)
                    shablon_stone--;
                if (shablon_stone < shablon_dirt + 2)
                    shablon_stone++;

            }

            #endregion шаблон
        }

        /// <summary>
        /// создать непробиваемую рамку вокруг поля
        /// </summary>
        private void AdminiumFrame()
        {
            // The top row is filled last, so both top corners end up AdminiumTransparent.
            FillMap(0, 0, 1, height, m.Adminium);
            FillMap(width - 1, 0, 1, height, m.Adminium);
            FillMap(0, height - 1, width, 1, m.Adminium);
            FillMap(0, 0, width, 1, m.AdminiumTransparent);
        }

        /// <summary>
        /// добавляет руду в камень в рандомных местах
        /// </summary>
        private void Ores()
        {
            Random rnd = new Random();

            foreach (Tile tile in grid.Tiles)
            {
                if (tile.material == m.Stone)
                {
                    if (rnd.Next(1000) < 210) // 21% заменить
                    {
                        tile.material = m.OreIron;

                    }
                }
            }

            // хак
            bool[,] oremap = FilterMap((Tile c) => { return c.material == m.OreIron; });
            oremap = ApplyCellular(oremap, 2, 3);
            oremap = ApplyCellular(oremap, 2, 3);
            oremap = ApplyCellular(oremap, 2, 3);
            oremap = ApplyCellular(oremap, 2, 3);

            ApplyBitmap(oremap, (bool b, Tile c) =>
            {
                if (b)
                {
                    c.material = m.OreIron;
                }
                else if(!b && c.material == m.OreIron)
                {
                    c.material = m.Stone;
                }
            });    
        }

        /// <summary>
        /// добавляет материал в рандомных местах исходного материала
        /// </summary>
        private void AddOre(Material material, Material begin, int amount)
        {
            // A begin tile turns into material with chance (170 + amount) in 1000; amount 30 gives
            // 20%.
            Random rnd = new Random();

            foreach (Tile tile in grid.Tiles)
            {
                if (tile.material == begin)
                {
                    if (rnd.Next(1000) < 170 + amount)
                    {
                        tile.material = material;

                    }
                }
            }

            // хак
            bool[,] oremap = FilterMap((Tile c) => { return c.material == material; });
            // Four passes with (2, 3) merge the scattered cells into veins.
            oremap = ApplyCellular(oremap, 2, 3);
            oremap = ApplyCellular(oremap, 2, 3);
            oremap = ApplyCellular(oremap, 2, 3);
            oremap = ApplyCellular(oremap, 2, 3);

            // A true cell takes the material whatever it held before; a false cell that still
            // holds the material goes back to begin.
            ApplyBitmap(oremap, (bool b, Tile c) =>
            {
                if (b)
                {
                    c.material = material;
                }
                else if (!b && c.material == material)
                {
                    c.material = begin;
                }
            });
        }

        /// <summary>
        /// Makes width / 5 attempts at random columns 4 to width - 5. An attempt is skipped when
        /// the column has no floor or either diagonal tile above the floor is not Air. Otherwise
        /// the tree item's right action is applied to the floor tile and the placed Tree is grown.
        /// </summary>
        private void Trees()
        {
            for (int cnt = 0; cnt < grid.width / 5; cnt++)
            {
                int x = world.input.random.Next(grid.width - 8) + 4;
                int y = grid.GetFloorLevel(x);
                
                if (y == 0)
                    continue;

                if (grid[x - 1, y - 1].material != m.Air || grid[x + 1, y - 1].material != m.Air)
                    continue;

                Item item = world.items.Tree;

                item.ItemActionR(grid[x, y]);

                Tree t = grid[x, y].device as Tree;

                if(t != null)
                { 
                    t.Grow();
                }
            }
        }

        /// <summary>
        /// Each column's first ground row gets sand with 30% chance, and the next three rows with
        /// 20%, 10% and 5%. Columns where those rows would pass height - 4 are skipped.
        /// </summary>
        private void Sand()
        {
            for (int i = 0; i < grid.width; i++)
            {
                Random rnd = world.input.random;
                int y = grid.GetFloorLevel(i) + 1;

                // Keeps y + 3 on the grid; the frame is laid over the bottom row afterwards.
                if (y > grid.height - 4)
                    continue;

                if (rnd.Next(1000) < 300)
                {
                    grid[i, y].material = m.Sand;
                }
                if (rnd.Next(1000) < 200)
                {
                    grid[i, y + 1].material = m.Sand;
                }
                if (rnd.Next(1000) < 100)
                {
                    grid[i, y + 2].material = m.Sand;
                }
                if (rnd.Next(1000) < 50)
                {
                    grid[i, y + 3].material = m.Sand;
                }
            }


            // 21% of dirt becomes sand; the two passes below also reshape the surface sand placed
            // above.
            foreach (Tile tile in grid.Tiles)
            {
                if (tile.material == m.Dirt)
                {
                    if (rand.Next(1000) < 210) // 21% заменить
                    {
                        tile.material = m.Sand;

                    }
                }
            }

            // хак
            bool[,] oremap = FilterMap((Tile c) => { return c.material == m.Sand; });
            oremap = ApplyCellular(oremap, 2, 3);
            oremap = ApplyCellular(oremap, 2, 3);

            // Sand cells take sand's background colour; sand left outside the map turns back into
            // dirt.
            ApplyBitmap(oremap, (bool b, Tile c) =>
            {
                if (b)
                {
                    c.material = m.Sand;
                    c.colorBackground = m.Sand.colorBackground;
                }
                else if (!b && c.material == m.Sand)
                {
                    c.material = m.Dirt;
                }
            }); 
        }

        /// <summary>
        /// The topmost solid tile of each column becomes Grass, but only when it is Dirt. This runs
        /// after caves and trees have changed the surface.
        /// </summary>
        private void Grass()
        {
            for (int i = 0; i < grid.width; i++)
            {
                int y = grid.GetFloorLevel(i) + 1;

                if (grid[i, y].material != m.Dirt)
                    continue;

                grid[i, y].material = m.Grass;
            }
        }

        /// <summary>
        /// Places width / 20 sheep at random columns 4 to width - 5, putting each one's bottom-left
        /// corner at its floor row converted to world units.
        /// </summary>
        private void Monsters()
        {
            for (int i = 0; i < grid.width / 20; i++)
            {
                int x = world.input.random.Next(grid.width - 8) + 4;
                int y = grid.GetFloorLevel(x);
                Sheep sheep = new Sheep(world);

                sheep.place.BottomLeft = new SVector(x * world.tileSize, y * world.tileSize);
            }
        }

        #region public
        /// <summary>
        /// Sets grid first, because every helper reads it. Lava fills rows height - 5 to height - 2
        /// after the caves, so caves cannot erase it. The frame goes on last over every edge.
        /// </summary>
        public void Generate(Grid grid)
        {
            this.grid = grid;

            GenerateHills();

            Smooth();

            // песок
            Sand();

            // руда
            AddOre(m.OreIron, m.Stone, 30);
            AddOre(m.Coal, m.Stone, 30);

            // пещеры
            Caves();

            // лава
            FillMap(0, height - 5, width, 4, m.Lava);

            // деревья
            Trees();

            // монстры
            Monsters();

            Grass();

            // вокруг это плоское небо, чтобы ничего не падало
            AdminiumFrame();
        }

        /// <summary>
        /// Технический метод для проверки соседей
        /// </summary>
        private int Walls(bool[,] m, int x, int y)
        {
            // Counts true cells among the 8 neighbours. x and y must be interior, which every
            // caller keeps, so the indices stay in range.
            int wallCount = 0;

            if (m[x - 1, y - 1])
                wallCount++;
            if (m[x, y - 1])
                wallCount++;
            if (m[x + 1, y - 1])
                wallCount++;

            if (m[x - 1, y])
                wallCount++;
            if (m[x + 1, y])
                wallCount++;

            if (m[x - 1, y + 1])
                wallCount++;
            if (m[x, y + 1])
                wallCount++;
            if (m[x + 1, y + 1])
                wallCount++;

            return wallCount;
        }

        /// <summary>
        /// заполняет блоки под указанным блоком, включая его самого, материалом Material (параметром)
        /// </summary>
        private void Pylon(int x, int y, Material material)
        {
            // A negative y is clamped to 0. Material and background are set from that row to the
            // bottom.
            if (y < 0)
                y = 0;

            for (int i = y; i < height; i++)
            {
                Tile tile = grid[x, i];

                tile.material = material;
                tile.colorBackground = material.colorBackground;
            }
        }

        /// <summary>
        /// Заполняет прямоугольную область
        /// </summary>
        private void FillMap(int x, int y, int w, int h, Material material)
        {
            // Off-grid tiles come back null from the indexer and are skipped, so a rectangle may
            // reach past the edges.
            for (int i = x; i < x + w; i++)
            {
                for (int j = y; j < y + h; j++)
                {
                    Tile tile = grid[i, j];

                    if (tile != null)
                    {
                        tile.material = material;
                        tile.colorBackground = material.colorBackground;
                    }
                }
            }
        }
        #endregion public
    }
}
