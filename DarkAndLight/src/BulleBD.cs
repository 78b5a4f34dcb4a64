/*
 * Draws a comic-style speech bubble: a background texture picked by TypeBulle, a scrolling text
 * window inset inside it, and a controller button icon near its lower right. The text window is
 * created on the first Draw and kept in fenetreDefilInfo, so its position, size, text and font all
 * come from that first call. Later calls with another rect, infos or typeB move the background and
 * icon but still draw the first text window. The bubble texture is drawn first, then the icon,
 * then the text on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

namespace DarkAndLight
{
    class BulleBD
    {
        /// <summary>
        /// Pixel insets from the bubble corner to the text: decalX and decalY for most bubbles,
        /// decalX2 as the left inset for the gauche bubble and decalY2 as the top inset for the
        /// haut bubble.
        /// </summary>
        int decalX = 23; int decalY = 15;
        int decalX2 = 90; int decalY2 = 53;
        FenetreDefil fenetreDefilInfo;

        public void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont, Rectangle rect, string infos, TypeBulle typeB, Buttons boutonAAfficher)
        {
            switch (typeB)
            {
                case TypeBulle.droite:
                    spriteBatch.Draw(PlatformerGame.BulleDroiteTexture, rect, Color.White);
                    break;
                case TypeBulle.gauche:
                    spriteBatch.Draw(PlatformerGame.BulleGaucheTexture, rect, Color.White);
                    break;
                case TypeBulle.haut:
                    spriteBatch.Draw(PlatformerGame.BulleHautTexture, rect, Color.White);
                    break;
                case TypeBulle.bas:
                    spriteBatch.Draw(PlatformerGame.BulleBasTexture, rect, Color.White);
                    break;
            }

            Rectangle r = new Rectangle();

            if (fenetreDefilInfo == null)
            {
                switch (typeB)
                {
                    case TypeBulle.droite:
                        // Right and left bubbles lose 126 pixels of width (46 of margin plus 80)
                        // and 30 of height; a 400x200 rect gives a 274x170 text window.
                        fenetreDefilInfo = new FenetreDefil(new Vector2(rect.X + decalX, rect.Y + decalY),
                                        new Vector2(rect.Width - 46-80, rect.Height - 30),
                                        infos, spriteFont,Langue.en);
                        break;
                    case TypeBulle.gauche:
                        fenetreDefilInfo = new FenetreDefil(new Vector2(rect.X + decalX2, rect.Y + decalY),
                                        new Vector2(rect.Width - 46-80, rect.Height - 30),
                                        infos, spriteFont,Langue.en);
                        break;
                    // Top and bottom bubbles only lose the 46-pixel margin in width, so the same
                    // 400x200 rect gives 354x170.
                    case TypeBulle.haut:
                        fenetreDefilInfo = new FenetreDefil(new Vector2(rect.X + decalX, rect.Y + decalY2),
                                        new Vector2(rect.Width - 46, rect.Height - 30),
                                        infos, spriteFont,Langue.en);
                        break;
                    case TypeBulle.bas:
                        fenetreDefilInfo = new FenetreDefil(new Vector2(rect.X + decalX, rect.Y + decalY),
                                        new Vector2(rect.Width - 46, rect.Height - 30),
                                        infos, spriteFont,Langue.en);
                        break;
                }
            }

            switch (typeB)
            {
                case TypeBulle.droite:
                    // The icon is always 45x45; for droite with a 400x200 rect at (0, 0) it sits
                    // at (255, 95).
                    r = new Rectangle(
                                rect.X + rect.Width - 45 - 100,
                                rect.Y + rect.Height - 45 - 60, 45, 45);
                    break;
                case TypeBulle.gauche:
                    // For gauche the same rect places the icon at (400 - 23 - 45 - 6, 200 - 45 -
                    // 56) = (326, 99).
                    r = new Rectangle(
                                rect.X + rect.Width - decalX - 45 - 6,
                                rect.Y + rect.Height - 45 -56, 45, 45);
                    break;
                case TypeBulle.haut:
                    r = new Rectangle(
                                rect.X + rect.Width - decalX - 45,
                                rect.Y + rect.Height - 45 - 16, 45, 45);
                    break;
                case TypeBulle.bas:
                    r = new Rectangle(
                                rect.X + rect.Width - decalX - 45,
                                rect.Y + rect.Height - 45 - 60, 45, 45);
                    break;
            }

            // A is the default icon; any button other than B, X, Y or RightShoulder falls back to
            // it.
            Texture2D boutonT = PlatformerGame.ABoutton;

            switch (boutonAAfficher)
            {
                case Buttons.B:
                    boutonT = PlatformerGame.BBoutton;
                    break;
                case Buttons.X:
                    boutonT = PlatformerGame.XBoutton;
                    break;
                case Buttons.Y:
                    boutonT = PlatformerGame.YBoutton;
                    break;
                case Buttons.RightShoulder:
                    boutonT = PlatformerGame.RBBoutton;
                    break;
            }

            spriteBatch.Draw(boutonT, r,
                    Color.White);

            fenetreDefilInfo.DrawString(spriteBatch, Color.White);
        }
    }
}
