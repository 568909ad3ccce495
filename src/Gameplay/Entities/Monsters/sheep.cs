/*
 * A wandering sheep that can be shaved once for wool. Its controller makes random moves, and Sheep
 * calls that controller from its own Tick after the base tick. Shaving swaps to the bare sprite
 * and drops three wool. Dying unshaved drops the same three, so a sheep yields three wool either
 * way.
 */
using Squares.Helper;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Squares.Gameplay.Entities.Monsters
{
    class SheepController : Controller
    {
        public override void Tick()
        {
            int ran = random.Next(1000);
            if (ran < 300)
            {
                goUp = true;
            }
            
            ran = random.Next(1000);
            // Values 501 to 999 pass, just under half of all draws. A moving sheep stops, and a
            // standing one picks a side by parity. For example, 742 is even and turns on goLeft,
            // while 613 is odd and turns on goRight.
            if (ran > 500)
            {
                if (goLeft)
                {
                    goLeft = false;
                }
                else if (goRight)
                {
                    goRight = false;
                }
                else
                {
                    if (ran % 2 == 0)
                    {
                        goLeft = true;
                        faceLeft = false;
                    }
                    else
                    {
                        goRight = true;
                        faceLeft = true;
                    }
                }
            }
            
            // goUp is set on about one tick in four and cleared on the others.
            if (random.Next() % 4 == 0)
            {
                goUp = true;
            }
            else
            {
                goUp = false;
            }
            base.Tick();
        }

        public override void Update()
        {
            base.Update();
        }
    }

    class Sheep : Alive
    {
        private bool shaved = false;
        public Sheep(World world)
            : base(world)
        {
            texture = world.Game.Content.Load<Texture2D>("images/sheetMonsters");
            sourceRectangle = new Rectangle(11, 82, 47, 44);
            place.Size = new SVector(sourceRectangle.Width, sourceRectangle.Height);
            color = Color.White;
            name = "Sheep";
            this.Controller = new SheepController();
        }

        public override void Update(Squares.Helper.Input input)
        {
            base.Update(input);
        }

        public override void Tick()
        {
            base.Tick();
            this.Controller.Tick();
        }

        public override void OnPressedL()
        {
            // This guard makes shaving happen once. Later presses neither drop wool nor reach the
            // base handler.
            if (shaved)
            {
                return;
            }
            shaved = true;
            sourceRectangle = new Rectangle(11, 131, 47, 44);
            new MobileItem(world, place.Center, world.materials.Wool, true);
            new MobileItem(world, place.Center, world.materials.Wool, true);
            new MobileItem(world, place.Center, world.materials.Wool, true);
            base.OnPressedL();
        }

        public override void Die()
        {
            base.Die();
            // Wool is dropped here only for an unshaved sheep, since shaving already gave its
            // three.
            if (!shaved)
            {
                new MobileItem(world, place.Center, world.materials.Wool, true);
                new MobileItem(world, place.Center, world.materials.Wool, true);
                new MobileItem(world, place.Center, world.materials.Wool, true);
            }
        }
    }
}
