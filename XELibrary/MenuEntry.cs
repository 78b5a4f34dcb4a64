using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// One entry of a MenuScreen: a line of text at a position chosen by the
    /// screen. Selecting it raises Selected.
    /// </summary>
    public class MenuEntry
    {
        #region Fields

        /// <summary>
        /// Top-left corner of the text. A field, so that screens can write
        /// Position.X and Position.Y.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Goes from 0 to 1 while the entry is selected, back to 0 otherwise.
        /// </summary>
        float selectionFade;

        #endregion

        #region Properties

        public string Text { get; set; }

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Raises Selected.
        /// </summary>
        public virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization

        public MenuEntry(string text, Vector2 position)
        {
            Text = text;
            Position = position;
        }

        #endregion

        #region Update and Draw

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the text into the SpriteBatch the screen has begun. The selected
        /// entry is coloured like the theme (red for Dark, blue for Light) and pulses.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            if (string.IsNullOrEmpty(Text))
                return;

            ScreenManager screenManager = GameScreen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            Color couleur;
            if (isSelected)
                couleur = ScreenManager.isLight ? Color.Blue : Color.Red;
            else
                couleur = ScreenManager.isLight ? Color.Black : Color.White;
            Color ombre = ScreenManager.isLight ? Color.White : Color.Black;

            float alpha = screen.TransitionAlpha / 255f;

            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            // Scaled about the middle of the left edge; position stays the top-left corner.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);
            Vector2 pos = position + origin;

            spriteBatch.DrawString(font, Text, pos + new Vector2(2, 2), ombre * alpha, 0,
                                   origin, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, Text, pos, couleur * alpha, 0,
                                   origin, scale, SpriteEffects.None, 0);
        }

        #endregion
    }
}
