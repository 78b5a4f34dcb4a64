/*
 * Hosts the XNA game. The constructor chooses a back-buffer size from the supported display modes,
 * fills the shared layout values in GameParameters, registers gamer services, music and the screen
 * manager as components, and creates the Jeu. LoadContent loads shared textures, effects and a
 * Full HD render target into static fields. Each Update checks whether the first player is still
 * signed in; if not, it abandons a running game loop and restarts everything. A SignedIn handler
 * captures that player's gamertag and picture while the name holds the sentinel "Noone".
 */
using System;
using System.Collections.Generic;
using XELibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace DarkAndLight
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class PlatformerGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Current game; RestartAll replaces it with a new Jeu.
        /// </summary>
        public static Jeu jeu;

        public ScreenManager screenManager;
        /// <summary>
        /// Trial flag set at startup and on restart; Update clears it once the Guide no longer
        /// reports trial mode.
        /// </summary>
        public static bool isTrialModeNew = false;
        public static StorageDevice storageDevice;
        /// <summary>
        /// Set by the constructor: isFullHD for a 1920x1080 mode and isHD for 1280x720; both false
        /// means the 852x480 fallback.
        /// </summary>
        public static bool isFullHD = false;
        public static bool isHD = false;

        public static bool isNetworkMoving = false;
        public static bool isOpponentBusy = false;
        public static bool isNetworkMovingMsgBox = false;

        /// <summary>
        /// Both stay 0 at Full HD and become 3 and 2 at either smaller size.
        /// </summary>
        public static int iGrossissement = 0;
        public static int iGrossissement2 = 0;
        public static float timeWaiting = 0;

        public static Texture2D ABoutton, BBoutton, YBoutton, XBoutton, DBoutton, EBoutton, RBBoutton, RTBoutton;
        public static Texture2D BlackTexture, WhiteTexture, RedTexture, DarkTexture, LightTexture, NeutralTexture;
        public static Texture2D DefilTexture;
        public static Texture2D BulleDroiteTexture;
        public static Texture2D BulleGaucheTexture;
        public static Texture2D BulleHautTexture;
        public static Texture2D BulleBasTexture;
        /// <summary>
        /// Fallback avatars used when a signed-in gamer's picture cannot be loaded, chosen by the
        /// game theme.
        /// </summary>
        private static Texture2D AvatarDarkImageSecour, AvatarLightImageSecour;
        public static Texture2D BackgroundTextureLight, BackgroundTextureDark;

        CustomGraphicsDeviceManager graphics;

        public static Effect effetNothing, effetBlur;
        /// <summary>
        /// Fixed at 1920x1080, the coordinate space of the GameParameters layout, whatever back
        /// buffer is in use.
        /// </summary>
        public static RenderTarget2D mainRenderTarget;
        /// <summary>
        /// Spans the whole back buffer; its size follows the chosen mode.
        /// </summary>
        public static Rectangle mainRenderRegion;
        public static Sound LeSon = null;
        //contains player's device
        public static StorageDevice device = null;

        Sound sonDuJeu;

        public PlatformerGame()
        {
            graphics = new CustomGraphicsDeviceManager(this);
            //Determine l'affichage en HD
            foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                // Full HD is preferred; the first supported 1920x1080 mode wins and ends the
                // search.
                if (dm.Width == 1920 && dm.Height == 1080)
                {
                    graphics.PreferredBackBufferHeight = dm.Height;
                    graphics.PreferredBackBufferWidth = dm.Width;
                    isFullHD = true;
                    break;
                }
            }
            // Without Full HD, 1280x720 is tried next; otherwise 852x480 is used without checking
            // that it is supported.
            if (!isFullHD)
            {
                foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
                {
                    if (dm.Width == 1280 && dm.Height == 720)
                    {
                        graphics.PreferredBackBufferHeight = dm.Height;
                        graphics.PreferredBackBufferWidth = dm.Width;
                        isHD = true;
                        break;
                    }
                }
                if (isHD)
                {
                    // Repeats the size found above; both smaller modes use the same scale values.
                    graphics.PreferredBackBufferWidth = 1280;
                    graphics.PreferredBackBufferHeight = 720;
                    iGrossissement = 3;
                    iGrossissement2 = 2;
                }
                else
                {
                    graphics.PreferredBackBufferWidth = 852;
                    graphics.PreferredBackBufferHeight = 480;
                    iGrossissement = 3;
                    iGrossissement2 = 2;
                }
            }

            // Windowed, widescreen-only and without multisampling; ApplyChanges commits these
            // settings before the device viewport is read below.
            graphics.PreferMultiSampling = false;
            graphics.IsFullScreen = false;
            graphics.IsWideScreenOnly = true;
            graphics.ApplyChanges();

            // The region covers the whole chosen back buffer, e.g. 1280x720 in HD mode.
            mainRenderRegion.X = 0;
            mainRenderRegion.Y = 0;
            if (isFullHD)
            {
                mainRenderRegion.Width = 1920;
                mainRenderRegion.Height = 1080;
            }
            else
                if (isHD)
                {
                    mainRenderRegion.Width = 1280;
                    mainRenderRegion.Height = 720;
                }
                else
                {
                    mainRenderRegion.Width = 852;
                    mainRenderRegion.Height = 480;
                }
            // Layout below is computed in 1920x1080 space from these margins, except the menu
            // entry position, the X of the info line and bottom menu, and MiddleScreenY, which use
            // the device's title-safe area.
            GameParameters.EcartH = 92;
            GameParameters.EcartV = 120;
            GameParameters.Screen = new Vector2(GameParameters.WidthFullHD, GameParameters.HeightFullHD);
            GameParameters.MenuEntryPosition.X = graphics.GraphicsDevice.Viewport.TitleSafeArea.X;
            GameParameters.MenuEntryPosition.Y = graphics.GraphicsDevice.Viewport.TitleSafeArea.Y;
            GameParameters.infosPosition.X = graphics.GraphicsDevice.Viewport.TitleSafeArea.X;
            // The info line sits below seven card heights: 120 + 7 × CardG.HeightFullHD + 10.
            GameParameters.infosPosition.Y = GameParameters.EcartV + 7 * CardG.HeightFullHD + 10f;

            GameParameters.menuEnBasPosition.X = graphics.GraphicsDevice.Viewport.TitleSafeArea.X;
            // The bottom menu is 75 pixels above the info line.
            GameParameters.menuEnBasPosition.Y = GameParameters.infosPosition.Y - 75f;

            Viewport mainViewPort = graphics.GraphicsDevice.Viewport;
            // Y plus half the height. For example, Y 36 and Height 648 give 360.
            GameParameters.MiddleScreenY = mainViewPort.TitleSafeArea.Y +
                                            graphics.GraphicsDevice.Viewport.TitleSafeArea.Height / 2;
            // Ally rows start at 92 + 35 = 127 and sit 10 pixels below (550) and above (530) the
            // Full HD middle of 540.
            GameParameters.AlliesH.X = GameParameters.EcartH + GameParameters.espace1;
            GameParameters.AlliesH.Y = GameParameters.Screen.Y / 2 + GameParameters.espace2;
            GameParameters.AlliesNH.X = GameParameters.EcartH + GameParameters.espace1;
            GameParameters.AlliesNH.Y = GameParameters.Screen.Y / 2 - GameParameters.espace2;

            GameParameters.MainNHX = GameParameters.EcartH;
            // Right-hand column: 1920 minus one card width minus the 92 margin, mirroring MainNHX
            // on the left.
            GameParameters.MainHX = GameParameters.Screen.X - CardG.WidthFullHD - GameParameters.EcartH;
            // Both players are centred horizontally; the human sits 120 pixels above the bottom
            // edge and the opponent 120 pixels below the top.
            GameParameters.humanPlayerPosition.X = (GameParameters.WidthFullHD - Joueur.Width) / 2;
            GameParameters.humanPlayerPosition.Y = GameParameters.HeightFullHD - Joueur.Height - GameParameters.EcartV;
            GameParameters.opponentPlayerPosition.X = (GameParameters.WidthFullHD - Joueur.Width) / 2;
            GameParameters.opponentPlayerPosition.Y = GameParameters.EcartV;

            // CRÉATION DES SERVICES

            // Réseau
            Components.Add(new GamerServicesComponent(this));

            // Starts by assuming trial mode; the first Update clears this unless the Guide reports
            // a trial.
            isTrialModeNew = true;

            // Initialise le son
            sonDuJeu = new XELibrary.Sound(this, "Sounds/Music");
            Components.Add(sonDuJeu);
            // The sound and screen manager are also published as services so other components can
            // find them by interface.
            this.Services.AddService(typeof(ISoundHandler), sonDuJeu);

            // Initialise l’écran de Textes
            screenManager = new XELibrary.ScreenManager(this);
            Components.Add(screenManager);
            this.Services.AddService(typeof(IScreenManagerHandler), screenManager);

            this.Content.RootDirectory = "Content";
            // Music starts as soon as the sound component is registered.
            sonDuJeu.Play();


            // The Jeu is built last, after the components, services and content root are in place.
            jeu = new Jeu(this);

            // Sign-ins are handled by LoadGamerAvatar.
            SignedInGamer.SignedIn += new System.EventHandler<SignedInEventArgs>(LoadGamerAvatar);
        }

        private void LoadGamerAvatar(object sender, SignedInEventArgs e)
        {
            // Acts only while the first player's name holds the sentinel "Noone"; once a gamertag
            // is stored, later sign-ins are ignored.
            if (GameParameters.humanPlayerIndex1Name == "Noone")
            {
                GameParameters.humanPlayerIndex1 = e.Gamer.PlayerIndex;
                GameParameters.humanPlayerIndex1Name = e.Gamer.Gamertag;

                try
                {
                    // The picture stream is disposed once the texture is built; any exception
                    // while reading the profile or picture falls back to the theme's default
                    // avatar.
                    using (System.IO.Stream stream = e.Gamer.GetProfile().GetGamerPicture())
                    GameParameters.humanPlayerIndex1Image = Texture2D.FromStream(GraphicsDevice, stream);
                }
                catch (Exception)
                {
                    if (jeu.Theme == ThemeDeJeu.Dark)
                        GameParameters.humanPlayerIndex1Image = AvatarDarkImageSecour;
                    else
                        GameParameters.humanPlayerIndex1Image = AvatarLightImageSecour;
                }

                // Storage handling runs only after the player's index, name and image are stored.
                MainMenuScreen.StorageProc2();
            }
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            ABoutton = this.Content.Load<Texture2D>("Textures\\Bouttons\\A");
            BBoutton = this.Content.Load<Texture2D>("Textures\\Bouttons\\B");
            YBoutton = this.Content.Load<Texture2D>("Textures\\Bouttons\\Y");
            XBoutton = this.Content.Load<Texture2D>("Textures\\Bouttons\\X");
            DBoutton = this.Content.Load<Texture2D>("Textures\\Bouttons\\D");
            EBoutton = this.Content.Load<Texture2D>("Textures\\Bouttons\\E");
            RBBoutton = this.Content.Load<Texture2D>("Textures\\Bouttons\\RB");
            RTBoutton = this.Content.Load<Texture2D>("Textures\\Bouttons\\RT");
            BlackTexture = this.Content.Load<Texture2D>("Textures\\black");
            WhiteTexture = this.Content.Load<Texture2D>("Textures\\blank");
            RedTexture = this.Content.Load<Texture2D>("Textures\\Mask\\RedMask");
            DefilTexture = this.Content.Load<Texture2D>("Textures\\DEFIL");
            BackgroundTextureLight = this.Content.Load<Texture2D>("Textures\\1080\\1080Light");
            BackgroundTextureDark = this.Content.Load<Texture2D>("Textures\\1080\\1080Dark");
            DarkTexture = this.Content.Load<Texture2D>("Textures\\Identification\\0");
            LightTexture = this.Content.Load<Texture2D>("Textures\\Identification\\1");
            NeutralTexture = this.Content.Load<Texture2D>("Textures\\Identification\\2");
            BulleDroiteTexture = this.Content.Load<Texture2D>("Textures\\Mask\\BULLE_DROITE");
            BulleGaucheTexture = this.Content.Load<Texture2D>("Textures\\Mask\\BULLE_GAUCHE");
            BulleHautTexture = this.Content.Load<Texture2D>("Textures\\Mask\\BULLE_HAUT");
            BulleBasTexture = this.Content.Load<Texture2D>("Textures\\Mask\\BULLE_BAS");
            AvatarDarkImageSecour = Content.Load<Texture2D>("Textures\\Joueurs\\AvatarDark1");
            AvatarLightImageSecour = Content.Load<Texture2D>("Textures\\Joueurs\\AvatarLight1");
            // The menu background points at the blank texture, so WhiteTexture has to be loaded
            // first.
            MainMenuScreen.fondEcran = WhiteTexture;
            MainMenuScreen.fondEcranDark = Content.Load<Texture2D>("Textures\\1080\\FondEcranDark");
            MainMenuScreen.fondEcranLight = Content.Load<Texture2D>("Textures\\1080\\FondEcranLight");
            
            // Card textures are loaded by CardG through the same content manager.
            CardG.loadTexture(Content);

            effetNothing = Content.Load<Effect>("Effects\\Nothing");
            effetBlur = Content.Load<Effect>("Effects\\Blur");

            // Fixed at 1920x1080 without mipmaps, copying the device's display format and the back
            // buffer's depth format, sample count and usage.
            mainRenderTarget = new RenderTarget2D(graphics.GraphicsDevice, GameParameters.WidthFullHD, GameParameters.HeightFullHD, false,
              graphics.GraphicsDevice.DisplayMode.Format, graphics.GraphicsDevice.PresentationParameters.DepthStencilFormat,
              graphics.GraphicsDevice.PresentationParameters.MultiSampleCount,
              graphics.GraphicsDevice.PresentationParameters.RenderTargetUsage);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clears to white, then base.Draw lets the components, including the screen manager,
            // draw.
            screenManager.GraphicsDevice.Clear(Color.White);

            base.Draw(gameTime);
        }

        /// <summary>
        /// Resets to a fresh game: every screen is told to exit, the spell manager component is
        /// detached when present, and a new Jeu replaces the old one; bTrial becomes the new trial
        /// flag.
        /// </summary>
        public void RestartAll(bool bTrial)
        {

            isTrialModeNew = bTrial;
            foreach (GameScreen screen in screenManager.GetScreens())
            {
                screen.ExitScreen();
            }
            // Null when no spell manager was created, in which case nothing is removed.
            if (jeu.gestionnaireSorts != null)
                jeu.jeu_G.Components.Remove(jeu.gestionnaireSorts);
            jeu = new Jeu(this);
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Components update first; the sign-in check runs afterwards in the same frame.
            base.Update(gameTime);
            // Update only ever clears this flag and never sets it back to true.
            if (isTrialModeNew && !Guide.IsTrialMode)
            {
                isTrialModeNew = false;
            }
            // Null means no player has been chosen and "Noone" means waiting for a sign-in; only a
            // stored gamertag is checked.
            if ((GameParameters.humanPlayerIndex1Name != null) && (GameParameters.humanPlayerIndex1Name != "Noone"))
            {
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    // The player is still signed in, so nothing else happens this frame.
                    if (gamer.Gamertag == GameParameters.humanPlayerIndex1Name)
                    {
                        return;
                    }

                }

                // The player has signed out: a running game loop is abandoned before everything
                // restarts.
                if (jeu.Etape_Courant == Type_Etape.BoucleDeJeu)
                {
                    jeu.boucleDeJeu.ChangerPhase(this, new TypePhaseEventArgs(Type_Phase.Abandonner));
                }

                // Clearing the name stops this branch from running again on the next frame.
                GameParameters.humanPlayerIndex1Name = null;

                RestartAll(isTrialModeNew);
            }
        }
    }
}
