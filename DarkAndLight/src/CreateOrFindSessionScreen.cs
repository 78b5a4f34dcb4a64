/*
 * Menu screen for hosting or searching for a two-player network session of the given type, with
 * the choice paired to the game's Dark or Light theme. Choosing create or find starts an
 * asynchronous XNA network call and pushes a NetworkBusyScreen. When that screen raises
 * OperationCompleted, a handler here ends the call and pushes the lobby, a join list, a message
 * box or an error screen. Session property 0 links the themes, so a Dark player is matched with
 * Light hosts and the reverse. Draw composes into PlatformerGame.mainRenderTarget and then copies
 * that target to the screen.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using XELibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace DarkAndLight
{


    /// <summary>
    /// The screen implements the user interface for creating and finding a
    /// multiplayer network session using the LIVE service or system link. When a
    /// session is found, this screen uses the JoinSessionScreen to join it.
    /// </summary>
    class CreateOrFindSessionScreen : XELibrary.MenuScreen
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor; it drives both gamer selection and the BeginCreate or
        /// BeginFind call.
        /// </summary>
        NetworkSessionType sessionType;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs the create-or-join session screen.
        /// </summary>
        public CreateOrFindSessionScreen(NetworkSessionType sessionType)
            : base(GetMenuTitle(sessionType))
        {
            this.sessionType = sessionType;
            int lineSpacing = GameParameters.LineSpacingMenu;

            // Local copy whose Y grows by lineSpacing after each entry, stacking Create, Find and
            // Back downward.
            Vector2 entryPosition = new Vector2(GameParameters.MenuEntryPosition.X, GameParameters.MenuEntryPosition.Y);

            MenuEntry createSessionMenuEntry;
            // The create label names the player's own theme, because the host advertises that
            // theme in session property 0.
            if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark)
                createSessionMenuEntry = new MenuEntry("Create Dark Session", entryPosition);
            else
                createSessionMenuEntry = new MenuEntry("Create Light Session", entryPosition);
            entryPosition.Y += lineSpacing;
            MenuEntry findSessionsMenuEntry;
            // The find label names the opposite theme, matching the inverted property value
            // written in FindSessionsMenuEntrySelected.
            if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark)
                findSessionsMenuEntry = new MenuEntry("Find Light Sessions", entryPosition);
            else
                findSessionsMenuEntry = new MenuEntry("Find Dark Sessions", entryPosition);
            entryPosition.Y += lineSpacing;
            MenuEntry backMenuEntry = new MenuEntry("Back", entryPosition);

            createSessionMenuEntry.Selected += CreateSessionMenuEntrySelected;
            findSessionsMenuEntry.Selected += FindSessionsMenuEntrySelected;
            // Back reuses the base menu's cancel handler instead of a handler of its own.
            backMenuEntry.Selected += base.OnCancel;

            MenuEntries.Add(createSessionMenuEntry);
            MenuEntries.Add(findSessionsMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }


        /// <summary>
        /// Static because it runs as the base constructor argument, before the instance exists. Any
        /// session type other than PlayerMatch or SystemLink throws, so constructing the screen
        /// fails for those types.
        /// </summary>
        static string GetMenuTitle(NetworkSessionType sessionType)
        {
            switch (sessionType)
            {
                case NetworkSessionType.PlayerMatch:
                    return "PlayerMatch";

                case NetworkSessionType.SystemLink:
                    return "SystemLink";

                default:
                    throw new NotSupportedException();
            }
        }


        #endregion

        #region Handle Input



        /// <summary>
        /// Event handler for when the Create Session menu entry is selected.
        /// </summary>
        void CreateSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(
                                                                             sessionType,
                                                                             ControllingPlayer.Value);


                NetworkSessionProperties networkProperties 
                    = new NetworkSessionProperties();
                // The host advertises 0 when it plays Dark and 1 when it plays Light.
                networkProperties[0] = (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark) ? 0 : 1;

          
                // Sessions allow at most 2 gamers with no private slots. No AsyncCallback is
                // passed, because completion is reported through the busy screen's event.
                IAsyncResult result =
                    NetworkSession.BeginCreate(sessionType, gamers,2, 0,networkProperties ,null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);

                busyScreen.OperationCompleted += CreateSessionOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                // Synchronous failures from ChooseGamers or BeginCreate arrive here, and the busy
                // screen is then never added.
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }


        /// <summary>
        /// Event handler for when the Create Session operation completes.
        /// </summary>
        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // EndCreate rethrows any failure of the asynchronous create, which the catch below
                // reports. The session is stored on the shared game object so later screens can
                // reach it.
                PlatformerGame.jeu.networkSession = NetworkSession.EndCreate(e.AsyncResult);

                // Create the component for handling network communication.
              NetworkSessionComponent.Create(ScreenManager, PlatformerGame.jeu.networkSession);

                // Add the LobbyScreen if the session was successfully created.
                ScreenManager.AddScreen(new LobbyScreen(PlatformerGame.jeu.networkSession),null);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the Find Session menu entry is selected.
        /// </summary>
        void FindSessionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                IEnumerable<SignedInGamer> gamers = NetworkSessionComponent.ChooseGamers(
                                                                             sessionType,
                                                                             ControllingPlayer.Value);

                NetworkSessionProperties networkProperties 
                    = new NetworkSessionProperties();

                // The searcher asks for the opposite value. For example, a Dark player searches
                // for 1, which only a Light host writes, and a Light player searches for 0.
                networkProperties[0] = (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark) ? 1 : 0;

                IAsyncResult result = NetworkSession.BeginFind(sessionType, gamers, networkProperties, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);

                busyScreen.OperationCompleted += FindSessionsOperationCompleted;

                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);

                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when the Find Sessions operation completes.
        /// </summary>
        void FindSessionsOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            GameScreen[] results;

            try
            {
                AvailableNetworkSessionCollection sessions = NetworkSession.EndFind(e.AsyncResult);

                // An empty result is disposed here because no screen takes it; a non-empty
                // collection is handed to JoinSessionScreen, which then holds it.
                if (sessions.Count == 0)
                {
                    sessions.Dispose();

                    results = new GameScreen[1];

                    results[0] = new MessageBoxScreen("No sessions found", false);
                }
                else
                {
                    results = new GameScreen[1];

                    results[0] = new JoinSessionScreen(sessions);
                }
            }
            catch (Exception exception)
            {
                results = new GameScreen[1];

                results[0] = new NetworkErrorScreen(exception);
            }
            // Every branch above fills results[0], so exactly one screen is pushed, whether it
            // reports success, an empty search or an error.
            ScreenManager.AddScreen(results[0], ControllingPlayer);
        }



        #endregion

        #region Draw


        public override void Draw(GameTime gameTime)
        {
            // On commence au rendu
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            // Clears the off-screen target before the background and menu are drawn into it.
            ScreenManager.GraphicsDevice.Clear(Color.White);

            // On commence le sprite batch
            SpriteBatch sb = ScreenManager.SpriteBatch;
            SpriteFont sf = ScreenManager.Font;

            // The background is stretched over a fixed 1920 by 1080 rectangle inside the render
            // target.
            sb.Begin();

            // On dessine le fond
            sb.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080), Color.White);
            sb.End();
            // The background batch is ended first so the base menu drawing can run its own batch
            // into the same target. The target is then released and drawn into mainRenderRegion.
            // Immediate mode keeps the effect pass applied just before Begin in force for that
            // draw.
            base.Draw(gameTime);
         
            // Transfert vers le main render target
            // On change le render target
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            // On nettoie l'écran
            ScreenManager.GraphicsDevice.Clear(Color.White);

            // On applique l'effet pour le dessin du render target
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();

            // On commence le sprite batch
            sb.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

            // On dessine le render target
            sb.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            sb.End();
        }

        #endregion

    


    }
}
