/*
 * Shows one card as a popup centred on a 1920x1080 or 1280x720 layout, drawn through the card's
 * own DrawAffiche at a fixed 300x533 size. The position is computed once in the constructor from
 * PlatformerGame.isFullHD, so a later change of that flag does not move an open popup. Input
 * closes the popup on a new right trigger press and is also passed to whichever FenetreDefil is
 * currently active.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using DarkAndLight;
using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// Screen displaying a card a the center of the screen.
    /// </summary>
    class AfficheCarteBoxScreen : MenuScreen
    {
        #region Fields
        Texture2D gradientTexture;

        CardG theCard;
        Vector2 cardPosition = new Vector2(0);
        Vector2 cardDimension = new Vector2(0);
        #endregion
        #region Initialisation

        public AfficheCarteBoxScreen(CardG cardGVar)
            : base("")
        {
            this.theCard = cardGVar;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            cardDimension.X = 300;
            cardDimension.Y = 533;

            if (PlatformerGame.isFullHD)
            {
                // Centring example: full HD gives X = (1920 - 300) / 2 = 810 and Y = (1080 - 533)
                // / 2 = 273.5; Vector2 keeps the half pixel.
                cardPosition.X = (1920 - cardDimension.X) / 2;
                cardPosition.Y = (1080 - cardDimension.Y) / 2;
            }
            else
            {
                // At 1280x720 the same arithmetic puts the card at (490, 93.5).
                cardPosition.X = (1280 - cardDimension.X) / 2;
                cardPosition.Y = (720 - cardDimension.Y) / 2;
            }
        }
        #endregion
        #region Load And Unload
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>("Textures\\gradient");
        }
        #endregion
        #region Update and Handle Input
        public override void HandleInput(InputState input)
        {
            PlayerIndex player;

            if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out player))
            {
                ExitScreen();
            }
            // The active scroll window always receives input as human player one, whichever pad
            // pressed the trigger, and it still gets input in the frame the popup starts exiting.
            if (FenetreDefil.fenetreDefilActive != null)
            {
                FenetreDefil.fenetreDefilActive.HandleInput(input,
                                                        GameParameters.humanPlayerIndex1);
            } 
        }
        #endregion
        #region Draw
        public override void Draw(GameTime gameTime)
        {
            // Make the cards appear inside the box        
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;            

            spriteBatch.Begin();
            // DrawAffiche gets this screen and the size cast to int; the fractional position is
            // passed unchanged.
            theCard.DrawAffiche(this,cardPosition,gameTime, (int)cardDimension.X, (int)cardDimension.Y);
            
            spriteBatch.End();
        }
        #endregion
    }
}
