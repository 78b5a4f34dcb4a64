using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// Shows "Loading" while replacing the screen stack. For slow loads a background thread keeps
    /// the animation and the network session alive while the main thread is busy.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields
        bool loadingIsSlow;
        bool otherScreensAreGone;
        GameScreen[] screensToLoad;
        Thread backgroundThread;
        EventWaitHandle backgroundThreadExit;
        GraphicsDevice graphicsDevice;
        NetworkSession networkSession;
        IMessageDisplay messageDisplay;
        GameTime loadStartTime;
        TimeSpan loadAnimationTimer;
        #endregion

        #region Initialization
        /// <summary>
        /// Private, because screens must be exited first, which only Load does.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            // Fast loads create no thread and draw nothing. Missing services stay null and are
            // skipped later.
            if (loadingIsSlow==true)
            {
                // Create a background thread that will perform the loading operation.
                backgroundThread = new Thread(BackgroundWorkerThread);
                // A manual reset event stays signalled, so the thread's WaitOne keeps returning
                // true until its loop ends.
                backgroundThreadExit = new ManualResetEvent(false);

                graphicsDevice = screenManager.GraphicsDevice;
                IServiceProvider services = screenManager.Game.Services;
                networkSession = (NetworkSession)services.GetService(typeof(NetworkSession));
                messageDisplay = (IMessageDisplay)services.GetService(typeof(IMessageDisplay));
            }
        }
        /// <summary>
        /// Every current screen is told to exit before the loading screen is added.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                PlayerIndex? controllingPlayer,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                if (backgroundThread != null)
                {
                    // Anchors TotalGameTime for the frames the background thread builds.
                    loadStartTime = gameTime;
                    // Started before the new screens are added, since adding them is the long step
                    // the animation covers.
                    backgroundThread.Start();
                }
                // Removed first so the loaded screens become the whole stack.
                ScreenManager.RemoveScreen(this);
                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries in screensToLoad are skipped.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Set must come before Join. The thread's loop only ends on this signal, so Join
                // would otherwise never return.
                if (backgroundThread != null)
                {
                    // Tell the background thread that it is safe to terminate now.
                    backgroundThreadExit.Set();
                    // Wait for the loading thread to finish.
                    backgroundThread.Join();
                }
                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&(ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow == true)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                string message = "Loading";

                // Center the text in the viewport.
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                // Centred using the width of plain "Loading", so the dots grow to the right
                // without moving the text.
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // Fades with the screen's transition.
                Color color = new Color(255, 255, 255, (int)TransitionAlpha);

                // Animate the loading message.
                loadAnimationTimer += gameTime.ElapsedGameTime;

                // Five frames per second, 0 to 9 dots, repeating every 2 s. At 1.3 s this gives 6
                // dots.
                int animationFrame = (int)(loadAnimationTimer.TotalSeconds * 5) % 10;

                message += new string('.', animationFrame);

                // Draw the text.
                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, color);
                spriteBatch.End();
            }
        }

        #endregion

        #region Background loading thread

        /// <summary>
        /// Method that runs as a background task, calling the real Load code.
        /// This will load game content in the background while the loading
        /// screen animation takes place in the foreground.
        /// </summary>
        void BackgroundWorkerThread()
        {
            // Each wait lasts 1000/30 = 33 ms, about 30 redraws per second. WaitOne returns true
            // once exit is signalled.
            long lastTime = Stopwatch.GetTimestamp();

            // Keep redrawing the loading screen animation until
            // we get a signal that loading has completed.
            while (!backgroundThreadExit.WaitOne(1000 / 30))
            {
                // Draw the animation.
                GameTime gameTime = GetGameTime(ref lastTime);

                DrawLoadAnimation(gameTime);

                UpdateNetworkSession();
            }
        }

        /// <summary>
        /// Builds up a GameTime object that can be used for
        /// drawing the load animation.
        /// </summary>
        GameTime GetGameTime(ref long lastTime)
        {
            long currentTime = Stopwatch.GetTimestamp();
            long elapsed = currentTime - lastTime;

            lastTime = currentTime;

            // Converts Stopwatch ticks to TimeSpan ticks, multiplying before dividing to keep
            // precision.
            TimeSpan elapsedGameTime = TimeSpan.FromTicks(elapsed * TimeSpan.TicksPerSecond /
                                                          Stopwatch.Frequency);

            // TotalGameTime is the load start plus only this frame's elapsed time. Draw's timer
            // accumulates ElapsedGameTime on its own.
            return new GameTime(loadStartTime.TotalGameTime + elapsedGameTime, elapsedGameTime);
        }

        /// <summary>
        /// Redraws the loading screen animation from the background thread
        /// while the main rendering thread is busy doing a resource load.
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // Cleared after a failed draw, which stops all further drawing from this thread.
            if ((graphicsDevice == null) || graphicsDevice.IsDisposed)
                return;

            try
            {
                // Draw the animation.
                graphicsDevice.Clear(Color.Black);
                // Called from the background thread, so it shares loadAnimationTimer with the main
                // thread.
                Draw(gameTime);
                if (messageDisplay != null)
                {
                    messageDisplay.Update(gameTime);
                    messageDisplay.Draw(gameTime);
                }

                graphicsDevice.Present();
            }
            catch
            {
                // If anything went wrong (for instance the graphics device was lost or
                // reset while we were trying to draw), we had better drop out of the
                // loading screen right away. It is too late to display an error message
                // by transitioning to the ErrorScreen, because the main thread is busy
                // loading stuff, but with no animation we can at least freeze the game
                // in a clean state and wait for it to crash really bad when the load
                // finishes and the main thread tries to draw a new frame.
                graphicsDevice = null;
            }
        }

        /// <summary>
        /// Updates an ongoing multiplayer game, to make sure it stays
        /// active while everyone is busy loading asynchronously.
        /// </summary>
        void UpdateNetworkSession()
        {
            // Cleared after a failed update, after which the session is no longer touched here.
            if ((networkSession == null) || (networkSession.SessionState == NetworkSessionState.Ended))
                return;

            try
            {
                networkSession.Update();
            }
            catch
            {
                // If anything went wrong (for instance a network timeout), the safest
                // response is to gracefully drop out of the networked session and back
                // to the shell. Even though we can't display an error message, because
                // the main thread is still busy loading, a blank screen is better than
                // just freezing until the load finishes and then likely crashing.
                networkSession = null;
            }
        }
        #endregion
    }
}
