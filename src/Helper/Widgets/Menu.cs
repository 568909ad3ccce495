namespace Squares.Helper.Widgets
{
    /// <summary>
    /// A screen with a column of buttons in its middle.
    /// </summary>
    public class Menu : Widget
    {
        public Menu(Widget parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Stacks the buttons in the order they were made, 10 pixels apart.
        /// </summary>
        public void ArrangeButtons()
        {
            Place = Camera.Viewport;

            int height = 0;
            foreach (Widget c in children)
                height += c.Size.Y + 10;

            int y = (Place.Height - height) / 2;
            foreach (Widget c in children)
            {
                c.Position = new SVector((Place.Width - c.Size.X) / 2, y);
                y += c.Size.Y + 10;
            }
        }
    }
}
