using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Squares.Helper
{
    /// <summary>
    /// Draws sprites and text through a SpriteBatch, shifted by Focus: screen = world + Focus. A
    /// null texture draws a white fill tinted by the colour.
    /// </summary>
    public class Camera
    {
        private Game game;
        private SpriteBatch batch;
        private Texture2D white;
        private SpriteFont font;

        public SVector Focus { get; set; }

        public Camera(Game game)
        {
            this.game = game;
            batch = new SpriteBatch(game.GraphicsDevice);
            white = new Texture2D(game.GraphicsDevice, 1, 1);
            white.SetData(new[] { Color.White });
            font = game.Content.Load<SpriteFont>("fonts/baseFont");
        }

        /// <summary>
        /// The area drawn to: the back buffer, or the bound render target.
        /// </summary>
        public SRectangle Viewport
        {
            get
            {
                var v = game.GraphicsDevice.Viewport;
                return new SRectangle(v.X, v.Y, v.Width, v.Height);
            }
        }

        public SVector Unproject(SVector position)
        {
            return position - Focus;
        }

        public SVector Unproject(int x, int y)
        {
            return Unproject(new SVector(x, y));
        }

        /// <summary>
        /// Colours carry straight alpha, so blending is non-premultiplied.
        /// </summary>
        public void Begin()
        {
            batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
        }

        public void End()
        {
            batch.End();
        }

        private Rectangle ToScreen(SRectangle place)
        {
            return new Rectangle(place.X + Focus.X, place.Y + Focus.Y, place.Width, place.Height);
        }

        private Vector2 ToScreen(SVector position)
        {
            return new Vector2(position.X + Focus.X, position.Y + Focus.Y);
        }

        public void Draw(Texture2D texture, SRectangle place, Color color)
        {
            batch.Draw(texture ?? white, ToScreen(place), color);
        }

        public void Draw(Texture2D texture, SRectangle place, Rectangle source, Color color)
        {
            Draw(texture, place, source, color, SVector.Zero, 0);
        }

        /// <summary>
        /// The origin is in source pixels, and the sprite turns about it.
        /// </summary>
        public void Draw(Texture2D texture, SRectangle place, Rectangle source, Color color, SVector origin, float rotation)
        {
            Vector2 o = new Vector2(origin.X, origin.Y);
            if (texture == null)
                batch.Draw(white, ToScreen(place), null, color, rotation, o / new Vector2(source.Width, source.Height), SpriteEffects.None, 0);
            else
                batch.Draw(texture, ToScreen(place), source, color, rotation, o, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, SVector position, Rectangle source, Color color, SVector origin, float rotation, SpriteEffects effects = SpriteEffects.None)
        {
            Vector2 o = new Vector2(origin.X, origin.Y);
            if (texture == null)
            {
                Vector2 size = new Vector2(source.Width, source.Height);
                batch.Draw(white, ToScreen(position), null, color, rotation, o / size, size, effects, 0);
            }
            else
                batch.Draw(texture, ToScreen(position), source, color, rotation, o, 1f, effects, 0);
        }

        /// <summary>
        /// White text in fonts/baseFont; null text draws nothing.
        /// </summary>
        public void DrawString(string text, SVector position)
        {
            if (text != null)
                batch.DrawString(font, text, ToScreen(position), Color.White);
        }

        /// <summary>
        /// Text with a shadow one pixel down and right.
        /// </summary>
        public void DrawString(string text, SVector position, Color color, Color shadow, SpriteFont font)
        {
            batch.DrawString(font, text, ToScreen(position) + Vector2.One, shadow);
            batch.DrawString(font, text, ToScreen(position), color);
        }

        /// <summary>
        /// Outline drawn inside the rectangle.
        /// </summary>
        public void DrawFrame(SRectangle place, Color color, int thickness)
        {
            Draw(null, new SRectangle(place.X, place.Y, place.Width, thickness), color);
            Draw(null, new SRectangle(place.X, place.Bottom - thickness, place.Width, thickness), color);
            Draw(null, new SRectangle(place.X, place.Y, thickness, place.Height), color);
            Draw(null, new SRectangle(place.Right - thickness, place.Y, thickness, place.Height), color);
        }

        /// <summary>
        /// Hue in degrees, saturation and value from 0 to 1.
        /// </summary>
        public static Color HSVtoRGB(float hue, float saturation, float value)
        {
            float c = value * saturation;
            float h = (hue % 360 + 360) % 360 / 60;
            float x = c * (1 - Math.Abs(h % 2 - 1));
            float m = value - c;
            Vector3 rgb;
            if (h < 1) rgb = new Vector3(c, x, 0);
            else if (h < 2) rgb = new Vector3(x, c, 0);
            else if (h < 3) rgb = new Vector3(0, c, x);
            else if (h < 4) rgb = new Vector3(0, x, c);
            else if (h < 5) rgb = new Vector3(x, 0, c);
            else rgb = new Vector3(c, 0, x);
            return new Color(rgb + new Vector3(m));
        }

        /// <summary>
        /// A render target with its own depth buffer.
        /// </summary>
        public static RenderTarget2D CreateRenderTarget2D(GraphicsDevice device, int width, int height, int mipLevels, SurfaceFormat format)
        {
            return new RenderTarget2D(device, width, height, mipLevels > 1, format, DepthFormat.Depth24Stencil8);
        }
    }
}
