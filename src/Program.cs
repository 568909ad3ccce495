using Microsoft.Xna.Framework;
using Squares.Helper;
using Squares.Gameplay.Factory;
using Squares.Gui;

namespace Squares
{
#if WINDOWS || XBOX	
    static class Program
    {
        class MyGame : SGame
        {
            protected override void Initialize()
            {
                Materials.GetService(this);
                ItemsFactory.GetService(this);
                base.Initialize();
                new WorldManager(InterfaceManager.Root);
                new MenuManager(InterfaceManager.Root);
            }
      

            protected override void Draw(GameTime gameTime)
            {
                base.Draw(gameTime);
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game game = new MyGame())
            {
                game.Run();
            }
        }
    }
#endif
}
