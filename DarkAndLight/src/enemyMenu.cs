/*
 * Menu entry that draws an opponent's portrait inside a coloured frame. All entries share one
 * static tile size, which CampagneScreen sets before drawing, and three static frame textures
 * loaded on first use. Each entry loads its own portrait on its first draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
using MyDataTypes;

namespace DarkAndLight
{
    public class enemyMenu : MenuEntry
    {
        public Texture2D Image;
        public enemy theEnemy;
        /// <summary>
        /// The frame textures are static and loaded once for all entries.
        /// </summary>
        private static Texture2D MaskRed = null;
        private static Texture2D MaskBlue = null;
        private static Texture2D MaskBlack = null;

        /// <summary>
        /// Static, so one assignment sizes every tile.
        /// </summary>
        public static int MenuWidth;
        public static int MenuHeight;

        public enemyMenu(enemy enemyVar)
            : base(enemyVar.nom, new Vector2())
        {
            this.theEnemy = enemyVar;
        }

        public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            ScreenManager sm = GameScreen.ScreenManager;
            SpriteBatch spriteBatch = sm.SpriteBatch;
            Rectangle rectImage;
            int masqueEcart = 8;

            try
            {
                // The portrait path uses theEnemy.name, a different member from the nom passed to
                // the base constructor for the entry text.
                if (Image == null)
                {
                    Image = MainMenuScreen.content.Load<Texture2D>("Textures\\Enemy\\" + theEnemy.name);
                }

                rectImage = new Rectangle((int)position.X, (int)position.Y, MenuWidth, MenuHeight);

                if (MaskRed == null)
                {
                    MaskRed = MainMenuScreen.content.Load<Texture2D>("Textures\\Mask\\RedMask");
                }
                if (MaskBlue == null)
                {
                    MaskBlue = MainMenuScreen.content.Load<Texture2D>("Textures\\Mask\\BlueMask");
                }

                if (MaskBlack == null)
                {
                    MaskBlack = MainMenuScreen.content.Load<Texture2D>("Textures\\black");
                }
            }
            catch (Exception)
            {
                // Any content failure, including a missing frame texture, is replaced by this
                // single message.
                throw new Exception("Enemy image not found");
            }

            // The frame is an 8-pixel border: it is 16 pixels wider and taller than the tile and
            // shifted 8 pixels up and left, so a 300x378 tile gets a 316x394 frame. It is drawn
            // first so the portrait covers its middle. A selected tile is framed red in the Light
            // theme and blue otherwise, and an unselected one black.
            if (isSelected)
                {
                    spriteBatch.Draw(PlatformerGame.jeu.Theme == ThemeDeJeu.Light ? MaskRed : MaskBlue, new Rectangle(rectImage.X - masqueEcart, rectImage.Y - masqueEcart, (rectImage.Width + masqueEcart * 2), (rectImage.Height + masqueEcart * 2)), Color.White);
                    spriteBatch.Draw(Image, rectImage, Color.White);
                }
            else
                {
                    spriteBatch.Draw(MaskBlack, new Rectangle(rectImage.X - masqueEcart, rectImage.Y - masqueEcart, (rectImage.Width + masqueEcart*2), (rectImage.Height + masqueEcart*2)), Color.White);
                    spriteBatch.Draw(Image, rectImage, Color.White);
                }
        }
    }
}
