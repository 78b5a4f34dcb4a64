/*
 * Shows a two-panel side choice and then runs the coin toss that decides turn order. Update slides
 * the left and right textures in from opposite sides until they meet. HandleInput only responds
 * once that slide has finished: left and right move the highlight, and A opens a message box for
 * the chosen side. The message box handlers set which team goes first and second, then switch the
 * game to the play loop. Draw composes everything on the shared render target and then copies it
 * to the screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XELibrary;

namespace DarkAndLight
{
    class DarkOrLightScreen : MenuScreen
    {
        /// <summary>
        /// With a threshold of zero, any update with positive elapsed time advances the slide, so
        /// the slide runs at a fixed amount per update rather than per second.
        /// </summary>
        private const float step = 0;
        Etape etape;
        float TotalElapsedTime;
        bool FinAnimation;
        /// <summary>
        /// Pixels moved per step. From the start positions of -1000 and +1000, 100 steps bring both
        /// panels to X = 0.
        /// </summary>
        const int pas = 10;
        int XLeft;
        int XRight;
        ContentManager content;
        Texture2D leftTexture;
        Texture2D rightTexture;
        Rectangle leftImage;
        Rectangle rightImage;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Starts on the left panel, which matches the right panel being greyed when the slide
        /// ends.
        /// </summary>
        bool selectedLeft = true;
        Texture2D blankTexture;
        /// <summary>
        /// Gray marks the panel that is not selected and White the selected one.
        /// </summary>
        Color leftColor;
        Color rightColor;

        #region Constructeur
        public DarkOrLightScreen(Etape etapeJeu): base("")
        {
            etape = etapeJeu;
            leftColor = Color.White;
            rightColor = Color.White;
            // The panels start off-centre by the same distance in opposite directions, so one test
            // on the right panel also tells when the left one has arrived.
            XLeft = -1000;
            XRight = 1000;
            leftImage = new Rectangle(XLeft, 0, 1920, 1080);
            rightImage = new Rectangle(XRight, 0, 1920, 1080);
        }
        #endregion
        #region Méthodes
        #region Méthodes publiques
        public override void LoadContent()
        {
            // The manager is created only on the first call, so calling LoadContent again reuses
            // it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
            spriteBatch = ScreenManager.SpriteBatch;
            leftTexture = content.Load<Texture2D>("Textures\\1080\\LeftDarkOrLight1080");
            rightTexture = content.Load<Texture2D>("Textures\\1080\\RightDarkOrLight1080");
            blankTexture = content.Load<Texture2D>("Textures\\blank");
        }
        #endregion
        #region Méthodes private
        private void darkEntrySelected()
        {
            MessageBoxScreenExt messageBox;
            // The player wins the toss when this returns true and chooses the order. Accept means
            // the player goes first, and Cancel means the opponent goes first.
            if (Utilities.RandomJetDePiece())
            {
                messageBox = new MessageBoxScreenExt("The coin's flip is front ! Choose who's the first to go", true, "First to go", "Second to go");
                messageBox.Accepted += FirstOrSecondMessageBoxResultYou;
                messageBox.Cancelled += FirstOrSecondMessageBoxResultI;
                ScreenManager.AddScreen(messageBox, GameParameters.humanPlayerIndex1);
            }
            else
            {
                // The non-human team decides when it wins the toss. True means it plays first, and
                // each branch wires only Accepted because the box has a single button.
                if (etape.jeu.EquipeNonHumain().ChoisirFirstOrSecond())
                {
                    messageBox = new MessageBoxScreenExt("The coin's flip is back ! I play first", false, "Ok", "");
                    messageBox.Accepted += FirstOrSecondMessageBoxResultI;
                    ScreenManager.AddScreen(messageBox, GameParameters.humanPlayerIndex1);
                }
                else
                {
                    messageBox = new MessageBoxScreenExt("The coin's flip is back ! I let you play first", false, "Ok", "");
                    messageBox.Accepted += FirstOrSecondMessageBoxResultYou;
                    ScreenManager.AddScreen(messageBox, GameParameters.humanPlayerIndex1);
                }
            }

        }
        private void lightEntrySelected()
        {
            MessageBoxScreenExt messageBox;
            // Mirrors darkEntrySelected with the toss result negated, so for the light side the
            // player wins on false.
            if (!Utilities.RandomJetDePiece())
            {
                messageBox = new MessageBoxScreenExt("The coin's flip is back ! Choose who's the first to go", true, "First to go", "Second to go");
                messageBox.Accepted += FirstOrSecondMessageBoxResultYou;
                messageBox.Cancelled += FirstOrSecondMessageBoxResultI;
                ScreenManager.AddScreen(messageBox, GameParameters.humanPlayerIndex1);
            }
            else
            {
                if (etape.jeu.EquipeNonHumain().ChoisirFirstOrSecond())
                {
                    messageBox = new MessageBoxScreenExt("The coin's flip is front ! I play first", false, "Ok", "");
                    messageBox.Accepted += FirstOrSecondMessageBoxResultI;
                    ScreenManager.AddScreen(messageBox, GameParameters.humanPlayerIndex1);
                }
                else
                {
                    messageBox = new MessageBoxScreenExt("The coin's flip is front ! I let you play first", false, "Ok", "");
                    messageBox.Accepted += FirstOrSecondMessageBoxResultYou;
                    ScreenManager.AddScreen(messageBox, GameParameters.humanPlayerIndex1);
                }
            }
        }
        /// <summary>
        /// Both teams get their order before ChangerEtape is called, so the next step starts with
        /// first and second already set.
        /// </summary>
        private void FirstOrSecondMessageBoxResultI(object sender, PlayerIndexEventArgs e)
        {
            etape.jeu.EquipeHumain().ChoisirSecond();
            etape.jeu.EquipeNonHumain().ChoisirFirst();
            etape.jeu.ChangerEtape(this, Type_Etape.BoucleDeJeu);
        }
        private void FirstOrSecondMessageBoxResultYou(object sender, PlayerIndexEventArgs e)
        {
            etape.jeu.EquipeHumain().ChoisirFirst();
            etape.jeu.EquipeNonHumain().ChoisirSecond();
            etape.jeu.ChangerEtape(this, Type_Etape.BoucleDeJeu);
        }
        #endregion
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // Time is reset after each step, so it measures the time since the last step.
            TotalElapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;


            if (TotalElapsedTime > step && !FinAnimation)
            {
                TotalElapsedTime = 0;

                leftImage.X += pas;
                rightImage.X -= pas;
                // Checking only the right panel is enough because both panels move by the same
                // amount. After 100 steps both are at 0.
                if (rightImage.X <= 0)
                {
                    FinAnimation = true;
                    rightColor = Color.Gray;
                }
            }
            // Passing false for coveredByOtherScreen keeps the base screen from treating this
            // screen as covered, for example while the coin-toss message box is on top.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            // Preparer le rendu sur la texture
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            // The background is drawn in its own batch so that it always sits under the two
            // panels.
            ScreenManager.GraphicsDevice.Clear(Color.White);
            spriteBatch.Begin();
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080), Color.White);
            spriteBatch.End();
            // The panels are tinted by leftColor and rightColor, which is how the greyed
            // unselected side shows.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(leftTexture, leftImage, leftColor);
            spriteBatch.Draw(rightTexture, rightImage, rightColor);
            spriteBatch.End();

            if (FinAnimation)
            {
                spriteBatch.Begin();
                spriteBatch.End();
            }

            // Dessiner la texture sur l'écran réel
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            // The final Begin takes the shared effect, so the full-screen blit of the render
            // target goes through that effect.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Opaque, null, null, null, PlatformerGame.effetNothing);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();
        }
        #endregion

        public override void HandleInput(InputState input)
        {
            // Input is ignored until the slide has finished, so the player cannot choose while the
            // panels are still moving.
            if (FinAnimation)
            {
                if (input == null)
                    throw new ArgumentNullException("input null");

                if (input.IsMenuLeft(ControllingPlayer))
                {
                    selectedLeft = true;
                    rightColor = Color.Gray;
                    leftColor = Color.White;
                }
                // Both directions are checked in the same call, so if both register in one frame
                // the right panel ends up selected.
                if(input.IsMenuRight(ControllingPlayer))
                {
                    selectedLeft = false;
                    leftColor = Color.Gray;
                    rightColor = Color.White;
                }

                if (input.IsButtonAPress(ControllingPlayer))
                {
                    // The left panel leads to lightEntrySelected and the right panel to
                    // darkEntrySelected.
                    if (selectedLeft)
                        lightEntrySelected();
                    else
                        darkEntrySelected();
                }
            }
            
        }
    }
}
