namespace Squares.Helper
{
    /// <summary>
    /// Base of the game's objects that are initialized, updated and drawn by their owner.
    /// </summary>
    public class SObject
    {
        public bool Initialized { get; protected set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void Draw()
        {
        }
    }
}
