/*
 * Drives the game the way a player would and checks the world state that results: menu clicks,
 * held keys, mouse presses on tiles, and drags between inventory slots, all through the
 * GameFixture handed in by xunit. Most tests begin from game.FlatWorld(), a small known layout,
 * and place devices or items at fixed tile coordinates. Positions use 40 units per tile, as in the
 * sheep's 51 * 40. Screen points are world points plus Camera.Focus.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Squares.Gameplay;
using Squares.Gameplay.Entities.Devices;
using Squares.Gameplay.Entities.Monsters;
using Squares.Gui;
using Squares.Helper;
using Squares.Helper.Widgets;
using Xunit;

namespace Squares.Tests
{
    /// <summary>
    /// Putting the class in the "Game" collection keeps xunit from running its tests in parallel
    /// with the other classes in that collection, which drive the same game.
    /// </summary>
    [Collection("Game")]
    public class PlayTests
    {
        GameFixture game;

        public PlayTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void NewWorldHasTerrainTreesSheepAndPlayerNearMiddle()
        {
            // A generated world rather than the flat one, so every terrain material and the sheep
            // should appear somewhere.
            game.Menu("New world");
            var world = game.World;
            var m = world.materials;
            // Cast<Tile>() makes the tile collection a typed sequence, so Distinct yields the set
            // of materials used anywhere on the grid.
            var materials = world.grid.Tiles.Cast<Tile>().Select(t => t.material).Distinct().ToList();
            foreach (var expected in new[] { m.Dirt, m.Grass, m.Stone, m.Sand, m.OreIron, m.Coal, m.Lava, m.Log, m.Leaves, m.Adminium, m.AdminiumTransparent })
                Assert.Contains(expected, materials);
            Assert.Contains(world.entities, e => e is Sheep);
            // The spawn column must fall between 45 and 55, inclusive.
            Assert.InRange(world.player.TileCenter.x, 45, 55);
        }

        [Fact]
        public void KeysWalkAndJumpAndCameraFollows()
        {
            var player = game.FlatWorld().player;
            int x = player.place.X;
            // Ten frames holding D must carry the player more than 20 units right, half a tile.
            game.Frames(10, Keys.D);
            Assert.True(player.place.X > x + 20);
            x = player.place.X;
            game.Frames(10, Keys.A);
            Assert.True(player.place.X < x - 20);
            int y = player.place.Y;
            game.Frames(5, Keys.W);
            // Y grows downward, so a jump shows as a smaller Y.
            Assert.True(player.place.Y < y - 10);
            // Focus is viewport centre minus player centre, so adding it to the player's position
            // puts the player at the middle of the screen.
            Assert.Equal(game.World.Camera.Viewport.Center - player.place.Center, game.World.Camera.Focus);
        }

        [Fact]
        public void LeftPressesDigTileAndPlayerCollectsItsItem()
        {
            var world = game.FlatWorld();
            var tile = world.grid[51, 30];
            world.player.inventory.index = 20;
            game.Press(tile, left: true);
            // One press leaves 0.9 of the tile's hp, so the nine presses that follow bring the
            // total to ten and clear it.
            Assert.Equal(0.9f, tile.hpFraction, 3);
            for (int i = 0; i < 9; i++)
                game.Press(tile, left: true);

            Assert.Same(world.materials.Air, tile.material);
            // Single also checks that exactly one Dirt drop exists.
            var dropped = world.entities.OfType<MobileItem>().Single(e => e.item.name == "Dirt");
            // The drop is moved onto the player so that one frame is enough to collect it.
            dropped.place.Center = world.player.place.Center;
            game.Frames(1);
            Assert.Contains(GameFixture.Items(world.player.inventory), i => i != null && i.name == "Dirt");

            // A block beside the head does not hide the floor tile two down and two across.
            world.grid[51, 28].material = world.materials.Stone;
            var diagonal = world.grid[52, 30];
            game.Press(diagonal, left: true);
            // Any hp below full shows the press reached the diagonal tile.
            Assert.True(diagonal.hpFraction < 1);

            // Near the world's corner the camera's focus is positive: the hovered entity is the one under the mouse.
            for (int x = 3; x <= 30; x++)
                for (int y = 1; y <= 15; y++)
                    world.grid[x, y].material = y == 6 ? world.materials.Dirt : world.materials.Air;
            // BottomLeft (205, 240) is tile column 5 with its feet at 6 * 40, on top of the dirt
            // row laid at y == 6.
            world.player.place.BottomLeft = new SVector(205, 240);
            game.Frames(2);
            var near = game.Place(world.items.Wire, 6, 5);
            var focus = world.Camera.Focus;
            // The chest goes where near's centre lands when shifted by the focus twice. The assert
            // therefore tells a mouse point mapped with one focus offset apart from one mapped
            // with two.
            var far = world.grid.FromPosition(near.place.Center + focus + focus, true);
            game.Place(world.items.Chest, far.x, far.y);
            // OnScreen turns the tile into a screen point, and this frame only hovers there, with
            // no buttons pressed.
            game.Frame(game.OnScreen(world.grid[6, 5]));
            Assert.Same(near, world.activeEntity);
        }

        [Fact]
        public void RightPressBuildsAndPlacesMiddlePressPaints()
        {
            var world = game.FlatWorld();
            var inventory = world.player.inventory;
            // The flat world's player already holds items in slots 0 and 1, so the cobblestone
            // goes to slot 2 and the torch to slot 3.
            inventory.Add(world.materials.CobbleStone.ToItem(), 5);
            inventory.Add(world.items.Torch, 1);

            inventory.index = 2;
            game.Press(world.grid[52, 29], right: true);
            Assert.Same(world.materials.CobbleStone, world.grid[52, 29].material);
            // Building uses one of the five stones.
            Assert.Equal(4, inventory[2].stack);

            game.Press(world.grid[51, 28], middle: true);
            // A middle press copies the selected material's background colour onto the tile
            // without building it.
            Assert.Equal(world.materials.CobbleStone.colorBackground, world.grid[51, 28].colorBackground);

            inventory.index = 3;
            game.Press(world.grid[49, 29], right: true);
            Assert.IsType<Torch>(world.grid[49, 29].device);
            // Placing the only torch empties its slot.
            Assert.Null(inventory[3]);
        }

        [Fact]
        public void ToolsActOnTiles()
        {
            var world = game.FlatWorld();
            var inventory = world.player.inventory;
            var tile = world.grid[45, 20];
            // Use sets slot 30 to the item and calls ActiveRDown on the target directly, with no
            // mouse, frame or reach check in between.
            void Use(Item item, Tile target)
            {
                inventory[30] = item;
                inventory.index = 30;
                inventory.ActiveRDown(target);
            }

            Use(world.items.Heater, tile);
            // One Heater use sets 100; the Cooler then brings it back to 0.
            Assert.Equal(100, tile.HeatTemperature);
            Use(world.items.Cooler, tile);
            Assert.Equal(0, tile.HeatTemperature);
            Use(world.items.Waterfall, tile);
            Assert.Equal(1, tile.waterMass);
            world.grid[46, 20].material = world.materials.Leaves;
            Use(world.items.Flint_and_Steel, world.grid[46, 20]);
            // Flint and steel on leaves sets 500.
            Assert.Equal(500, world.grid[46, 20].HeatTemperature);
            Use(world.items.Iron_Hammer, tile);
            // The minecart is looked for in entitiesNew because no frame has run since the hammer
            // was used.
            Assert.Contains(world.entitiesNew, e => e is Minecart);
        }

        [Fact]
        public void NumberKeysWheelAndInventoryButtonSelectAndShowSlots()
        {
            var world = game.FlatWorld();
            var inventory = world.player.inventory;
            game.Key(Keys.D2);
            // Number keys count from one, so D2 selects index 1 and D0 selects index 9.
            Assert.Equal(1, inventory.index);
            game.Key(Keys.D0);
            Assert.Equal(9, inventory.index);
            // From slot 9, one positive wheel notch lands on slot 1; the negative notch that
            // follows lands on slot 0.
            game.Frame(SVector.Zero, wheelTurn: 120);
            Assert.Equal(1, inventory.index);
            game.Frame(SVector.Zero, wheelTurn: -120);
            Assert.Equal(0, inventory.index);

            var hud = game.Worlds.GetChild("World hud");
            // Field reads the private invBig widget so the test can see whether it is shown.
            var big = (Widget)GameFixture.Field(hud, "invBig");
            // (232, 566) is the screen point of the inventory button; a second click there hides
            // the big inventory again.
            game.Click(new SVector(232, 566));
            Assert.True(big.Show);
            game.Click(new SVector(232, 566));
            Assert.False(big.Show);
        }

        [Fact]
        public void HudCrafterTurnsLogIntoWoodAndTakingWoodUsesALog()
        {
            var inventory = game.FlatWorld().player.inventory;
            inventory.Add(game.World.materials.Log.ToItem(), 3);
            // Screen points of the HUD crafter's grid cell and of its result cell.
            var grid = new SVector(722, 30);
            var result = new SVector(678, 30);

            // The whole stack of three logs moves into the grid. Taking the result yields 4 wood
            // and uses one log, so dragging the grid back returns 2.
            game.Drag(GameFixture.Hotbar(2), grid);
            game.Drag(result, GameFixture.Hotbar(5));
            Assert.Equal("Wood", inventory[5].name);
            Assert.Equal(4, inventory[5].stack);

            game.Drag(grid, GameFixture.Hotbar(2));
            Assert.Equal(2, inventory[2].stack);
        }

        [Fact]
        public void TableCraftsInThreeByThreeAndDropsItsItemsWhenPlayerWalksAway()
        {
            var world = game.FlatWorld();
            var inventory = world.player.inventory;
            inventory.Add(world.materials.Log.ToItem(), 3);
            game.Place(world.items.Table, 52, 29);
            game.Frames(1);
            // The frame lets the placed table settle before the right press opens it.
            game.Press(world.grid[52, 29], right: true);

            game.Drag(GameFixture.Hotbar(2), new SVector(208, 164));
            game.Drag(new SVector(122, 122), GameFixture.Hotbar(5));
            Assert.Equal("Wood", inventory[5].name);

            // Walking left for ten frames takes the player out of the table's range. It closes
            // (state 0) and drops the log still in its grid.
            game.Frames(10, Keys.A);
            Assert.Equal(0, world.grid[52, 29].device.state);
            Assert.Contains(world.entities, e => e is MobileItem && ((MobileItem)e).item.name == "Log");
        }

        [Fact]
        public void ChestKeepsItemsAndClosesWhenPlayerWalksAway()
        {
            var world = game.FlatWorld();
            var inventory = world.player.inventory;
            inventory.Add(world.materials.Wool.ToItem(), 5);
            var chest = game.Place(world.items.Chest, 52, 29);
            game.Frames(1);
            game.Press(world.grid[52, 29], right: true);

            // The five wool go into the chest's first cell, leaving hotbar slot 2 empty.
            game.Drag(GameFixture.Hotbar(2), new SVector(122, 122));
            Assert.Null(inventory[2]);
            game.Frames(10, Keys.A);
            // Walking away closes the chest (state 0), but its contents stay inside.
            Assert.Equal(0, chest.state);
            game.Frames(5);

            game.Press(world.grid[52, 29], right: true);
            game.Drag(new SVector(122, 122), GameFixture.Hotbar(2));
            // After reopening the chest, all five wool come back to slot 2.
            Assert.Equal(5, inventory[2].stack);
        }

        [Fact]
        public void LeftPressShearsSheepOnceForThreeWool()
        {
            var world = game.FlatWorld();
            var sheep = new Sheep(world);
            // Stands the sheep on tile (51, 30) in world units.
            sheep.place.BottomLeft = new SVector(51 * 40, 30 * 40);
            game.Frames(1);
            // Counts drops in both entitiesNew and entities, since a fresh drop may not have been
            // moved yet.
            int Wool() => world.entitiesNew.Concat(world.entities).OfType<MobileItem>().Count(e => e.item.name == "Wool");

            game.Frame(sheep.place.Center + world.Camera.Focus, left: true);
            // A frame without the button releases the press; the single shearing gives three wool.
            game.Frame(sheep.place.Center + world.Camera.Focus);
            Assert.Equal(3, Wool());
            game.Frame(sheep.place.Center + world.Camera.Focus, left: true);
            // A second press gives no more wool.
            Assert.Equal(3, Wool());
        }

        [Fact]
        public void ExtraItemsOptionTogglesAndGivesTestItemsToNextWorld()
        {
            game.Menu("Options");
            var options = game.Root.GetChild("Menu").GetChild("Options");
            // The button is found by its current label, which changes with the setting.
            var extra = (Button)options.GetChild("Extra items: Disabled");
            game.Click(extra.Place.Center);
            Assert.Equal("Extra items: Enabled", extra.Text);
            game.Click(options.GetChild("Back").Place.Center);
            Assert.True(game.Root.GetChild("Menu").GetChild("Main menu").Show);

            game.Menu("New world");
            // With the option on, a new world's player starts with an Iron Hammer.
            Assert.Contains(GameFixture.Items(game.World.player.inventory), i => i != null && i.name == "Iron Hammer");

            game.Menu("Options");
            // Turned off again so worlds made afterwards start with the normal inventory.
            game.Click(extra.Place.Center);
            Assert.Equal("Extra items: Disabled", extra.Text);
        }
    }
}
