/*
 * Built on the manager with no parent, so it stays out of the widget tree and is shown by
 * assigning it to PopUp, which updates before the tree and takes the mouse first.
 */
using Microsoft.Xna.Framework;

namespace Squares.Helper.Widgets
{
    /// <summary>
    /// A pop-up that shows its caption and text over the whole screen until a click closes it.
    /// </summary>
    public class MessageBox : Widget
    {
        private string text;
        private string caption;

        public MessageBox(InterfaceManager manager, string text, string caption)
            : base(manager)
        {
            this.text = text;
            this.caption = caption;
            Place = Camera.Viewport;
            // Covering the whole viewport, any press on the screen reaches Widget_Pressed.
            Enabled = true;
        }

        protected override void Widget_Pressed(MouseButton button)
        {
            // Clears only when still the current pop-up, so a newer one set meanwhile stays.
            if (Manager.PopUp == this)
                Manager.PopUp = null;
        }

        protected override void DrawElement()
        {
            // In an 800×600 viewport the box is placed at (250,250).
            SRectangle box = new SRectangle(0, 0, 300, 100);
            box.Centerize(Place);

            // Translucent layer dims the screen behind the box.
            Camera.Draw(null, Place, new Color(0, 0, 0, 120));
            Camera.Draw(null, box, new Color(40, 40, 60, 240));
            Camera.DrawFrame(box, Color.Gray, 2);
            Camera.DrawString(caption, box.Position + new SVector(12, 10));
            Camera.DrawString(text, box.Position + new SVector(12, 50));
        }
    }
}
