/*
 * Controllers expose movement intent as five flags that an entity reads each frame. The base class
 * never changes them, so an entity with a bare Controller stands still. PlayerController fills the
 * four direction flags from the keyboard state held by its World on each Update, while Tick stays
 * an empty hook for subclasses.
 */
namespace Squares
{
    public class Controller
    {
        private bool goLeft_, goRight_, goUp_, goDown_;
        private bool faceLeft_;
        /// <summary>
        /// One generator shared by every controller instance and subclass.
        /// </summary>
        public static System.Random random = new System.Random();

        public virtual bool goUp
        {
            get { return goUp_; }
            protected set { goUp_ = value; }
        }
        public virtual bool goDown
        {
            get { return goDown_; }
            protected set { goDown_ = value; }
        }
        public virtual bool goLeft
        {
            get { return goLeft_; }
            protected set { goLeft_ = value; }
        }
        public virtual bool goRight
        {
            get { return goRight_; }
            protected set { goRight_ = value; }
        }
        public virtual bool faceLeft 
        {
            get { return faceLeft_; }
            protected set { faceLeft_ = value; }
        }

        /// <summary>
        /// Alive calls this at the start of its own Update, before it reads faceLeft.
        /// </summary>
        public virtual void Update()
        { 
        }

        public virtual void Tick()
        {
        }
    }

    public class PlayerController : Controller
    {
        private Squares.Gameplay.World world;

        public PlayerController(Squares.Gameplay.World world)
        {
            this.world = world;
        }

        public override void Update()
        {
            this.goUp = this.world.input.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.W);
            this.goDown = this.world.input.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.S);
            this.goLeft = this.world.input.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.A);
            this.goRight = this.world.input.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.D);
        }
    }
}
