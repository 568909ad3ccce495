/*
 * Checks the simulation rules: heat exchange, heat-driven gates, wires and doors, burning and
 * melting, water flow, light, wire sprites and sapling growth. Some tests step one system by hand
 * (grid.Tick, UpdateWater, Material.Tick, device.Update), so only that system runs. Others run
 * whole frames. Gate places a device with three heat terminals and updates it once, and HeatAt
 * reads a terminal's temperature back.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Squares.Gameplay;
using Squares.Gameplay.Entities.Devices;
using Squares.Helper;
using Xunit;

namespace Squares.Tests
{
    [Collection("Game")]
    public class SimulationTests
    {
        GameFixture game;

        public SimulationTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// A bare Heatable with only the three heat values, so Heat.EnergyFlow can be checked
        /// without tiles.
        /// </summary>
        class Body : Heatable
        {
            public float HeatTemperature { get; set; }
            public float HeatResistancy { get; set; }
            public float HeatCapacity { get; set; }
        }

        [Fact]
        public void HeaterWarmsTileHeatSpreadsAndHurtsPlayer()
        {
            var world = game.FlatWorld();
            world.player.inventory[30] = world.items.Heater;
            world.player.inventory.index = 30;
            // Each Heater use adds heat to the tile under the player. After five uses the tile
            // must be between 300 and 500, and its right-hand neighbour must have warmed.
            var tile = world.player.TileFoot;
            for (int i = 0; i < 5; i++)
                game.Press(tile, right: true);
            Assert.InRange(tile.HeatTemperature, 300, 500);
            Assert.True(world.grid[tile.x + 1, tile.y].HeatTemperature > 0);

            int hp = world.player.Hp;
            // 64 frames on the hot tile must cost hp and fade in the curtain.
            game.Frames(64);
            Assert.True(world.player.Hp < hp);
            Assert.True(world.player.curtain.Alpha > 0);
        }

        [Fact]
        public void LeverDrivesDoorsThroughWire()
        {
            var world = game.FlatWorld();
            var grid = world.grid;
            var lever = game.Place(world.items.Lever, 52, 29);
            game.Place(world.items.Wire, 53, 29);
            // Doors on top of the wire fill (53, 28) and (53, 27) with glass while the lever is
            // off.
            game.Place(world.items.Doors, 53, 28);
            game.Frames(5);
            Assert.Same(world.materials.Glass, grid[53, 28].material);
            Assert.Same(world.materials.Glass, grid[53, 27].material);

            game.Press(grid[52, 29], right: true);
            game.Frames(5);
            // Pressing the lever sets state 1. The wire passes this on, and the doors' lower tile
            // turns to air.
            Assert.Equal(1, lever.state);
            Assert.Same(world.materials.Air, grid[53, 28].material);
        }

        [Fact]
        public void EnergyFlowSharesHeatByCapacityAndResistance()
        {
            var a = new Body { HeatTemperature = 100, HeatCapacity = 10 };
            var b = new Body { HeatTemperature = 0, HeatCapacity = 10 };
            Heat.EnergyFlow(a, b);
            // Equal capacities and no resistance: both end at the mean, 50.
            Assert.Equal(50, a.HeatTemperature);
            Assert.Equal(50, b.HeatTemperature);

            a = new Body { HeatTemperature = 100, HeatCapacity = 30, HeatResistancy = 4 };
            b = new Body { HeatTemperature = 0, HeatCapacity = 10, HeatResistancy = 5 };
            Heat.EnergyFlow(a, b);
            // Energy is kept: a gives 2.5 * 30 = 75 and b takes 7.5 * 10 = 75. Full balance at
            // (3000 + 0) / 40 = 75 degrees would move 750, so one tenth moves, matching 1 / (1 + 4
            // + 5).
            Assert.Equal(97.5f, a.HeatTemperature, 3);
            Assert.Equal(7.5f, b.HeatTemperature, 3);

            a = new Body { HeatTemperature = 100, HeatCapacity = 10, HeatResistancy = -100 };
            b = new Body { HeatTemperature = 0, HeatCapacity = 10 };
            Heat.EnergyFlow(a, b);
            // A negative resistance still gives exactly the even split of 50, as zero resistance
            // does.
            Assert.Equal(50, b.HeatTemperature);
        }

        [Fact]
        public void MaterialTicksIgniteBurnMeltAndCrystallise()
        {
            var world = game.FlatWorld();
            var m = world.materials;
            var grid = world.grid;

            var leaves = grid[45, 20];
            leaves.material = m.Leaves;
            // Cold leaves do not catch fire on a tick.
            grid.Tick();
            Assert.False(leaves.onFire);
            grid[45, 19].HeatTemperature = 500;
            // With the tile above at 500, one tick sets the leaves burning at 50 degrees. Five
            // more ticks burn them to air.
            grid.Tick();
            Assert.True(leaves.onFire);
            Assert.Equal(50, leaves.HeatTemperature);
            for (int i = 0; i < 5; i++)
                grid.Tick();
            Assert.Same(m.Air, leaves.material);

            var ore = grid[47, 20];
            ore.material = m.OreIron;
            ore.HeatTemperature = 450;
            // Iron ore stays solid at 450 and melts at 600. The liquid stays liquid at 600 and
            // solidifies to iron at 300.
            m.OreIron.Tick(ore);
            Assert.Same(m.OreIron, ore.material);
            ore.HeatTemperature = 600;
            m.OreIron.Tick(ore);
            Assert.Same(m.LiquidIron, ore.material);
            m.LiquidIron.Tick(ore);
            Assert.Same(m.LiquidIron, ore.material);
            ore.HeatTemperature = 300;
            m.LiquidIron.Tick(ore);
            Assert.Same(m.Iron, ore.material);
        }

        [Fact]
        public void WaterFallsThenSpreadsOnTheFloor()
        {
            var world = game.FlatWorld();
            var grid = world.grid;
            var water = grid.Water;
            void Pour(Tile tile)
            {
                // Both waterMass and massNew are set, and AddWaterTile puts the tile in the list
                // that UpdateWater processes.
                tile.waterMass = tile.massNew = 1;
                water.AddWaterTile(tile);
            }

            Pour(grid[45, 20]);
            water.UpdateWater();
            // In open air, one pass sends half of the unit down and a quarter to each side,
            // leaving none behind.
            Assert.Equal(0.5f, grid[45, 21].waterMass);
            Assert.Equal(0.25f, grid[44, 20].waterMass);
            Assert.Equal(0, grid[45, 20].waterMass);

            Pour(grid[55, 29]);
            water.UpdateWater();
            // On the floor the water cannot fall, so half stays and a quarter goes to each side.
            Assert.Equal(0.5f, grid[55, 29].waterMass);
            Assert.Equal(0.25f, grid[54, 29].waterMass);
            Assert.Equal(0.25f, grid[56, 29].waterMass);

            // Water in a tile that turns solid goes up into the tile above.
            Pour(grid[45, 5]);
            grid[45, 5].material = world.materials.Stone;
            water.UpdateWater();
            Assert.Equal(1, grid[45, 4].waterMass);

            // A tile drained in a pass and filled again by a later neighbour keeps flowing.
            Pour(grid[50, 5]);
            grid[50, 5].waterMass = grid[50, 5].massNew = 0.05f;
            Pour(grid[51, 5]);
            water.UpdateWater();
            Assert.True(grid[50, 5].waterMass > 0);
            // The drained and refilled tile must still be in the private waterTiles list.
            Assert.Contains(grid[50, 5], (System.Collections.Generic.List<Tile>)GameFixture.Field(water, "waterTiles"));
        }

        [Fact]
        public void SunLightsSurfaceAndTorchLightsCave()
        {
            var world = game.FlatWorld();
            var grid = world.grid;
            // Digs a 5 by 2 cave under the floor at columns 44 to 48.
            for (int x = 44; x <= 48; x++)
                for (int y = 31; y <= 32; y++)
                    grid[x, y].material = world.materials.Air;
            game.Frames(1);
            Assert.Equal(0, grid[46, 25].CurrentLight);
            // A lower value means more light. Open air at row 25 is 0 and the sealed cave floor is
            // 235. A torch tile is 50, and the tiles one, two and four away are 70, 90 and 130.
            Assert.Equal(235, grid[46, 32].CurrentLight);

            game.Place(world.items.Torch, 46, 31);
            game.Frames(1);
            Assert.Equal(50, grid[46, 31].CurrentLight);
            Assert.Equal(70, grid[47, 31].CurrentLight);
            Assert.Equal(90, grid[48, 31].CurrentLight);
            // The torch lights through the dirt around its cave, ring by ring.
            Assert.Equal(130, grid[50, 31].CurrentLight);

            // A torch picked up and placed again still lights its tile.
            var torch = grid[46, 31].device;
            // Hp 0 destroys the torch; its drop is the newest MobileItem, and that drop is placed
            // again.
            torch.Hp = 0;
            game.Place(world.entitiesNew.OfType<MobileItem>().Last().item, 46, 31);
            game.Frames(1);
            Assert.Equal(50, grid[46, 31].CurrentLight);

            // A torch near the top edge lights what is on the grid; one far outside the lit area does nothing.
            grid[46, 2].material = world.materials.Dirt;
            game.Place(world.items.Torch, 46, 3);
            // A tile preset to 200 light keeps 200 even with a torch placed on it.
            grid[10, 20].CurrentLight = 200;
            game.Place(world.items.Torch, 10, 20);
            game.Frames(1);
            Assert.True(grid[46, 3].CurrentLight <= 50);
            Assert.Equal(200, grid[10, 20].CurrentLight);
        }

        [Fact]
        public void WireShapeFollowsItsNeighbours()
        {
            var world = game.FlatWorld();
            var wire = game.Place(world.items.Wire, 45, 10);
            // A lone wire's sprite rectangle; a neighbour on the right keeps it straight.
            var straight = wire.sourceRectangle;
            game.Place(world.items.Wire, 46, 10);
            Assert.Equal(straight, wire.sourceRectangle);
            game.Place(world.items.Wire, 45, 11);
            // Each further neighbour, below, left and above, picks another part of the sprite
            // sheet.
            Assert.Equal(new Microsoft.Xna.Framework.Rectangle(1, 1, 26, 26), wire.sourceRectangle);
            game.Place(world.items.Wire, 44, 10);
            Assert.Equal(new Microsoft.Xna.Framework.Rectangle(85, 1, 40, 26), wire.sourceRectangle);
            game.Place(world.items.Wire, 45, 9);
            Assert.Equal(new Microsoft.Xna.Framework.Rectangle(43, 1, 40, 40), wire.sourceRectangle);
        }

        /// <summary>
        /// A device at x, 10 with terminals left, right and below at the given heats; it updates
        /// once.
        /// </summary>
        void Gate(Item item, Item terminal, int x, float left, float right, float below = 0)
        {
            var device = game.Place(item, x, 10);
            ((Heatable)game.Place(terminal, x - 1, 10)).HeatTemperature = left;
            ((Heatable)game.Place(terminal, x + 1, 10)).HeatTemperature = right;
            ((Heatable)game.Place(terminal, x, 11)).HeatTemperature = below;
            // One Update reads the terminals and sets the output terminal's heat. For the AND and
            // OR gates that is the one below; for the NOT gate it is the right-hand one.
            device.Update(game.Input);
        }

        float HeatAt(int x, int y)
        {
            // Throws if the tile has no device.
            return ((Heatable)game.World.grid[x, y].device).HeatTemperature;
        }

        [Fact]
        public void GatesSetTheirOutputFromTheirInputs()
        {
            var items = game.FlatWorld().items;
            Gate(items.GateAnd, items.Wire, 5, 500, 500);
            // Hot on both sides makes AND hot below; one side cold makes it cold.
            Assert.True(HeatAt(5, 11) > 100);
            Gate(items.GateAnd, items.Wire, 10, 500, 0);
            Assert.True(HeatAt(10, 11) < -100);
            // OR is hot below if either side is hot and cold if both are 0.
            Gate(items.GateOr, items.Wire, 15, 0, 500);
            Assert.True(HeatAt(15, 11) > 100);
            Gate(items.GateOr, items.Wire, 20, 0, 0);
            Assert.True(HeatAt(20, 11) < -100);
            // NOT reads its left terminal and writes the opposite heat to its right terminal.
            Gate(items.GateNot, items.Wire, 25, 500, 0);
            Assert.True(HeatAt(26, 10) < -100);
            Gate(items.GateNot, items.Wire, 30, -500, 0);
            Assert.True(HeatAt(31, 10) > 100);
        }

        [Fact]
        public void ValvePassesHeatOnlyWhileItsMiddleIsHot()
        {
            var items = game.FlatWorld().items;
            Gate(items.Transistor, items.Pipe, 5, 1000, 0);
            // With the terminal below at 0, no heat from the left pipe at 1000 reaches the right
            // pipe.
            Assert.Equal(0, HeatAt(6, 10));
            Gate(items.Transistor, items.Pipe, 10, 1000, 0, 500);
            // With 500 below, the right pipe warms past 100.
            Assert.True(HeatAt(11, 10) > 100);
        }

        [Fact]
        public void FridgeCoolsItsLeftSideAndWarmsItsRight()
        {
            var items = game.FlatWorld().items;
            Gate(items.Fridge, items.Wire, 5, 0, 0);
            // With both wires at 0, one update cools the left wire and warms the right one.
            Assert.True(HeatAt(4, 10) < 0);
            Assert.True(HeatAt(6, 10) > 0);
        }

        [Fact]
        public void SaplingGrowsIntoTreeAfterElevenTicks()
        {
            var world = game.FlatWorld();
            var tree = game.Place(world.items.Tree, 45, 29);
            // Ten ticks leave the sapling as a device on an air tile.
            for (int i = 0; i < 10; i++)
                tree.Tick();
            Assert.Same(world.materials.Air, world.grid[45, 29].material);
            tree.Tick();
            // The eleventh tick puts a log in its place and leaves up at (43, 25), and removes the
            // device.
            Assert.Same(world.materials.Log, world.grid[45, 29].material);
            Assert.Same(world.materials.Leaves, world.grid[43, 25].material);
            Assert.Null(world.grid[45, 29].device);

            // A sapling by the right-hand frame has no room to grow and stays a sapling.
            int x = world.grid.width - 2;
            world.grid[x, 29].material = world.materials.Air;
            world.grid[x, 30].material = world.materials.Dirt;
            var edge = game.Place(world.items.Tree, x, 29);
            for (int i = 0; i < 11; i++)
                edge.Tick();
            // Eleven ticks later the sapling device is still there.
            Assert.Same(edge, world.grid[x, 29].device);
        }
    }
}
