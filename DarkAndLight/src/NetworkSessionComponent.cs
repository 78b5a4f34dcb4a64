using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// Keeps the network session alive: registered as a service and updated every frame. Leaving
    /// disposes it.
    /// </summary>
    class NetworkSessionComponent : GameComponent
    {
        #region Fields

        /// <summary>
        /// Seconds counted since the last reset, shown by MsgBoxScreenPopUp against the interval.
        /// </summary>
        public static float TotalElapsedTimeMsgBox = 0;
        public static float msgBoxIntervalReset = 30;

        static NetworkSessionComponent instance;
        NetworkSession networkSession;
        ScreenManager screenManager;

        #endregion

        #region Initialization

        NetworkSessionComponent(ScreenManager screenManager, NetworkSession networkSession)
            : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.networkSession = networkSession;
            networkSession.SessionEnded += SessionEnded;
        }

        /// <summary>
        /// Registers the session as a service and adds the component that updates it.
        /// </summary>
        public static void Create(ScreenManager screenManager, NetworkSession networkSession)
        {
            LeaveSessionWithoutMsg();
            screenManager.Game.Services.AddService(typeof(NetworkSession), networkSession);
            instance = new NetworkSessionComponent(screenManager, networkSession);
            screenManager.Game.Components.Add(instance);
        }

        /// <summary>
        /// The signed-in gamer of the controlling pad.
        /// </summary>
        public static IEnumerable<SignedInGamer> ChooseGamers(NetworkSessionType sessionType, PlayerIndex playerIndex)
        {
            List<SignedInGamer> gamers = new List<SignedInGamer>();
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
                if (gamer.PlayerIndex == playerIndex)
                    gamers.Add(gamer);
            return gamers;
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            TotalElapsedTimeMsgBox += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (!networkSession.IsDisposed)
                networkSession.Update();
        }

        /// <summary>
        /// Outside a battle the menus go back to the main menu; a battle ends by its own messages.
        /// </summary>
        void SessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            LeaveSessionWithoutMsg();
            if (PlatformerGame.jeu.Etape_Courant != Type_Etape.BoucleDeJeu && PlatformerGame.jeu.Etape_Courant != Type_Etape.Affichage_Resultat)
            {
                PlatformerGame.jeu.ChangerEtape(Type_Etape.Ecran_Principal);
                screenManager.AddScreen(new MessageBoxScreen("Session ended", false), null);
            }
        }

        #endregion

        #region Leave

        /// <summary>
        /// Asks for confirmation, then leaves the session and the lobby.
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            MessageBoxScreen confirm = new MessageBoxScreen("Are you sure you want to leave this session?");
            confirm.Accepted += delegate
            {
                LeaveSessionWithoutMsg();
                foreach (GameScreen screen in screenManager.GetScreens())
                    if (screen is LobbyScreen)
                        screen.ExitScreen();
            };
            screenManager.AddScreen(confirm, playerIndex);
        }

        public static void LeaveSessionWithoutMsg()
        {
            if (instance == null)
                return;
            instance.Game.Components.Remove(instance);
            instance.Game.Services.RemoveService(typeof(NetworkSession));
            instance.networkSession.Dispose();
            if (PlatformerGame.jeu.networkSession == instance.networkSession)
                PlatformerGame.jeu.networkSession = null;
            instance = null;
        }

        #endregion
    }
}
