using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Squares.Gameplay.Items;
using Squares.Gui;
using Squares.Helper;
using Squares.Save;

namespace Squares.Gameplay
{
	/// <summary>
	/// przedmiot
	/// </summary>
	public class Item
	{
        public string recipe;
        public int recipeAmount = 1;
        public Color color;
        public Texture2D texture;
        public Rectangle sourceRectangle;
        /// <summary>
        /// Nazwa
        /// </summary>
        public virtual string name { get; set; }
        /// <summary>
        /// tekst
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return name;
        }
        /// <summary>
        /// liczba zasobu
        /// </summary>
        public int stack = 1;
        /// <summary>
        /// zapis
        /// </summary>
        /// <returns></returns>
        public ItemSaveData Save()
        {
            // Only name and stack are written; texture, color and recipe must be rebuilt from the
            // name when loading.
            return new ItemSaveData
            {
                name = name,
                stack = stack
            };
        }
        /// <summary>
        /// utwórz nowy przemiot
        /// </summary>
        /// <param name="name"></param>
        /// <param name="texture"></param>
        /// <param name="source"></param>
        /// <param name="color"></param>
        public Item(string name, Texture2D texture, Rectangle source, Color color)
        {
            this.name = name;            
            this.texture = texture;
            sourceRectangle = source;
            this.color = color;
        }        
        /// <summary>
        /// kopia
        /// </summary>
        public Item Copy
        {
            get
            {
                // MemberwiseClone is shallow: the copy shares texture, color and recipe with the
                // original, and later changes to stack on either side stay separate.
                return this.MemberwiseClone() as Item;
            }
        }
        /// <summary>
        /// Akcja prawy klawisz na kaflu
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public virtual bool ItemActionR(Tile c)
        {
            return false;
        }
        /// <summary>
        /// Akcja klawisz myszy na kaflu
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public virtual bool ItemActionM(Tile c)
        {
            return false;
        }
        /// <summary>
        /// porównaj z innym przedmiotem
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual bool Compare(Item item)
        {
            // Equality is by runtime type only, so two items of the same class match even when
            // name or stack differ; subclasses override this to narrow it.
            if (this.GetType() == item.GetType())
            {                
                    return true;
            }
            return false;
        }
        /// <summary>
        /// rysuj
        /// </summary>
        /// <param name="c"></param>
        /// <param name="place"></param>
        public virtual void Draw(Camera c, SRectangle place)
        {
            // The item is drawn into whatever rectangle the caller passes, so slot size is set by
            // the GUI, not by sourceRectangle.
            c.Draw(texture, place, sourceRectangle, color);
        }
    }
}
