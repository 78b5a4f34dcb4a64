#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
#endregion

namespace DarkAndLight
{
    class MessageBoxScreenExt : XELibrary.MenuScreen
    {
        #region Fields

        private Texture2D blackTexture;
        private Texture2D blankTexture;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization
        MenuEntry MenuEntryOk;
        MenuEntry MenuEntryCancel;
        bool Choix ;

        /// <summary>
        /// Constructor creates the first menu entry and, when a choice is
        /// requested, a second one that cancels the message box.
        /// </summary>
        public MessageBoxScreenExt(string message, bool bChoix, string strLib1, string strLib2)
            : base(message)
        {
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            Choix = bChoix;
            // Entry positions are recomputed in Draw every frame, so the starting position here
            // does not matter.
            Vector2 pos = new Vector2();
             MenuEntryOk = new MenuEntry(strLib1, pos);
            MenuEntryOk.Selected += new EventHandler<PlayerIndexEventArgs>(OnOk);
            MenuEntries.Add(MenuEntryOk);

            // The second entry exists only when Choix is true; Draw branches on the same flag
            // before touching MenuEntryCancel, which stays null otherwise.
            if (Choix)
            {
                MenuEntryCancel = new MenuEntry(strLib2, pos);
                MenuEntryCancel.Selected += new EventHandler<PlayerIndexEventArgs>(OnCancel);
                MenuEntries.Add(MenuEntryCancel);
            }
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            blackTexture = content.Load<Texture2D>(@"Textures\black");
            blankTexture = content.Load<Texture2D>(@"Textures\blank");
        }

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Previous menu is released
            if (input.IsMenuLeft(ControllingPlayer))
            {
                // Left and right wrap around. With two entries, left from 0 gives 1; with one
                // entry the index stays at 0.
                selectedEntry--;

                if (selectedEntry < 0)
                {
                    selectedEntry = menuEntries.Count - 1;
                }
            }

            // Next menu entry is released
            if (input.IsMenuRight(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                {
                    selectedEntry = 0;
                }
            }

            // Accept or cancel the menu
            PlayerIndex playerIndex;
            // Draw indexes entries 0 and 1 directly, so a selection is acted on only while the
            // index is in range.
            if ((selectedEntry < menuEntries.Count) && (selectedEntry >= 0))
                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                    OnSelectEntry(selectedEntry, playerIndex);

            // Start and Back go through the two-argument handler below, so Cancelled is raised.
            if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndex))
                OnCancel(this, new PlayerIndexEventArgs(playerIndex));

            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
                OnCancel(this, new PlayerIndexEventArgs(playerIndex));
         }

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 textSize = font.MeasureString(menuTitle);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 30;
            const int vPad = 30;

            // Inner box: 30 pixels beside and above the text and 90 below, leaving room for the
            // entries. For 200x20 text at (300,250) it is (270,220), 260x140.
            Rectangle backgroundRectangle = new Rectangle(
                                                    (int)textPosition.X - hPad,
                                                    (int)textPosition.Y - vPad,
                                                    (int)textSize.X + hPad * 2,
                                                    (int)textSize.Y + vPad * 4);
            // Outer box: 60 pixels out on each side and 120 below. For the same text it is
            // (240,190), 320x200, a 30-pixel frame on every side.
            Rectangle backgroundRectangleExt = new Rectangle(
                                                   (int)textPosition.X - hPad * 2,
                                                   (int)textPosition.Y - vPad * 2,
                                                   (int)textSize.X + hPad * 4,
                                                   (int)textSize.Y + vPad * 6);

            spriteBatch.Begin();

            Color color = Color.White;

            // Black goes first so the blank box covers its middle and only the frame shows.
            spriteBatch.Draw(blackTexture, backgroundRectangleExt, color);
            spriteBatch.Draw(blankTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, menuTitle, textPosition, Color.Black);
            if (Choix )
            {
                int supX = 30;
       
                bool isSelected = IsActive && (selectedEntry == 0);

                textSize = font.MeasureString(MenuEntryOk.Text);
                // The first entry ends supX left of centre and the second starts supX right of it,
                // a 60-pixel gap.
                menuEntries[0].Position.X = viewportSize.X / 2 - textSize.X - supX;
                // textSize now holds the entry's height, not the message's, so the row sits 30
                // pixels below the message top plus that height.
                menuEntries[0].Position.Y = textPosition.Y + textSize.Y + 30;
                menuEntries[0].Draw(this, menuEntries[0].Position, isSelected, gameTime);

                isSelected = IsActive && (selectedEntry == 1);

                textSize = font.MeasureString(MenuEntryCancel.Text);
                menuEntries[1].Position.X = viewportSize.X / 2 + supX; ;
                menuEntries[1].Position.Y = textPosition.Y + textSize.Y + 30;
                menuEntries[1].Draw(this, menuEntries[1].Position, isSelected, gameTime);
            }
            else
            {
                // Draw each menu entry in turn.
                bool isSelected = IsActive && (selectedEntry == 0);

                textSize = font.MeasureString(MenuEntryOk.Text);
                menuEntries[0].Position.X = (viewportSize.X - textSize.X) / 2;
                menuEntries[0].Position.Y = textPosition.Y + textSize.Y+30;
                menuEntries[0].Draw(this, menuEntries[0].Position, isSelected, gameTime);
            }
            spriteBatch.End();
        }

        #endregion

        #region Handle Input
        private void OnOk(object sender, PlayerIndexEventArgs e)
        {

            // The event is raised before ExitScreen, so handlers run while the box is still open.
            if (Accepted != null)
                Accepted(this, new PlayerIndexEventArgs(e.PlayerIndex));

            ExitScreen();
        }

        private void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            if (Cancelled != null)
                Cancelled(this, new PlayerIndexEventArgs(e.PlayerIndex));
            ExitScreen();
        }

        #endregion

    }
}
