/*
 * Living mobile entities turn controller flags into velocity and an animation state. They lose hit
 * points each tick when their foot or head tile is far from zero temperature. Update polls the
 * controller before the base update, so movement sees fresh flags.
 */
namespace Squares.Gameplay.Entities
{
    public class Alive : Mobile
    {
        public State MobState { get; protected set; }

        public Controller Controller { get; set; }

        public Alive(World w)
            : base(w)
        {
        }

        public override void Update(Squares.Helper.Input input)
        {
            if (this.Controller != null)
            {
                this.Controller.Update();
                this.flip = this.Controller.faceLeft;
            }
            base.Update(input);
        }

        protected override void Move()
        {
            this.MobState = State.Standing;
            // Horizontal speed decays on each move, e.g. 3 becomes about 2.73, unless a direction
            // flag below resets it.
            this.velocity.X = this.velocity.X / 1.1f;

            if (this.TileCenter.waterMass > 0.5 ) { this.OnWaterLadderMode = true; }  
            if (this.TileFoot.material.isLadder) { this.OnWaterLadderMode = true; }  

            
            if (this.Controller != null)
            {
                if (this.Controller.goUp && this.OnGround)
                {
                    this.velocity.Y = -jumpSpeed;
                }
                // Checked after the ground jump, so in water or on a ladder the half-speed climb
                // wins even when the entity is also on the ground.
                if (this.Controller.goUp && this.OnWaterLadderMode)
                {
                    this.velocity.Y = -jumpSpeed/2;
                }
                // Left is tested first, so holding both directions walks left.
                if (this.Controller.goLeft)
                {
                    this.velocity.X = -this.walkSpeed;
                    this.MobState = State.Walking;
                }
                else if (this.Controller.goRight)
                {
                    this.velocity.X = this.walkSpeed;
                    this.MobState = State.Walking;
                }        
            }

            base.Move();
        }

        public override void Tick()
        {
            if (this.Controller != null)
            {
                this.Controller.Tick();
            }

            // Damage per tick is |T| truncated, integer-divided by 4, minus 25. For example, |T| =
            // 200 gives 25, and anything below 104 gives nothing. Foot and head tiles are counted
            // separately.
            var freezeDamage = (int)System.Math.Abs(this.TileFoot.HeatTemperature) / 4 - 25;
            if (freezeDamage > 0)
            {
                this.Hp -= freezeDamage;
            }

            freezeDamage = (int)System.Math.Abs(this.TileHead.HeatTemperature) / 4 - 25;
            if (freezeDamage > 0)
            {
                this.Hp -= freezeDamage;
            }
        }

        public enum State
        {
            Standing,
            Walking,
            Jumping,
            Dying,
            Dead,
            Working,
        }

    }
}
