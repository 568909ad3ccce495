/*
 * Owns the active game world as the widget named World. It creates, replaces, loads and saves the
 * world, and forwards each frame's update and draw to it. Assigning the World property is the
 * single switch point: it swaps the player HUD and makes this widget the root's visible child.
 * Saves go to a world.save file in the working directory through binary serialization, and
 * failures are shown in a pop-up instead of thrown.
 */
using Squares.Save;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Squares.Gui 
{
    public class WorldManager : Squares.Helper.Widgets.Widget
    {
        private Squares.Gameplay.World world;

        public Squares.Gameplay.World World 
        {
            get { return world; }
            private set 
            {
                // The old HUD is removed before the new world is stored. Assigning null stops
                // here, leaving no world and no HUD.
                var oldWorldHud = GetChild("World hud"); if (oldWorldHud != null) { oldWorldHud.Remove(); }
                this.world = value;
                if (value == null) { return; }
                new PlayerHud(this, World);
                this.Manager.Root.ShowOneChild("World");
            }
        } 

        public WorldManager(Squares.Helper.Widgets.Widget widget)
            : base(widget)
        {
            Name = "World";

            // Registered under its runtime type so other code can fetch it from the game services.
            this.Game.Services.AddService(this.GetType(), this);
        }
        public void NewWorld()
        {
            this.World = new Squares.Gameplay.World(this);
        }
        public void CloseWorld()
        {
            // Clearing the world also removes the HUD through the setter.
            if (this.World == null) { return; }
            this.World = null;
        }

        public void Load()
        {
            // worldSave stays null on any failure, so the current world is kept.
            WorldSaveData worldSave = null;
            try
            {
                using (Stream stream = new FileStream("world.save", FileMode.Open))
                {
                    IFormatter formatter = new BinaryFormatter();
                    worldSave = (WorldSaveData)formatter.Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                this.Manager.PopUp = new Squares.Helper.Widgets.MessageBox(this.Manager, "Load failed", "Error");
                Console.WriteLine(e.Message);
            }

            if (worldSave != null)
            {
               this.World = new Squares.Gameplay.World(this, worldSave);
            }
        }
        public void Save()
        {
            // Nothing is written without a world, so an existing save file is left as it is.
            if (this.World == null) { return; }
            var worldSave = this.World.Save();
            try
            {
                // Create truncates any previous save before writing.
                using (Stream stream = new FileStream("world.save", FileMode.Create))
                {
                    IFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, worldSave);
                }
            }
            catch (Exception e)
            {
                this.Manager.PopUp = new Squares.Helper.Widgets.MessageBox(this.Manager, "Save failed", "Error");
                Console.WriteLine(e.Message);
            }
        }
        public void GeneratePng()
        {
            if (World == null) { return; }
            World.GeneratePng();
        }


        private void Initialize()
        {
            this.Game.Services.AddService(this.GetType(), this);
        }

        protected override void DrawElement()
        {
            base.DrawElement();
            if (this.World != null)
            {
                this.World.Draw();
            }
        }

        protected override void UpdateElement()
        {
            base.UpdateElement();
            if (this.World != null)
            {
                this.World.Update();
            }
        }
    }
}
