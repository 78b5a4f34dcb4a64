/*
 * Base for menu screens. HandleInput moves selectedEntry and acts on it: select raises the chosen
 * entry's Selected event, cancel calls OnCancel. Update tells each entry whether it is the
 * selected one so it can advance its fade. Draw opens the shared SpriteBatch, has every entry draw
 * itself into it at its own Position, adds the title and closes the batch.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// A screen holding a list of entries, one of them selected. The screens
    /// place the entries themselves (MenuEntry.Position).
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        #region Fields

        protected List<MenuEntry> menuEntries = new List<MenuEntry>();
        protected int selectedEntry = 0;
        protected string menuTitle;

        #endregion

        #region Properties

        /// <summary>
        /// The same list as menuEntries.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Up and down move the selection (wrapping), select and cancel act on it.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Up wraps: with three entries, going up from 0 gives 2.
                selectedEntry--;

                // With an empty list this sets selectedEntry to -1; the range check before
                // OnSelectEntry keeps that index from being used.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                // Down wraps: with three entries, going down from 2 gives 0.
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            PlayerIndex playerIndex;

            // Cancel is only checked when select was not pressed in the same frame.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Guards against an index outside the list, such as -1 when there are no entries.
                if (selectedEntry >= 0 && selectedEntry < menuEntries.Count)
                    OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Passes on the player who pressed select, not necessarily ControllingPlayer, to the
            // entry's Selected handlers.
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            // Default cancel leaves the screen; subclasses override it to do otherwise.
            ExitScreen();
        }

        /// <summary>
        /// Event handler form of OnCancel, for the entries' Selected events.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Lets an entry such as a back item be wired as entry.Selected += OnCancel.
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // When the screen is not active, no entry counts as selected, so every entry's
                // fade falls back toward 0.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the entries at their positions and the title, centred at the top of
        /// the current target, in a SpriteBatch of its own.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // MenuEntry.Draw writes into this batch without beginning one, so Begin must come
            // before the entry loop and End after the title.
            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, menuEntry.Position, isSelected, gameTime);
            }

            if (!string.IsNullOrEmpty(menuTitle))
            {
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                // Centred horizontally 80 pixels down; on a 1920-wide viewport the title's centre
                // is at (960, 80).
                Vector2 titlePosition = new Vector2(viewport.Width / 2, 80);
                // Using half the measured size as origin puts the text's centre on titlePosition,
                // and scaling by 1.25 grows it about that centre.
                Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
                // TransitionAlpha (0-255) becomes a 0-1 multiplier, so the title fades with the
                // screen; the shadow is drawn first, 2 pixels down and right, under the coloured
                // text.
                float alpha = TransitionAlpha / 255f;
                Color titleColor = ScreenManager.isLight ? Color.Blue : Color.Red;
                Color ombre = ScreenManager.isLight ? Color.White : Color.Black;
                const float titleScale = 1.25f;

                spriteBatch.DrawString(font, menuTitle, titlePosition + new Vector2(2, 2), ombre * alpha, 0,
                                       titleOrigin, titleScale, SpriteEffects.None, 0);
                spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor * alpha, 0,
                                       titleOrigin, titleScale, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
