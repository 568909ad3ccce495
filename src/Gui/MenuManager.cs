/*
 * Builds the full-screen menu widget with two child menus, a main menu and an options menu, of
 * which ShowOneChild keeps one visible. Main menu buttons drive the WorldManager found under the
 * root as the child named World. They also switch the root's visible child between this menu and
 * the world. The options menu starts hidden and is reached and left through buttons that swap the
 * visible child.
 */
using Microsoft.Xna.Framework.Graphics;
using Squares.Helper.Widgets;

namespace Squares.Gui
{
    class MenuManager : Squares.Helper.Widgets.Widget 
    {
        public MenuManager(Squares.Helper.Widgets.Widget widget) 
        : base(widget)
        {
            this.Name = "Menu";
            var menu = new Squares.Helper.Widgets.Menu(this);

            // Full screen backgrond and position.
            this.Place = this.Camera.Viewport;

            // The World child must already exist under the root when this constructor runs, or the
            // button actions have no manager to call.
            var worldManager = this.Manager.Root.GetChild("World") as WorldManager;
            
            // New menu
            {
                menu.Name = "Main menu";

                new Button(menu, "New world", () =>
                    {
                        worldManager.NewWorld();
                        this.Manager.Root.ShowOneChild("World");
                    }
                );
                new Button(menu, "Load game", () =>
                {
                    // No explicit switch is needed here: a successful load assigns the world, and
                    // the World setter shows it.
                    worldManager.Load();
                });
                new Button(menu, "Save game", () =>
                {
                    worldManager.Save();
                });
                new Button(menu, "Generate minimap", () =>
                {
                    worldManager.GeneratePng();
                });
                new Button(menu, "Options", () =>
                    {
                        this.ShowOneChild("Options");
                    }
                );
                new Button(menu, "Resume game", () =>
                    {
                        this.Manager.Root.ShowOneChild("World");
                    }
                );
                new Button(menu, "Quit", () =>
                    {
                        this.Game.Exit();
                    }
                );

                menu.ArrangeButtons();
            }

            // Options menu
            menu = new Squares.Helper.Widgets.Menu(this);
            {
                menu.Name = "Options";
                menu.Show = false;

                new Button(menu, "Back", () =>
                {
                    this.ShowOneChild("Main menu");
                });

                new Button(menu, "Sound: Disabled", () =>
                {
                });
                new Button(menu, "Fullscreen: Disabled", () =>
                {
                });
                // Declared before assignment so the lambda can relabel its own button.
                Button extraItems = null;
                extraItems = new Button(menu, "Extra items: Disabled", () =>
                {
                    var options = this.Game.Services.GetService(typeof(Squares.Helper.Options)) as Squares.Helper.Options;
                    // Flips the GiveTestItems flag on the Options service and updates the label to
                    // match.
                    options.GiveTestItems = !options.GiveTestItems;
                    extraItems.Text = "Extra items: " + (options.GiveTestItems ? "Enabled" : "Disabled");
                });
                new Button(menu, "Show temperature: Disabled", () =>
                {
                });
                new Button(menu, "Resolution width: 800", () =>
                {

                });
                new Button(menu, "Resolution height: 600", () =>
                {
                });
                menu.ArrangeButtons();
            }

            // Leaves the main menu as the only visible child.
            this.ShowOneChild("Main menu");
        }
    }
}
