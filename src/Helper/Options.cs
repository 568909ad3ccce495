namespace Squares.Helper
{
    /// <summary>
    /// Game settings, registered as a game service.
    /// </summary>
    public class Options
    {
        /// <summary>
        /// World size in tiles; the minimap is MapSize × 40 pixels, within the 4096 texture limit.
        /// </summary>
        public SVector MapSize = new SVector(100, 100);
        public bool GiveTestItems;
    }
}
