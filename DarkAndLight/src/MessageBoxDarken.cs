using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace DarkAndLight
{
	/// <summary>
	/// Text box drawn on a dark-gray backing rectangle. Text color follows the global theme: red
	/// for Dark, blue otherwise.
	/// </summary>
	public class MessageBoxDarken
	{
		///The position.
		public Vector2 vectBoxPosition;
		///The message
		private string message;
		/// <summary>
		/// Write-only, so the message can change between frames while the box stays in place.
		/// </summary>
		public string Message
		{
			set { message = value; }
		}
		public MessageBoxDarken(string strVar, int Xpos, int Ypos) 
		{
			message = strVar;
			vectBoxPosition = new Vector2(Xpos, Ypos);
		}
		/// <summary>
		/// Draws the message box with a specified font.
		/// </summary>
		/// <param name="spriteBatch">The SpriteBatch used to draw the message box.</param>
		/// <param name="font">The font to draw the text in.</param>
		public void Draw(SpriteBatch spriteBatch, SpriteFont font, Texture2D textureb)
		{
			// The backing rectangle extends 10 px on each side horizontally and 5 px vertically.
			// For text measuring 100x20 at (50,40), the rectangle is (40,35,120,30).
			int intOffset = 10;
			int intOffset2 = 5;
			Vector2 vectBoxsize = font.MeasureString(message);

			spriteBatch.Draw(textureb, new Rectangle((int)(vectBoxPosition.X - intOffset), (int)(vectBoxPosition.Y - intOffset2), (int)(vectBoxsize.X + 2 * intOffset), (int)(vectBoxsize.Y + 2 * intOffset2)), Color.DarkGray);
			if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark)
			{
				spriteBatch.DrawString(font, message, vectBoxPosition, Color.Red);
			} else {
				spriteBatch.DrawString(font, message, vectBoxPosition, Color.Blue);
			}
		}
		/// <summary>
		/// Draws the message box with a specified font.
		/// </summary>
		/// <param name="spriteBatch">The SpriteBatch used to draw the message box.</param>
		/// <param name="font">The font to draw the text in.</param>
		/// <param name="posVar">The position where the box is placed.</param>
		public void Draw(SpriteBatch spriteBatch, SpriteFont font, Vector2 posVar, Texture2D textureb)
		{
			int intOffset = 10;
			int intOffset2 = 5;
			Vector2 vectBoxsize = font.MeasureString(message);

			spriteBatch.Draw(textureb, new Rectangle((int)posVar.X - intOffset, (int)posVar.Y - intOffset2, (int)(vectBoxsize.X + 2 * intOffset), (int)(vectBoxsize.Y + 2 * intOffset2)), Color.DarkGray);
			if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark) {
				spriteBatch.DrawString(font, message, posVar, Color.Red);
			} else {
				spriteBatch.DrawString(font, message, posVar, Color.Blue);
			}
		}
	}
	/// <summary>
	/// Variant with a 50x50 image at the box origin. The text is shifted right by the image width.
	/// </summary>
	class MessageBoxDarkenInfos
	{
		///The position.
		public Vector2 vectBoxPosition;
		///The message
		private string message;
		public string Message
		{
			set { message = value; }
		}
		public MessageBoxDarkenInfos(string strVar, int Xpos, int Ypos) 
		{
			message = strVar;
			vectBoxPosition = new Vector2(Xpos, Ypos);
		}
		/// <summary>
		/// Draws the message box with a specified font.
		/// </summary>
		/// <param name="spriteBatch">The SpriteBatch used to draw the message box.</param>
		public void Draw(SpriteBatch spriteBatch, Texture2D texVar, SpriteFont font, Texture2D textureb)
		{
			int intOffset = 10;
			int intOffset2 = 5;
			// Both the image width and the text offset, so the box is widened by this amount. The
			// box height still follows only the text, so an image taller than the text extends
			// past the box.
			int sizeTextureVar = 50;
			Vector2 vectBoxsize = font.MeasureString(message);

			// Boite

			spriteBatch.Draw(textureb, new Rectangle((int)(vectBoxPosition.X - intOffset), (int)(vectBoxPosition.Y - intOffset2), (int)(vectBoxsize.X + sizeTextureVar + 2 * intOffset), (int)(vectBoxsize.Y + 2 * intOffset2)), Color.DarkGray);

			// Image

			spriteBatch.Draw(texVar, new Rectangle((int)vectBoxPosition.X, (int)vectBoxPosition.Y, sizeTextureVar, sizeTextureVar), Color.White);

			// Texte

			Vector2 vectBoxPosText = new Vector2 (vectBoxPosition.X +sizeTextureVar,vectBoxPosition.Y);

			if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark) {
				spriteBatch.DrawString (font, message, vectBoxPosText, Color.Red);
			}
			else {
				spriteBatch.DrawString (font, message, vectBoxPosText, Color.Blue);
			}
		}
	}
}
