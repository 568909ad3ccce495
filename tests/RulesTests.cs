/*
 * Calls the gameplay rules directly, with little or no input: tile damage and building, inventory
 * stacking, taking and slot stepping, crafting recipes through the Crafter's private Craft method,
 * and moving stacks between hotbar slots with the mouse. Each test builds on game.FlatWorld() and
 * asserts exact stacks, names or hp fractions.
 */
using System.Linq;
using System.Reflection;
using Squares.Gameplay;
using Squares.Gui;
using Squares.Helper;
using Xunit;

namespace Squares.Tests
{
    [Collection("Game")]
    public class RulesTests
    {
        GameFixture game;

        public RulesTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Counts drops still queued in entitiesNew and is used as a before and after count around
        /// an attack.
        /// </summary>
        int MobileItems()
        {
            return game.World.entitiesNew.OfType<MobileItem>().Count();
        }

        [Fact]
        public void TileAttackHonoursHardnessAndDigsOrDestroys()
        {
            var world = game.FlatWorld();
            var m = world.materials;
            var tile = world.grid[45, 20];

            tile.material = m.Adminium;
            // Adminium ignores even 1000 damage.
            tile.Attack(1000, Damage.Punch);
            Assert.Same(m.Adminium, tile.material);

            tile.material = m.Stone;
            // Against stone, 9 damage does nothing and 10 takes the tile to 199/200 of its hp.
            tile.Attack(9, Damage.Punch);
            Assert.Equal(1f, tile.hpFraction);
            tile.Attack(10, Damage.Punch);
            Assert.Equal(199f / 200, tile.hpFraction);

            tile.Hp = 2;
            int items = MobileItems();
            // With Hp 2, an attack of 11 turns the tile to air without adding a drop. With Hp 3,
            // the attack of 12 below turns it to air and drops CobbleStone.
            tile.Attack(11, Damage.Punch);
            Assert.Same(m.Air, tile.material);
            Assert.Equal(items, MobileItems());

            tile.material = m.Stone;
            tile.Hp = 3;
            tile.Attack(12, Damage.Punch);
            Assert.Same(m.Air, tile.material);
            Assert.Equal("CobbleStone", world.entitiesNew.OfType<MobileItem>().Last().item.name);
        }

        [Fact]
        public void TileBuildIsRefusedOnSolidAloneOrOverPlayer()
        {
            var world = game.FlatWorld();
            var m = world.materials;
            var grid = world.grid;

            // The floor tile (45, 30) is already solid, and (45, 20) floats in the air with
            // nothing beside it; both are refused.
            Assert.False(grid[45, 30].Build(m.Stone));
            Assert.False(grid[45, 20].Build(m.Stone));
            var underPlayer = world.player.TileLegs;
            // A solid block cannot go where the player's legs are, but a ladder can.
            Assert.False(underPlayer.Build(m.Stone));
            Assert.True(underPlayer.Build(m.Ladder));
            Assert.True(grid[45, 29].Build(m.Glass));
            Assert.Same(m.Glass, grid[45, 29].material);
        }

        [Fact]
        public void InventoryAddMergesTakeEmptiesLeftAndRightSkipEmptySlots()
        {
            var world = game.FlatWorld();
            var m = world.materials;
            // A standalone five-slot inventory, not the player's.
            var inventory = new Inventory(world, 5);

            Assert.True(inventory.Add(m.Wool.ToItem(), 3));
            Assert.True(inventory.Add(m.Wool.ToItem(), 2));
            // The second Add merges into slot 0: 3 + 2 = 5.
            Assert.Equal(5, inventory[0].stack);
            inventory[3] = m.Dirt.ToItem();

            inventory.index = 3;
            // Take on the single dirt returns it with stack 0 and clears the slot. Take(0) on the
            // five wool returns stack 4, so Take counts the stack down by one.
            Assert.Equal(0, inventory.Take().stack);
            Assert.Null(inventory[3]);
            Assert.Equal(4, inventory.Take(0).stack);

            inventory[3] = m.Dirt.ToItem();
            inventory.index = 0;
            // Right from 0 skips the empty slots 1 and 2 and lands on 3; from 3 it skips 4 and
            // wraps to 0. Left from 0 wraps back to 3.
            inventory.Right();
            Assert.Equal(3, inventory.index);
            inventory.Right();
            Assert.Equal(0, inventory.index);
            inventory.Left();
            Assert.Equal(3, inventory.index);

            var full = new Inventory(world, 1);
            Assert.True(full.Add(m.Dirt.ToItem()));
            // A full inventory refuses an item it cannot merge.
            Assert.False(full.Add(m.Wool.ToItem()));
        }

