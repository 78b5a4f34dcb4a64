using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// Keeps the stack of screens: updates them all, gives the input to the
    /// topmost active one and draws every visible one, bottom first.
    /// Screens lay themselves out in 1920x1080 and draw into
    /// PlatformerGame.mainRenderTarget themselves; popups draw straight onto
    /// the back buffer. So the manager does no scaling of its own.
    /// </summary>
    public class ScreenManager : DrawableGameComponent, IScreenManagerHandler
    {
        #region Fonts

        /// <summary>
        /// Font assets, smallest first. The level passed to FontNiv is a size step.
        /// </summary>
        static readonly string[] nomsFontes = { "Fonts/Font0", "Fonts/Font1", "Fonts/Font2", "Fonts/Font3" };

        /// <summary>
        /// Hint boxes (next to a 50-pixel button picture) and tutorial bubbles (each text
        /// fits its 500x230 box at this size): one size at every level.
        /// </summary>
        const int fonteBulles = 2;

        /// <summary>
        /// Default font: menus and message boxes.
        /// </summary>
        const int fonteParDefaut = 3;

        #endregion

        #region Fields

        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont[] fontes = new SpriteFont[nomsFontes.Length];
        Texture2D blankTexture;

        bool contenuCharge;

        /// <summary>
        /// Light theme chosen (set by Jeu.ChangerTheme); picks the menu text colours.
        /// </summary>
        public static bool isLight;

        #endregion

        #region Properties

        /// <summary>
        /// Shared by all the screens. Created on first use, since screens are built
        /// (and read it) before LoadContent.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get
            {
                if (spriteBatch == null)
                    spriteBatch = new SpriteBatch(GraphicsDevice);
                return spriteBatch;
            }
        }

        public SpriteFont Font
        {
            get { return Fonte(fonteParDefaut); }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Also makes this the GameScreen.ScreenManager, which the game reads
        /// before Initialize.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            GameScreen.ScreenManager = this;
            content = new ContentManager(game.Services, "Content");
        }

        /// <summary>
        /// Loads the screens already added.
        /// </summary>
        protected override void LoadContent()
        {
            blankTexture = content.Load<Texture2D>("Textures\\blank");

            // Set first: a screen added from a LoadContent below loads in AddScreen.
            contenuCharge = true;
            foreach (GameScreen screen in screens.ToArray())
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                screen.UnloadContent();
            }
            contenuCharge = false;
        }

        #endregion

        #region Fonts

        /// <summary>
        /// The font for a use and a size level (0 smallest to 3): the size grows with the level.
        /// </summary>
        public SpriteFont FontNiv(TypeFont typeFont, int niveau = 0)
        {
            niveau = MathHelper.Clamp(niveau, 0, 3);

            switch (typeFont)
            {
                case TypeFont.Info:
                case TypeFont.Lisible:
                case TypeFont.MenuAjouterCarte:
                case TypeFont.messageBoxDarken2:
                case TypeFont.Mono:
                case TypeFont.msgBoxDarken:
                case TypeFont.NormalMoyen:
                case TypeFont.Small:
                case TypeFont.tutoriel:
                    return Fonte(fonteBulles);
                default:
                    return Fonte(niveau);
            }
        }

        /// <summary>
        /// Loads a font on first use.
        /// </summary>
        SpriteFont Fonte(int index)
        {
            if (fontes[index] == null)
                fontes[index] = content.Load<SpriteFont>(nomsFontes[index]);
            return fontes[index];
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates every screen, from the top. Only the topmost screen that is on
        /// (or coming on) gets the input; screens under a non-popup are covered.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();

            // A copy: screens add and remove screens while they update.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        /// <summary>
        /// Draws every screen that is not hidden, bottom first.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Puts a screen on top of the stack. A screen added again (the game keeps
        /// one screen object per stage) starts afresh, and one still on the stack
        /// is brought back to the top.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screens.Remove(screen);
            screen.Reinitialiser();

            if (contenuCharge)
                screen.LoadContent();

            screens.Add(screen);
        }

        /// <summary>
        /// Takes a screen off the stack at once, without a transition.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (!screens.Contains(screen))
                return;

            if (contenuCharge)
                screen.UnloadContent();

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// A copy of the stack, bottom first.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Darkens whatever is already drawn on the current target (alpha 0-255).
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();
            SpriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.Black * (alpha / 255f));
            SpriteBatch.End();
        }

        #endregion
    }
}
