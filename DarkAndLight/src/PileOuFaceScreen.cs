/*
 * Shows a title picture for two seconds, then slides two half-screen panels in from opposite edges
 * until they meet in the middle, after which the player picks the left or right panel to choose
 * the Dark or Light theme. Update advances a timer and the panel rectangles. HandleInput ignores
 * all input until the slide has finished, then moves the highlight and, on A, records the pressing
 * pad's gamer name and picture before switching to the main screen and creating the campaign. Draw
 * renders into the shared main render target, then copies it into mainRenderRegion of the back
 * buffer.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Color = Microsoft.Xna.Framework.Color;
using XELibrary;

namespace DarkAndLight
{
    class PileOuFaceScreen : MenuScreen
    {

        #region Constructor and Shut Down

        /// <summary>
        /// Both panels start fully off-screen: the left one, 960 pixels wide, at X = -960 and the
        /// right one at X = 1920, each spanning the full 1080-pixel height.
        /// </summary>
        public PileOuFaceScreen(Etape etapeVar)
            : base("")
        {
            this.etape = etapeVar;

            leftColor = Color.White;
            rightColor = Color.White;

            Vector2 ecran = new Vector2();
            ecran.X = 1920f; ecran.Y = 1080f;

            this.XLeft = -960;
            this.XRight = 1920;

            this.leftImage = new Rectangle(this.XLeft, 0, 960, 1080);
            this.rightImage = new Rectangle(this.XRight, 0, 960, 1080);

            PileOuFaceScreen.TitleVect = new Vector2(960, 540);
        }

        #endregion Constructor and Shut Down

        #region Fields

        /// <summary>
        /// With a step of 0, once the slide is active the panels move on every update that reports
        /// any positive elapsed time.
        /// </summary>
        const float step = 0f;

        /// <summary>
        /// Pixels each panel moves per step; 960 must be a multiple of it for the right panel to
        /// land exactly on 960 and end the slide.
        /// </summary>
        const int pas = 10;

        public bool bActiverAnimation = false;

        Etape etape;

        Rectangle fullScreenRect = new Rectangle(0, 0, 1920, 1080);

        private float TotalElapsedTime = 0f;

        private bool selectedLeft = true;

        private bool FinAnimation = false;

        /// <summary>
        /// Seconds the title picture is shown alone before the panels begin to slide.
        /// </summary>
        private float presentationInterval = 2;

        private int XLeft;

        private int XRight;

        ContentManager content;

        SpriteBatch spriteBatch;

        Texture2D leftTexture;

        Texture2D rightTexture;

        Texture2D titleTexture;

        Texture2D anonymousGamerTexture;

        private Rectangle leftImage;

        private Rectangle rightImage;

        private Color leftColor;

        private Color rightColor;

        private static Vector2 TitleVect;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Loads the background screen content.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created once and reused on later loads.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            spriteBatch = ScreenManager.SpriteBatch;

            leftTexture = content.Load<Texture2D>(@"Textures\1080\LeftPileOuFace1080");
            rightTexture = content.Load<Texture2D>(@"Textures\1080\RightPileOuFace1080");
            titleTexture = content.Load<Texture2D>(@"Textures\1080\FirstImage");
            anonymousGamerTexture = content.Load<Texture2D>(@"Textures\anonymous");
        }

        private void FrontMenuSelected()
        {
            // The left panel selects the Dark theme and the right the Light theme; both then go to
            // the main screen and create the campaign.
            etape.jeu.ChangerTheme(ThemeDeJeu.Dark);
            etape.jeu.ChangerEtape(this, Type_Etape.Ecran_Principal);
            etape.jeu.CreerEtapeCampagne();
        }

        private void BackMenuSelected()
        {
            etape.jeu.ChangerTheme(ThemeDeJeu.Light);
            etape.jeu.ChangerEtape(this, Type_Etape.Ecran_Principal);
            etape.jeu.CreerEtapeCampagne();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            TotalElapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The timer counts from screen start until it passes two seconds; once the slide is
            // active it is reset every step and only serves the step check.
            if (!this.bActiverAnimation && (TotalElapsedTime > presentationInterval))
                this.bActiverAnimation = true;

            if (this.bActiverAnimation && TotalElapsedTime > step && !FinAnimation)
            {
                TotalElapsedTime = 0f;
                
                leftImage.X += pas;
                rightImage.X -= pas;
                
                // The right panel goes from 1920 to 960 in 96 steps of 10 while the left goes from
                // -960 to 0, so they meet at the screen's centre; the right one is then greyed
                // because left is the default selection.
                if (rightImage.X == 960)
                {
                    FinAnimation = true;
                    rightColor = Color.Gray;
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // Until the slide ends, input is ignored entirely, including a null argument.
            if (FinAnimation)
            {
                if (input == null)
                    throw new ArgumentNullException("input");

                if (input.IsMenuLeft(null))
                {
                    selectedLeft = true;
                    rightColor = Color.Gray;
                    leftColor = Color.White;
                }

                if(input.IsMenuRight(null))
                {
                    selectedLeft = false;
                    leftColor = Color.Gray;
                    rightColor = Color.White;
                }

                PlayerIndex playerIndex;
                if (input.IsNewButtonPress(Buttons.A, null, out playerIndex))
                {
                    // The pad that pressed A becomes player one; its signed-in gamer's tag and
                    // picture are copied, and the anonymous texture is used if reading the picture
                    // throws.
                    GameParameters.humanPlayerIndex1 = playerIndex;
                    foreach (SignedInGamer signedInGamer in SignedInGamer.SignedInGamers)
                    {
                        if (signedInGamer.PlayerIndex == GameParameters.humanPlayerIndex1)
                        {
                            GameParameters.humanPlayerIndex1Name = signedInGamer.Gamertag;
                            try
                            {
                                using (Stream stream = signedInGamer.GetProfile().GetGamerPicture())
                                GameParameters.humanPlayerIndex1Image = Texture2D.FromStream(ScreenManager.GraphicsDevice, stream);
                            }
                            catch (Exception)
                            {
                                GameParameters.humanPlayerIndex1Image = anonymousGamerTexture;
                            }
                            break;
                        }
                    }
                    // When no name was set, player one gets a placeholder name and the anonymous
                    // picture.
                    if (GameParameters.humanPlayerIndex1Name == null)
                    {
                        GameParameters.humanPlayerIndex1Name = "Noone";
                        GameParameters.humanPlayerIndex1Image = anonymousGamerTexture;
                    }

                    if (selectedLeft)
                        FrontMenuSelected();
                    else
                        BackMenuSelected();
                }
            }
        }

        /// <summary>
        /// Cancel does nothing, so this screen can't be backed out of.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice graphicsDevice = ScreenManager.GraphicsDevice;
            graphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            graphicsDevice.Clear(new Color(1.0f, 1.0f, 1.0f, 1.0f));

            spriteBatch.Begin();
            spriteBatch.Draw(titleTexture, fullScreenRect, Color.White);
            spriteBatch.End();

            // Deferred sorting draws in call order, so the right panel is drawn after the left;
            // the layer depths have no effect on order in this mode.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
            spriteBatch.Draw(leftTexture, leftImage, null, leftColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.1f);
            spriteBatch.Draw(rightTexture, rightImage, null, rightColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.2f);
            spriteBatch.End();

            graphicsDevice.SetRenderTarget(null);
            graphicsDevice.Clear(Color.White);
            // The first pass of effetNothing is applied before the main render target is copied
            // onto the back buffer.
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();   
        }

        #endregion Methods
    }
}