        [Fact]
        public void CrafterKeyTrimsToItemsWritesGapsAsNullAndRowsWithHash()
        {
            var world = game.FlatWorld();
            // The Crafter's inventory holds the 3 by 3 grid in slots 0 to 8, row by row, and the
            // result in slot 9.
            var crafter = new Crafter(game.Worlds, 3);
            var inventory = (Inventory)GameFixture.Field(crafter, "inv");
            var craft = typeof(Crafter).GetMethod("Craft", BindingFlags.NonPublic | BindingFlags.Instance);
            // Craft fills the grid from the given names, with missing or null cells left empty. It
            // then invokes the private Craft method and returns the result slot.
            Item Craft(params string[] cells)
            {
                for (int i = 0; i < 9; i++)
                    inventory[i] = cells.Length > i && cells[i] != null ? world.items.FromName(cells[i]) : null;
                craft.Invoke(crafter, null);
                return inventory[9];
            }

            Assert.Null(Craft());
            // Wood in cells 4 and 7, the centre and the one below it, gives a stick.
            Assert.Equal("Stick", Craft(null, null, null, null, "Wood", null, null, "Wood").name);
            Assert.Null(Craft("Wood", null, "Wood"));
            // Seven sticks in this shape make a stack of 6.
            Assert.Equal(6, Craft("Stick", null, "Stick", "Stick", "Stick", "Stick", "Stick", null, "Stick").stack);
            Assert.Equal("Lever", Craft("Stick", null, null, "Wire").name);
            Assert.Equal("Fridge", Craft("Pipe", "Glass", "Pipe").name);
            Assert.Equal("Doors", Craft("Stick", "Stick", "Stick", "Stick", "Glass", "Stick", "Stick", "Glass", "Stick").name);
            Assert.Equal("Pipe cross", Craft(null, "Pipe", null, "Pipe", "Pipe", "Pipe", null, "Pipe").name);
            // Takes the Crafter off again.
            crafter.Remove();
        }

        [Fact]
        public void DropMergesSameItemsSwapsOthersAndRightClickDropsOne()
        {
            var world = game.FlatWorld();
            var inventory = world.player.inventory;
            var wool = world.materials.Wool;
            inventory[2] = wool.ToItem();
            inventory[2].stack = 3;
            inventory[3] = wool.ToItem();
            inventory[3].stack = 2;

            game.Drag(GameFixture.Hotbar(2), GameFixture.Hotbar(3));
            Assert.Null(inventory[2]);
            // Dragging onto the same item merges: 3 + 2 = 5, and the source empties.
            Assert.Equal(5, inventory[3].stack);

            game.Drag(GameFixture.Hotbar(0), GameFixture.Hotbar(1));
            // Different items swap places: the Flints from slot 1 and the Waterfall from slot 0.
            Assert.Equal("Waterfall", inventory[0].name);
            Assert.Equal("Flints", inventory[1].name);

            // Pressing slot 3 and moving one unit picks up the five wool. With the right button
            // added over slot 6, one wool goes there. Over slot 0, which holds the Waterfall, the
            // slot stays as it was. Releasing over slot 7 puts the other four there.
            game.Frame(GameFixture.Hotbar(3), left: true);
            game.Frame(GameFixture.Hotbar(3) + SVector.One, left: true);
            game.Frame(GameFixture.Hotbar(6), left: true, right: true);
            game.Frame(GameFixture.Hotbar(0), left: true);
            game.Frame(GameFixture.Hotbar(0), left: true, right: true);
            game.Frame(GameFixture.Hotbar(7));
            Assert.Equal(1, inventory[6].stack);
            Assert.Equal(4, inventory[7].stack);
            Assert.Equal("Waterfall", inventory[0].name);
            Assert.Null(inventory[3]);
        }
    }
}
