/*
 * Contract for light emitters: a tile, a byte strength, a directional-or-point type, an affected
 * rectangle and an apply call. Also declares a tile event delegate.
 */
using System;
using Microsoft.Xna.Framework;
using Squares.Helper;

namespace Squares.Gameplay
{
    public enum LightType { Directional, Point };

    public interface LightSource
    {
        Tile tile { get; set; }
        byte Strength { get; }
        void ApplyLight();
        LightType Type { get; }
        SRectangle EffectArea { get; }

    }
    public delegate void TileEventHandler(Tile tile);
}
