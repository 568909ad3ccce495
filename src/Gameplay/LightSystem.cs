/*
 * Recomputes tile light levels for the visible part of a Grid each time UpdateLights runs.
 * Throughout, smaller CurrentLight values mean more light: every step away from a source adds 20,
 * the smaller value is kept, and a tile's material.light caps it. UpdateLights first resets the
 * window to each tile's DefaultLight. It then applies sunlight from directional sources on row 0
 * and rings of light around point sources. Finally SmoothLighting spreads light between
 * neighbours. Sources are registered with AddLightSource and dropped with RemoveLightSource or
 * Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Squares.Helper;

namespace Squares.Gameplay
{
    public class LightSystem
    {
        private Grid grid;

        /// <summary>
        /// sunLight is never assigned in this class and keeps 0, the brightest value. moonLight is
        /// the level given to tiles shaded by an opaque tile.
        /// </summary>
        private byte sunLight;
        private byte moonLight = 235;

        private List<LightSource> lightSources;
        public LightSystem(Grid grid)
        {
            this.grid = grid;

            lightSources = new List<LightSource>();
        }

        public void UpdateLights()
        {
            // Works on the tiles on screen plus a 15-tile margin, clamped to the grid. For
            // example, with TileLeftUpper.x at 5, left becomes 0.
            int left = grid.TileLeftUpper.x - 15 < 0 ? 0 : grid.TileLeftUpper.x - 15;
            int right = grid.TileRightBottom.x + 15 >= grid.width ? grid.width - 1 : grid.TileRightBottom.x + 15;

            int top = grid.TileLeftUpper.y - 15 < 0 ? 0 : grid.TileLeftUpper.y - 15;
            int bottom = grid.TileRightBottom.y + 15 >= grid.height ? grid.height - 1 : grid.TileRightBottom.y + 15;

            SRectangle lightLimit = new SRectangle(left, top, right - left, bottom - top);

            // SetTileLight overwrites the value rather than keeping the smaller one, so this reset
            // clears the last update's light from the window first.
            SetDefaultLighting(left, right, top, bottom);

            foreach (LightSource lightSource in lightSources)
            {
                // Only a directional source on the top row has any effect; it relights the whole
                // window column by column.
                if (lightSource.Type == LightType.Directional)
                    if (lightSource.tile.y == 0)
                        LightFromTop(left, right, top, bottom);
                   
                if (lightSource.Type == LightType.Point)
                    if (lightLimit.Intersects(lightSource.EffectArea))
                    {
                        lightSource.ApplyLight();

                        // Rings grow until Strength + 20 * circle reaches 255. Strength 55 gives
                        // circles 1 to 9, and ring 3 gets 115 only where that tile is currently
                        // darker than 115.
                        for (int circle = 1; circle < (255 - lightSource.Strength) / 20; circle++)
                            foreach (Tile ringTile in grid.GetSurroundingTiles(lightSource.tile, circle, false))
                                if (ringTile != null && lightSource.Strength < ringTile.CurrentLight - 20 * circle)
                                {
                                    int newLightLevel = lightSource.Strength + 20 * circle;
                                    newLightLevel = newLightLevel < 255 ? newLightLevel : 255;

                                    SetTileLight(ringTile, (byte)newLightLevel);
                                }
                    }
            }

            // Runs last, so light already placed by the sun and by point sources can spread into
            // the tiles around it.
            SmoothLighting(left, right, top, bottom);
        }
        public void AddLightSource(LightSource lightSource)
        {
            // Adding the same source twice keeps a single entry.
            if (lightSources.Contains(lightSource) == false)
                lightSources.Add(lightSource);
        }
        public void RemoveLightSource(LightSource lightSource)
        {
            if (lightSources.Contains(lightSource) == true)
                lightSources.Remove(lightSource);
        }
        public void Close()
        {
            lightSources.Clear();
        }

        /// <summary>
        /// Burning tiles always get 50. Otherwise the level is capped by the material's light, so a
        /// lava tile (light 50) never gets darker than 50.
        /// </summary>
        private void SetTileLight(Tile tile, byte lightLevel)
        {
            if (lightLevel > 255)
                lightLevel = 255;
            if (lightLevel < 0)
                lightLevel = 0;

            if (tile.onFire)
            {
                tile.CurrentLight = 50;
                return;
            }

            tile.CurrentLight = lightLevel < tile.material.light ? lightLevel : tile.material.light;

        }
        /// <summary>
        /// When toTile is at least 20 darker than fromTile, toTile is set to fromTile + 20. Opaque
        /// tiles pass light on only while burning. Null tiles are skipped. Returns whether toTile
        /// was set.
        /// </summary>
        private bool LightFlow(Tile toTile, Tile fromTile)
        {
            if (toTile == null || fromTile == null)
                return false;

            if (toTile.CurrentLight < fromTile.CurrentLight + 20)
                return false;

            if (fromTile.material.isOpaque && fromTile.onFire == false)
                return false;

            toTile.CurrentLight = (byte)(fromTile.CurrentLight + 20);

            return true;
        }

        /// <summary>
        /// Three passes, each made of two sweeps. The forward sweep pulls light from above, the
        /// left and the two side diagonals. The backward sweep pulls from below, the right and
        /// down-right. Together they let light travel in any direction within one pass.
        /// </summary>
        private void SmoothLighting(int left, int right, int top, int bottom)
        {
            for(int k = 0; k < 3; k ++)
            {
                for (int i = left; i < right - 1; i++)
                    for (int j = top; j < bottom - 1; j++)
                    {
                        LightFlow(grid[i, j], grid[i, j - 1]);
                        LightFlow(grid[i, j], grid[i - 1, j - 1]);
                        LightFlow(grid[i, j], grid[i - 1, j]);
                        LightFlow(grid[i, j], grid[i - 1, j + 1]);
                        LightFlow(grid[i, j], grid[i + 1, j - 1]);
                    }

                for (int i = right - 1; i > left; i--)
                    for (int j = bottom; j >= top; j--)
                    {
                        LightFlow(grid[i, j], grid[i, j + 1]);
                        LightFlow(grid[i, j], grid[i + 1, j + 1]);
                        LightFlow(grid[i, j], grid[i + 1, j]);
                    }
            }
        }
        /// <summary>
        /// For each column, it first looks upward from the window's top row for an opaque tile,
        /// stopping before row 0; finding one starts the column at moonLight. It then walks down
        /// the window. Each tile gets the current level, and every tile below the first opaque one
        /// gets moonLight, while the opaque tile itself still takes the light from above.
        /// </summary>
        private void LightFromTop(int left, int right, int top, int bottom)
        {
            for (int i = left; i <= right; i++)
            {
                int pos = top;
                byte curLight = sunLight;
                while (pos > 0)
                {
                    if (grid[i, pos].material.isOpaque)
                    {
                        curLight = moonLight;
                        break;
                    }
                    pos--;
                }

                for (int j = top; j <= bottom; j++)
                {
                    SetTileLight(grid[i, j], curLight);
                    if (grid[i, j].material.isOpaque)
                        curLight = moonLight;
                }
            }
        }

        private void SetDefaultLighting(int left, int right, int top, int bottom)
        {
            for (int i = left; i <= right; i++)
                for (int j = top; j <= bottom; j++)
                    SetTileLight(grid[i, j], grid[i, j].DefaultLight);
        }
    }
}
