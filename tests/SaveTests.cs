/*
 * Builds a generated world with a chest, table, OR gate, torch, doors and heat detector, and gives
 * the player and the chest items. It saves through the menu to world.save, loads it back and
 * compares the loaded world field by field with the original. A second test generates map.png and
 * checks that its size is four pixels per tile.
 */
using System.IO;
using System.Linq;
using Squares.Gameplay;
using Squares.Gameplay.Entities.Devices;
using Squares.Helper;
using Xunit;

namespace Squares.Tests
{
    [Collection("Game")]
    public class SaveTests
    {
        GameFixture game;

        public SaveTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void SaveAndLoadBringBackTilesInventoryAndDevices()
        {
            game.Menu("New world");
            var world = game.Worlds.World;
            var grid = world.grid;
            // Devices are placed on the floor row that GetFloorLevel finds for their column.
            var floor = grid.GetFloorLevel(10);
            var chest = (Chest)game.Place(world.items.Chest, 10, floor);
            game.Place(world.items.Table, 12, floor);
            game.Place(world.items.GateOr, 15, floor);
            // The torch goes into a cell three tiles right of the player and three below the
            // floor, cleared to air first.
            int x = world.player.TileCenter.x + 3, y = grid.GetFloorLevel(x) + 3;
            grid[x, y].material = world.materials.Air;
            game.Place(world.items.Torch, x, y);
            grid[20, floor + 1].material = world.materials.Glass;
            int door = grid.GetFloorLevel(17), detector = grid.GetFloorLevel(18);
            game.Place(world.items.Doors, 17, door).OnClickedR();
            var heatDetector = game.Place(world.items.HeatDetector, 18, detector);
            heatDetector.OnClickedR();
            // The heat detector is clicked twice before saving; the setting it shows later, 500,
            // must survive the reload.
            heatDetector.OnClickedR();
            world.player.inventory.Add(world.materials.Wool.ToItem(), 7);
            world.player.inventory.Add(world.items.Lever, 5);
            game.Frame(SVector.Zero);
            var chestInventory = (Inventory)GameFixture.Field(chest, "inventory");
            chestInventory.Add(world.materials.Iron.ToItem(), 3);
            chestInventory.Add(world.items.Lever, 2);
            // Opening the chest shows its bar; the bar must still be linked to the chest after
            // loading.
            chest.OnClickedR();

            game.Menu("Save game");
            Assert.True(File.Exists("world.save"));
            game.Menu("Load game");

            var loaded = game.Worlds.World;
            Assert.NotSame(world, loaded);
            // Materials are compared by name, tile by tile in grid order, because the loaded world
            // is a separate instance.
            Assert.Equal(grid.Tiles.Cast<Tile>().Select(t => t.material.name), loaded.grid.Tiles.Cast<Tile>().Select(t => t.material.name));
            // The wool went to slot 2 and the levers to slot 3, after the two starting items.
            Assert.Equal(7, loaded.player.inventory[2].stack);
            Assert.Equal("Wool", loaded.player.inventory[2].name);
            var loadedChest = loaded.grid[10, floor].device;
            var loadedInventory = (Inventory)GameFixture.Field(loadedChest, "inventory");
            Assert.Equal("Iron", loadedInventory[0].name);
            Assert.Equal(5, loaded.player.inventory[3].stack);
            Assert.Equal(2, loadedInventory[1].stack);
            // The loaded chest's bar must use the same Inventory object as the chest itself.
            Assert.Same(loadedInventory, GameFixture.Field(GameFixture.Field(loadedChest, "bar"), "inventory"));
            // Both chests close, as their bars would stay on the World widget for the tests that follow.
            chest.OnClickedR();
            loadedChest.OnClickedR();
            Assert.IsType<Table>(loaded.grid[12, floor].device);
            // The table covers two tiles that share one device.
            Assert.Same(loaded.grid[12, floor].device, loaded.grid[13, floor].device);
            // One frame recomputes light, so the reloaded torch lights its tile to 50.
            game.Frame(SVector.Zero);
            Assert.Equal(50, loaded.grid[x, y].CurrentLight);
            Assert.IsType<GateOr>(loaded.grid[15, floor].device);
            Assert.Equal("Glass", loaded.grid[17, door - 1].material.name);
            // The doors reload as glass on their upper tile, and both tiles share one device.
            Assert.Same(loaded.grid[17, door].device, loaded.grid[17, door - 1].device);
            Assert.Equal("device Heat detector(500)", loaded.grid[18, detector].device.ToString());
        }

        [Fact]
        public void GenerateMinimapWritesPngOfWorldSize()
        {
            game.Menu("New world");
            File.Delete("map.png");
            game.Menu("Generate minimap");

            var grid = game.Worlds.World.grid;
            using (var png = File.OpenRead("map.png"))
            {
                var texture = Microsoft.Xna.Framework.Graphics.Texture2D.FromStream(game.Game.GraphicsDevice, png);
                // The minimap draws each tile as 4 by 4 pixels.
                Assert.Equal(grid.width * 4, texture.Width);
                Assert.Equal(grid.height * 4, texture.Height);
            }
        }
    }
}
