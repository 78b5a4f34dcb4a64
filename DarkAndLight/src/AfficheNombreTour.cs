/*
 * Draws one text message centred horizontally in a framed white box, placed near the bottom of the
 * screen when isHumain is true and just below the top player area otherwise.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;


namespace DarkAndLight
{
    class AfficheNombreTour
    {
        public const int dimensionY = 50;
        private const int Plus = 3;

        Vector2 position = new Vector2();

        public AfficheNombreTour()
        {
        }

        public void Draw(GameTime gameTime, SpriteFont font, String texte, bool isHumain)
        {
            ScreenManager screenManager = GameScreen.ScreenManager;

            SpriteBatch spriteBatch = screenManager.SpriteBatch;

            Vector2 size = font.MeasureString(texte);

            // The black box reaches 6 px past the text on every side and the white box only 3 px,
            // which leaves a 3 px black frame around a white background.
            int _BorderSize = 5;

            // Centre le message car c'est le seul message sur l'ecrant
            position.X = (GameParameters.Screen.X / 2) - (size.X / 2);

            // The human position sits EcartV above the bottom edge; the other one sits below the
            // top margin plus one Joueur height, both moved down by twice the border size.
            if (isHumain)
            {
                position.Y = GameParameters.Screen.Y - GameParameters.EcartV + (_BorderSize * 2) - (Joueur.Height - Joueur.Width);
            }
            else
            {
                position.Y = GameParameters.EcartV + Joueur.Height + (_BorderSize * 2);
            }

            spriteBatch.Draw(PlatformerGame.BlackTexture, new Rectangle((int)(position.X - (_BorderSize + 1)),
                    (int)position.Y - (_BorderSize + 1), (int)size.X + ((_BorderSize + 1) * 2), (int)size.Y + ((_BorderSize + 1) * 2)), Color.White);
            spriteBatch.Draw(PlatformerGame.WhiteTexture, new Rectangle((int)(position.X - (_BorderSize - 2)),
                    (int)position.Y - (_BorderSize - 2), (int)size.X + ((_BorderSize - 2) * 2), (int)size.Y + ((_BorderSize - 2) * 2)), Color.White);

            spriteBatch.DrawString(font, texte, new Vector2((int)position.X, (int)position.Y), Color.Blue);
        }
    }
}
