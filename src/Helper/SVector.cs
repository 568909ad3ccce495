/*
 * Immutable integer vector: the fields are readonly and each operator returns a new value, which
 * is why Widget rebuilds Place to move it.
 */
using System;

namespace Squares.Helper
{
    /// <summary>
    /// Integer 2D vector, in pixels or tiles.
    /// </summary>
    [Serializable]
    public struct SVector
    {
        public readonly int X;
        public readonly int Y;

        public SVector(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static SVector Zero { get { return new SVector(0, 0); } }
        public static SVector One { get { return new SVector(1, 1); } }

        /// <summary>
        /// Turns the vector about the origin, rounding to whole pixels.
        /// </summary>
        public SVector Rotate(float radians)
        {
            // Positive angles turn +X toward +Y: (10,0) by π/2 gives (0,10) after rounding, which
            // is clockwise on a screen whose Y grows downward.
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            return new SVector((int)Math.Round(X * cos - Y * sin), (int)Math.Round(X * sin + Y * cos));
        }

        public static SVector operator +(SVector a, SVector b)
        {
            return new SVector(a.X + b.X, a.Y + b.Y);
        }

        public static SVector operator -(SVector a, SVector b)
        {
            return new SVector(a.X - b.X, a.Y - b.Y);
        }

        public static SVector operator *(SVector a, int b)
        {
            return new SVector(a.X * b, a.Y * b);
        }

        public static SVector operator *(SVector a, float b)
        {
            // Casting truncates toward zero: (5,-5) × 0.5 gives (2,-2).
            return new SVector((int)(a.X * b), (int)(a.Y * b));
        }

        public static SVector operator /(SVector a, int b)
        {
            // Also truncates toward zero, and a zero divisor throws DivideByZeroException.
            return new SVector(a.X / b, a.Y / b);
        }
    }
}
