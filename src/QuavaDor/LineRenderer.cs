/*
 * Draws lines and circles inside a caller's SpriteBatch by stretching and rotating one small white
 * texture, tinted by the colour argument. Circles are built from DrawLine chords, so the batch
 * must already be begun before either method is called.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace QuavaDor
{
	public class LineRenderer
	{
		private RenderTarget2D lineTexture;

		public LineRenderer(GraphicsDevice graphicsDevice)
		{
			// A 2x3 texture is cleared to white once, and setting the target back to null restores
			// the back buffer before any other drawing.
			lineTexture = new RenderTarget2D(graphicsDevice, 2, 3);
			graphicsDevice.SetRenderTarget(lineTexture);
			graphicsDevice.Clear(Color.White);
			graphicsDevice.SetRenderTarget(null);
		}

		public void DrawLine(SpriteBatch spriteBatch, Vector2 point1, Vector2 point2, float thickness, Color color)
		{
			// calculate the distance between the two vectors
			Vector2 edge = point2 - point1;
			float length = edge.Length();

			float angle = (float)Math.Atan2(edge.Y, edge.X);

			// Scale length/2 stretches the 2-pixel width to the full length (points 100 pixels
			// apart give 50), and thickness/3 stretches the 3-pixel height to the thickness.
			// Origin (0,1) pins the start at point1, and rotating by angle points the line at
			// point2.
			spriteBatch.Draw(lineTexture
							, point1
							, null
							, color
							, angle
							, new Vector2(0, 1)
							, new Vector2(length / 2, thickness / 3)
							, SpriteEffects.None
							, 0);
		}

		public void DrawCircle(SpriteBatch spriteBatch, Vector2 center, Double R, float thickness, Color color)
		{
			const float from = 0;
			const float to = 360F * (2 * (float)Math.PI / 360F);
			const double step = 25;
			// The angle step is 2π/25, about 0.251 rad, so R = 100 gives chords about 25 pixels
			// long, each drawn from angle i to i + x0.
			float x0 = (to - from) / (float)step;

			Vector2 point1 = new Vector2();
			Vector2 point2 = new Vector2();
			for (float i = from; i <= to; i += x0)
			{
				point1.X = (float)(R * Math.Cos(i) + center.X);
				point1.Y = (float)(R * Math.Sin(i) + center.Y);
				point2.X = (float)(R * (float)Math.Cos(i + x0) + center.X);
				point2.Y = (float)(R * (float)Math.Sin(i + x0) + center.Y);

				DrawLine(spriteBatch, point1, point2, thickness, color);
			}

		}
	}

}
