/*
 * Three kinds of damage: fire, cold and punch.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Squares.Helper;

namespace Squares.Gameplay
{
    public enum Damage
    {
         Fire, Cold, Punch,
    }
}
