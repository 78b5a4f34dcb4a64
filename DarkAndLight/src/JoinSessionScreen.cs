using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// Lists the sessions found. Choosing one joins it and goes on to the lobby, as creating does.
    /// </summary>
    class JoinSessionScreen : MenuScreen
    {
        AvailableNetworkSessionCollection availableSessions;

        public JoinSessionScreen(AvailableNetworkSessionCollection availableSessions)
            : base("Join session")
        {
            this.availableSessions = availableSessions;
            // Entries start at the menu origin and step down by LineSpacingMenu, so Back always
            // sits one line below the last session found.
            Vector2 pos = new Vector2(GameParameters.MenuEntryPosition.X, GameParameters.MenuEntryPosition.Y);
            foreach (AvailableNetworkSession session in availableSessions)
            {
                // The label reads "HostGamertag (current/capacity)". A host with 2 gamers and 2
                // open public slots shows "(2/4)".
                MenuEntry entry = new MenuEntry(session.HostGamertag + " (" + session.CurrentGamerCount + "/" +
                    (session.CurrentGamerCount + session.OpenPublicGamerSlots) + ")", pos);
                // This per-iteration copy gives each handler its own session. Under the pre-C# 5
                // foreach rules the loop variable is shared, and every entry would join the last
                // session.
                AvailableNetworkSession choisie = session;
                entry.Selected += delegate(object sender, PlayerIndexEventArgs e) { JoinSession(choisie); };
                MenuEntries.Add(entry);
                pos.Y += GameParameters.LineSpacingMenu;
            }
            MenuEntry backMenuEntry = new MenuEntry("Back", pos);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
        }

        void JoinSession(AvailableNetworkSession session)
        {
            try
            {
                // BeginJoin can throw at once, for example when the session has gone. The catch
                // turns that into an error screen.
                NetworkBusyScreen busyScreen = new NetworkBusyScreen(NetworkSession.BeginJoin(session, null, null));
                busyScreen.OperationCompleted += JoinSessionOperationCompleted;
                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        void JoinSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // EndJoin rethrows a failed join. The screen then stays open and the collection
                // stays undisposed, so another session can still be picked.
                PlatformerGame.jeu.networkSession = NetworkSession.EndJoin(e.AsyncResult);
                NetworkSessionComponent.Create(ScreenManager, PlatformerGame.jeu.networkSession);
                ExitScreen();
                // The collection is disposed only after EndJoin has returned, never while the join
                // is pending.
                availableSessions.Dispose();
                // A null controlling player lets any pad drive the lobby.
                ScreenManager.AddScreen(new LobbyScreen(PlatformerGame.jeu.networkSession), null);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Each way out of this screen, join or cancel, disposes the collection once.
            availableSessions.Dispose();
            base.OnCancel(playerIndex);
        }

        public override void Draw(GameTime gameTime)
        {
            // The scene is composed on the 1920x1080 target first and then scaled into
            // mainRenderRegion on the back buffer.
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080), Color.White);
            spriteBatch.End();

            base.Draw(gameTime);

            // The target has to be unbound before it can be drawn as a texture.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();
        }
    }
}
