/*
 * Integer rectangle whose edges and corners are derived from X, Y, Width and Height. Setting
 * Right, Bottom, Center or a corner moves the rectangle, while Size alone changes its extent.
 */
namespace Squares.Helper
{
    /// <summary>
    /// Integer rectangle. Setting an edge or a corner moves the rectangle and keeps its size.
    /// </summary>
    public struct SRectangle
    {
        /// <summary>
        /// Being a struct, it is copied on assignment, so a copy read from a property must be
        /// written back, as Widget.Position and Widget.Size do.
        /// </summary>
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public SRectangle(int x, int y, int w, int h)
        {
            X = x;
            Y = y;
            Width = w;
            Height = h;
        }

        public SRectangle(SVector position, SVector size)
            : this(position.X, position.Y, size.X, size.Y)
        {
        }

        public static SRectangle Zero { get { return new SRectangle(); } }

        public int Left { get { return X; } set { X = value; } }
        public int Top { get { return Y; } set { Y = value; } }
        /// <summary>
        /// Width 40, Right set to 100 gives X = 60.
        /// </summary>
        public int Right { get { return X + Width; } set { X = value - Width; } }
        public int Bottom { get { return Y + Height; } set { Y = value - Height; } }

        public SVector Position
        {
            get { return new SVector(X, Y); }
            set { X = value.X; Y = value.Y; }
        }

        public SVector Size
        {
            get { return new SVector(Width, Height); }
            set { Width = value.X; Height = value.Y; }
        }

        public SVector Center
        {
            // Integer division rounds down the half size: X 0 and Width 5 give a centre X of 2,
            // and the setter subtracts the same half, so reading after setting returns the set
            // value.
            get { return new SVector(X + Width / 2, Y + Height / 2); }
            set { X = value.X - Width / 2; Y = value.Y - Height / 2; }
        }

        public SVector UpperLeft
        {
            get { return Position; }
        }

        public SVector UpperRight
        {
            get { return new SVector(Right, Top); }
            set { Right = value.X; Top = value.Y; }
        }

        public SVector BottomLeft
        {
            get { return new SVector(Left, Bottom); }
            set { Left = value.X; Bottom = value.Y; }
        }

        public SVector BottomRight
        {
            get { return new SVector(Right, Bottom); }
            set { Right = value.X; Bottom = value.Y; }
        }

        public bool Contains(SVector point)
        {
            // Half-open: (0,0,10,10) contains (9,9) but not (10,0).
            return point.X >= X && point.X < Right && point.Y >= Y && point.Y < Bottom;
        }

        public bool Intersects(SRectangle r)
        {
            // Strict comparisons, so rectangles that only share an edge do not intersect.
            return r.X < Right && X < r.Right && r.Y < Bottom && Y < r.Bottom;
        }

        /// <summary>
        /// Grows each side by the given amounts; negative amounts shrink it.
        /// </summary>
        public void Inflate(int horizontal, int vertical)
        {
            // Inflate(2, 3) on (10,10,20,20) gives (8,7,24,26).
            X -= horizontal;
            Y -= vertical;
            Width += horizontal * 2;
            Height += vertical * 2;
        }

        /// <summary>
        /// Moves the rectangle so that its centre is the centre of r.
        /// </summary>
        public void Centerize(SRectangle r)
        {
            // Keeps the size: a 300×100 box centred in an 800×600 rectangle at the origin lands at
            // (250,250).
            Center = r.Center;
        }
    }
}
