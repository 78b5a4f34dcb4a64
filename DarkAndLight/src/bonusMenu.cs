/*
 * Draws one bonus as a menu entry: a picture loaded by the bonus's name, framed by a
 * theme-coloured mask when selected and by a black border otherwise. The picture loads on the
 * first draw and is kept per entry, while the mask and border textures are static and shared by
 * every entry once loaded.
 */
using XELibrary;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;


using MyDataTypes;

namespace DarkAndLight
{
    public class bonusMenu : MenuEntry
    {
        /// <summary>
        /// Extra pixels added to the picture's width and height; half of it shifts the top-left up
        /// and left, so with 10 a rectangle of 410 by 235 starts 5 pixels before the position.
        /// </summary>
        public static int scale = 10;
        static Texture2D MaskRed = null;
        static Texture2D MaskBlue = null;
        static Texture2D BordureBlack = null;
        public Texture2D Image = null;

        public static int WidthFullHD = 400;
        public static int Width = 135;
        public MyDataTypes.bonus leBonus;

        public Texture2D blankTexture;

        public MessageBoxDarken msgBoxDarken;

        public bonusMenu(MyDataTypes.bonus bonusVar) : base(bonusVar.name, new Vector2(0, 0))
        {
            this.leBonus = bonusVar;
        }

        public override void Draw(MenuScreen screen, Vector2 position,
                                              bool isSelected, GameTime gameTime)
        {
            ScreenManager screenManager = GameScreen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;


            // Loaded once per entry from a path built from the bonus name.
            if (this.Image == null)
                this.Image = MainMenuScreen.content.Load<Texture2D>(@"Textures\Bonus\" + leBonus.name);

            Rectangle image;
            int lRegledor = 8;

            if (BordureBlack == null)
                BordureBlack = MainMenuScreen.content.Load<Texture2D>(@"Textures\black");

            if (MaskRed == null)
                MaskRed = MainMenuScreen.content.Load<Texture2D>(@"Textures\Mask\RedMask");

            if (MaskBlue == null)
                MaskBlue = MainMenuScreen.content.Load<Texture2D>(@"Textures\Mask\BlueMask");

            this.blankTexture = MainMenuScreen.content.Load<Texture2D>(@"Textures\blank");

            if (isSelected)
            {
                // 400 wide at 16:9 is 225 high; adding scale makes the selected picture 410 by
                // 235, grown around the same spot.
                image = new Rectangle((int)(position.X - scale / 2), (int)(position.Y - scale / 2), WidthFullHD + scale, WidthFullHD * 9 / 16 + scale);

                // The selected frame uses the red mask for the Dark theme and the blue mask
                // otherwise, drawn 8 pixels wider than the picture on every side.
                spriteBatch.Draw(PlatformerGame.jeu.Theme == ThemeDeJeu.Dark ? MaskRed : MaskBlue, new Rectangle(image.X - lRegledor, image.Y - lRegledor, image.Width + lRegledor * 2, image.Height + lRegledor * 2), Color.White);              
                spriteBatch.Draw(Image, image, Color.White);
            }
            else
            {
                // The border uses the enlarged size, but the picture is then drawn at 400 by 225
                // from the position itself, leaving 13 pixels of black on each side: 5 from the
                // offset plus 8 from lRegledor.
                image = new Rectangle((int)(position.X - scale / 2), (int)(position.Y - scale / 2), WidthFullHD + scale, WidthFullHD * 9 / 16 + scale);

                spriteBatch.Draw(BordureBlack, new Rectangle(image.X - lRegledor, image.Y - lRegledor, image.Width + lRegledor * 2, image.Height + lRegledor * 2), Color.White);
                
                image = new Rectangle((int)position.X, (int)position.Y, WidthFullHD, WidthFullHD * 9 / 16);
                spriteBatch.Draw(Image, image, Color.White);
            }
        }
    }
}
