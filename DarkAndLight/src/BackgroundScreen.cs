/*
 * Draws the gradient texture over the whole viewport behind the other screens, fading it in and
 * out over half a second each way as the screen transitions.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using XELibrary;
#endregion

namespace DarkAndLight
{
    class BackgroundScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        Texture2D backgroundTexture;

        #endregion

        #region Initialization

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        public override void LoadContent()
        {
            // The ContentManager is created only on the first load and belongs to this screen
            // alone, so UnloadContent releases only what this screen loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            
            backgroundTexture = content.Load<Texture2D>("gradient");

        }


        public override void UnloadContent()
        {
            content.Unload();
        }


        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen keeps this screen active under menus or
            // gameplay instead of letting it transition off when covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        public override void Draw(GameTime gameTime)
        {
            // Obtain the shared game objects that we will use for rendering.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0,
                                                 viewport.Width,
                                                 viewport.Height);

            // Using TransitionAlpha for all three colour channels darkens the texture toward black
            // during transitions; with the opaque blend state nothing behind it shows through.
            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

            spriteBatch.Draw(backgroundTexture, fullscreen,
                             new Color(fade, fade, fade));

           

            spriteBatch.End();
        }


        #endregion
    }
}
