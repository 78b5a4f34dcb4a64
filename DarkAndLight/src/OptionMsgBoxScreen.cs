/*
 * A popup options box drawn over the screen beneath it, offering four toggles: card language,
 * sound, self-harmful effects and selection sensibility. The constructor builds the entries, wires
 * each one to its handler and sets their labels. It then measures the label text to size the box
 * and centre it in the viewport. Each handler changes a static setting held in OptionsMenuScreen
 * or GameParameters and then calls SetMenuEntryText, so the labels always show the current values.
 * Because these settings are static, OptionsMenuScreen shows the same values.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace DarkAndLight
{
    /// <summary>
    /// A popup message box that displays menu options to the user. It uses MenuScreen as a base class
    /// to make displaying the options easier.
    /// </summary>
    class OptionMsgBoxScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Box size in pixels, computed once in the constructor from the label text. The width
        /// later gets 200 px of padding, which Draw uses.
        /// </summary>
        int screenWitdh;
        int screenHeight;
        Vector2 titlePosition;
        Texture2D bgTexture;

        /// <summary>
        /// Sound service, fetched the first time sound is toggled and reused after that.
        /// </summary>
        Sound LeSon;

        // extra menu entries
        MenuEntry typeLanguageMenuEntry;
        MenuEntry soundMenuEntry;
        MenuEntry AllowLifeMenuEntry;
        MenuEntry SensibilityMenuEntry;
        #endregion


        #region Initialization


        /// <summary>
        /// Reads ScreenManager's viewport and font here, so both must be ready before the box is
        /// created.
        /// </summary>
        public OptionMsgBoxScreen()
            : base("Options")
        {
            this.IsPopup = true;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.2);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.2);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            int spaceDown = 5;

            Vector2 vect = new Vector2();

            typeLanguageMenuEntry = new MenuEntry(string.Empty,vect);
            soundMenuEntry = new MenuEntry(string.Empty, vect);
            AllowLifeMenuEntry = new MenuEntry(string.Empty, vect);
            SensibilityMenuEntry= new MenuEntry(string.Empty, vect);

            typeLanguageMenuEntry.Selected += CardLanguageMenuEntrySelected;
            soundMenuEntry.Selected += SoundsMenuEntrySelected;
            AllowLifeMenuEntry.Selected += AllowLifeMenuEntrySelected;
            SensibilityMenuEntry.Selected += SensibilityMenuEntrySelected;

            MenuEntries.Add(typeLanguageMenuEntry);
            MenuEntries.Add(soundMenuEntry);
            MenuEntries.Add(AllowLifeMenuEntry);
            MenuEntries.Add(SensibilityMenuEntry);

            // Labels must be set before measuring, because the box size comes from the label text.
            SetMenuEntryText();

            Vector2 sizeString = new Vector2(0);

            // With no entries the size stays zero and both loops are skipped.
            if (menuEntries.Count > 0)
                sizeString = ScreenManager.Font.MeasureString(menuEntries[0].Text);
            
            screenWitdh = (int)sizeString.X;
            // Height starts with the first label's height; each further label adds 50 plus its own
            // height. Example: four labels 30 px tall give 30 + 3 × 80 = 270.
            screenHeight = (int)sizeString.Y;

            for (int i = 1; i < menuEntries.Count; i++)
            {
                sizeString = ScreenManager.Font.MeasureString(menuEntries[i].Text);

                // The width is the widest label.
                if (screenWitdh < sizeString.X)
                    screenWitdh = (int)sizeString.X;

                screenHeight +=  (50 + (int)sizeString.Y);
            }


            // The same centring formula appears in Draw, so the positions computed here line up
            // with the box drawn there.
            Rectangle r = new Rectangle((viewport.Width  - screenWitdh) / 2,
                                             (viewport.Height  - screenHeight) / 2,
                                             screenWitdh,
                                             screenHeight);

            
            for (int i = 0; i < menuEntries.Count; i++)
            {
                sizeString = ScreenManager.Font.MeasureString(menuEntries[i].Text);

                // Each label is centred horizontally within the box; rows are placed 50 px apart,
                // starting 50 px below the top.
                menuEntries[i].Position.X =r.X+(screenWitdh-sizeString.X) /2;
                menuEntries[i].Position.Y = r.Y + 50 + 50 * i;

            }


            // Added after the entries are placed, so the labels keep their positions while Draw's
            // box, still centred on the viewport, extends 100 px on each side.
            screenWitdh += 200;

            sizeString = ScreenManager.Font.MeasureString(menuTitle);

            // The title is centred across the viewport and sits 5 px below the top of the box.
            titlePosition = new Vector2((viewport.Width - sizeString.X) / 2,(viewport.Height - screenHeight) / 2 + spaceDown);


        }


        #endregion

        #region Events

        /// <summary>
        /// Cycles En → Fr → En: incrementing past Fr wraps back to En. The choice is copied into
        /// Jeu.langue, which the label displays.
        /// </summary>
        void CardLanguageMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OptionsMenuScreen.currentLanguage = (TypeLanguage)((int)OptionsMenuScreen.currentLanguage + 1);

            if ((int)OptionsMenuScreen.currentLanguage > (int)TypeLanguage.Fr)
            {
                OptionsMenuScreen.currentLanguage = TypeLanguage.En;
            }

            switch (OptionsMenuScreen.currentLanguage)
            {
                case TypeLanguage.En:
                    Jeu.langue = Langue.en;
                    break;
                case TypeLanguage.Fr:
                    Jeu.langue = Langue.fr;
                    break;
                default:
                    break;
            }


            SetMenuEntryText();
        }

        /// <summary>
        /// The label is refreshed before the sound call, so it shows the new value even if the call
        /// fails.
        /// </summary>
        void SoundsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            OptionsMenuScreen.jouerSon = !OptionsMenuScreen.jouerSon;

            SetMenuEntryText();

            // The service is fetched from the game's services only once and then cached in LeSon.
            if (LeSon == null)
            {
                LeSon = (Sound)PlatformerGame.jeu.jeu_G.Services.GetService(typeof(ISoundHandler));
            }

            // Sound is paused or resumed rather than stopped, so playback continues where it left
            // off.
            if (OptionsMenuScreen.jouerSon)
            {
                LeSon.Continue();
            }
            else
            {
                LeSon.Pause();
            }
        }

        void AllowLifeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // In network games the option is forced on; each press elsewhere flips it.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                OptionsMenuScreen.allowLife = true;
            else
                OptionsMenuScreen.allowLife = !OptionsMenuScreen.allowLife;

            SetMenuEntryText();
        }

        void SensibilityMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // intervale [5,15]
            // valeur diminuant = valeur sensibilite augmentant

            GameParameters.pasMvt-= 1;

            // pasMvt drops by 1 per press and wraps from below 5 back to 15, staying within [5,
            // 15]. Example: 5 → 4 → reset to 15.
            if (GameParameters.pasMvt < 5)
            {
                GameParameters.pasMvt = 15;
            }

            SetMenuEntryText();

        }
        #endregion

        #region  Update And Draw

        void SetMenuEntryText()
        {
            typeLanguageMenuEntry.Text = "Language of cards : " + Jeu.langue.ToString();
            soundMenuEntry.Text = "Play game sound : " + OptionsMenuScreen.jouerSon.ToString();
            AllowLifeMenuEntry.Text = "Allow self harmful effect : " + OptionsMenuScreen.allowLife.ToString();

            // Shows 15 − pasMvt, so pasMvt 15 reads 0 and pasMvt 5 reads 10; a higher number means
            // a smaller step.
            int selec = 10 - (GameParameters.pasMvt - 5);

            SensibilityMenuEntry.Text = "Selection sensibility : " + selec.ToString();
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            // A blank texture, stretched and tinted in Draw to form the box background.
            bgTexture = content.Load<Texture2D>("Textures/blank");
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Darkens the screen behind the popup to two thirds of the transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            
            Rectangle r = new Rectangle((viewport.Width - screenWitdh) / 2,
                                             (viewport.Height - screenHeight) / 2,
                                             screenWitdh,
                                             screenHeight);


            // White tint whose alpha follows the transition, so the box fades in and out with the
            // screen.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin();


            spriteBatch.Draw(bgTexture, r, color);
            // Draw the message box text.
            SpriteFont font = ScreenManager.Font;

            spriteBatch.DrawString(font, menuTitle, titlePosition, Color.Red);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // Only the entry at selectedEntry is highlighted, and only while this screen is
                // active.
                bool isSelected = IsActive &&  (i == selectedEntry);

                // Each entry draws at the position set in the constructor.
                menuEntry.Draw(this, menuEntry.Position, isSelected, gameTime);
            }

            spriteBatch.End();
            
        }
        #endregion

        #region HandleInput


        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // The B and Back buttons both close the box, in addition to whatever the base input
            // handling does afterwards.
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
                OnCancel(playerIndex);

            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
                OnCancel(playerIndex);

            base.HandleInput(input);
        }
        #endregion
    }
}
