/*
 * Two popup screens. MessageBoxScreen centres one line of text in a framed box over a darkened
 * screen. On select it raises Accepted, and on cancel it raises Cancelled, then closes in either
 * case. AfficheBonusBoxScreen shows a bonus image, with the select button toggling a framed,
 * scrollable explanation in the current language; cancel closes it without raising either event.
 * The scroll window is shared through the static FenetreDefil.fenetreDefilActive: Draw sets it
 * while the text is shown, and HandleInput passes input to it.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;

namespace DarkAndLight
{
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        String message;
        Texture2D gradientTexture;
        Texture2D TextureWhite;

        #endregion

        #region Events

        /// <summary>
        /// Raised before the screen begins to exit, with the index of the player who pressed the
        /// button.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        public MessageBoxScreen(String message)
            : this(message, true)
        { }


        /// <summary>
        /// IsPopup lets the screen below keep drawing behind this one. The 0.2-second transitions
        /// drive TransitionAlpha, which Draw uses for the fade.
        /// </summary>
        public MessageBoxScreen(String message, bool includeUsageText)
        {
            this.message = message;
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Loads the popups background texture content.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("gradient");
            TextureWhite = content.Load<Texture2D>("Textures\\blank");
        }


        
        #endregion

        #region Handle Input


        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Selection is checked first, so if both inputs occur in the same update, only
            // Accepted is raised.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();

            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;


            // Darkens the back buffer up to two thirds of TransitionAlpha, so the fade follows the
            // screen's transition in and out.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // Centres the text. For example, 200x40 text in a 1280x720 viewport is placed at (540,
            // 340).
            Vector2 textPosition = (viewportSize - textSize) / 2;
            // The gradient frame extends 37 pixels beyond the text on each side and 21 above and
            // below. In the example it is (503, 319, 274, 82).
            Rectangle rectBlack = new Rectangle(
                (int)textPosition.X - 37,
                (int)textPosition.Y - 21,
                (int)textSize.X + 74,
                (int)textSize.Y + 42);

            // The white panel is 5 pixels inside the gradient frame on every side, so a 5-pixel
            // border shows. In the example it is (508, 324, 264, 72).
            Rectangle rectWhite = new Rectangle(
                (int)textPosition.X - 32,
                (int)textPosition.Y - 16,
                (int)textSize.X + 64,
                (int)textSize.Y + 32);
            spriteBatch.Begin();

            spriteBatch.Draw(gradientTexture, rectBlack, Color.White);
            spriteBatch.Draw(TextureWhite, rectWhite, Color.White);
            spriteBatch.DrawString(font, message, textPosition, Color.Black);

            spriteBatch.End();

        }
        #endregion
    }

    /// <summary>
    /// The bonus name is passed to the base screen as its message, but this class draws its own
    /// layout and handles its own input.
    /// </summary>
    class AfficheBonusBoxScreen : MessageBoxScreen
    {
        bonusMenu theBonusMenu;
        Texture2D gradientTexture;
        /// <summary>
        /// Whether the explanation panel is shown over the image. It starts shown, and each select
        /// toggles it.
        /// </summary>
        bool bAffiche = true;
        FenetreDefil fenDefilTutorial;
        SpriteFont fontMsgDarken;
        MessageBoxDarkenInfos msgBoxDarkenInfos; 
        Texture2D blankTexture;

        public AfficheBonusBoxScreen(bonusMenu bonusMenuVar)
            : base(bonusMenuVar.leBonus.name)
        
        {
            theBonusMenu = bonusMenuVar;
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);
        }

        public override void HandleInput(InputState input)
        {
            // Scrolling input reaches the text window only while the panel is shown.
            if ((bAffiche) && (FenetreDefil.fenetreDefilActive != null))
            {
                FenetreDefil.fenetreDefilActive.HandleInput(input, GameParameters.humanPlayerIndex1);
            }


            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                bAffiche = !bAffiche;
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Closes without raising Cancelled, because this override replaces the base input
                // handling.
                ExitScreen();
            }
        }
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            fontMsgDarken = ScreenManager.FontNiv(TypeFont.Lisible, 0);
            gradientTexture = content.Load<Texture2D>("gradient");
            blankTexture = content.Load<Texture2D>("Textures\\blank");



        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;


            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The image is inset by MenuEntryPosition on every side, and the whole viewport is
            // first covered with the gradient.
            Rectangle rectContourCarte = new Rectangle((int)GameParameters.MenuEntryPosition.X, (int)GameParameters.MenuEntryPosition.Y, (int)(viewport.Width - 2 * GameParameters.MenuEntryPosition.X), (int)(viewport.Height - 2 * GameParameters.MenuEntryPosition.Y));
            Rectangle rect = new Rectangle(0, 0, viewport.Width, viewport.Height);

            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture, rect, Color.White);
            spriteBatch.Draw(theBonusMenu.Image, rectContourCarte, Color.White);
            spriteBatch.End();

            SpriteFont font = ScreenManager.Font;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // The text area is half the viewport and centred. In a 1920x1080 viewport that is
            // 960x540 at (480, 270), with black and white frames 16 and 8 pixels outside it.
            Vector2 textSize = new Vector2(viewportSize.X / 2, viewportSize.Y / 2);
            Vector2 textPosition = (viewportSize - textSize) / 2;
            Rectangle rectBlack = new Rectangle(
                (int)textPosition.X - 16,
                (int)textPosition.Y - 16,
                (int)textSize.X + 32,
                (int)textSize.Y + 32);

            Rectangle rectWhite = new Rectangle(
                (int)textPosition.X - 8,
                (int)textPosition.Y - 8,
                (int)textSize.X + 16,
                (int)textSize.Y + 16);

            if (bAffiche)
            {
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
                spriteBatch.Begin();
                spriteBatch.Draw(PlatformerGame.BlackTexture, rectBlack, Color.White);
                spriteBatch.Draw(PlatformerGame.WhiteTexture, rectWhite, Color.White);
                string sExplication;
                // The scroll window is rebuilt only when missing or when the language has changed,
                // so its scroll position survives between frames.
                if ((fenDefilTutorial == null) ||  (fenDefilTutorial.Language != Jeu.langue) )
                {
                    if (Jeu.langue == Langue.en)
                    {
                        sExplication = theBonusMenu.leBonus.explication_EN;
                    }
                    else
                    {
                        sExplication = theBonusMenu.leBonus.explication_FR;
                    }
                    fenDefilTutorial = new FenetreDefil(textPosition, textSize, sExplication, font, Jeu.langue);
                }
                // The scroll indicator sits in the bottom-right corner of the white panel.
                spriteBatch.Draw(PlatformerGame.DefilTexture, new Rectangle(rectWhite.X + rectWhite.Width - PlatformerGame.DefilTexture.Width, rectWhite.Y + rectWhite.Height - PlatformerGame.DefilTexture.Height, PlatformerGame.DefilTexture.Width, PlatformerGame.DefilTexture.Height), Color.White);
                fenDefilTutorial.DrawString(spriteBatch, Color.Black);
                // Registers this window as the active one so that HandleInput passes pad input to
                // it.
                FenetreDefil.fenetreDefilActive = fenDefilTutorial;

                msgBoxDarkenInfos.Message = "Switch view";
                // The hints are placed at 2.5 times the usual info X position, with "Back" 45
                // pixels below "Switch view".
                msgBoxDarkenInfos.vectBoxPosition.X = 2.5f * GameParameters.infosPosition.X;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);
                int ecartementRectangle = 45;
                msgBoxDarkenInfos.Message = "Back";
                msgBoxDarkenInfos.vectBoxPosition.X = 2.5f * GameParameters.infosPosition.X;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecartementRectangle;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);


                spriteBatch.End();

            }

        }
    }

}
