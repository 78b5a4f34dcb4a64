using Microsoft.Xna.Framework;
using XELibrary;
using Microsoft.Xna.Framework.Graphics;

namespace DarkAndLight
{
    /// <summary>
    /// A menu entry that takes a slot in the entry list but never updates or draws.
    /// </summary>
    public class MenuEntryDummy : MenuEntry
    {
        #region Initialization

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntryDummy(string text, Vector2 pos)
            : base(text, pos)
        {
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public override void Update(MenuScreen screen,
                                    bool isSelected, GameTime gameTime)
        {
            // Skips all per-frame updating of the base entry.
            return;
        }

        public override void Draw(MenuScreen screen, Vector2 position,
                                  bool isSelected, GameTime gameTime)
        {
            // Nothing is drawn, so the entry stays invisible.
            return;
        }

        #endregion
    }
}
