// Stand-in for XNA 4.0 Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, profiles and the Guide),
// which no registry serves. It is a plain local stand-in, not a rebuilt service: one local gamer is signed in
// on PlayerIndex.One, with the gamertag from the DARKANDLIGHT_GAMERTAG environment variable (default "Player").
// There is no gamer picture and no marketplace: Guide.IsTrialMode stays true unless a test sets
// Guide.SimulateTrialMode to false itself.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>Settings read from the environment.</summary>
    internal static class GamerServicesSettings
    {
        internal const string GamertagVariable = "DARKANDLIGHT_GAMERTAG";
        internal const string DefaultGamertag = "Player";

        internal static string Gamertag
        {
            get
            {
                string tag = Environment.GetEnvironmentVariable(GamertagVariable);
                return string.IsNullOrWhiteSpace(tag) ? DefaultGamertag : tag.Trim();
            }
        }
    }

    /// <summary>
    /// Signs one local gamer in on PlayerIndex.One when the game initializes its components, and again
    /// (on a later frame) whenever that gamer has been signed out, so a restarted game finds a gamer.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        // Number of consecutive updates during which nobody was signed in on PlayerIndex.One.
        // The gamer is signed back in only on the update after the one that first saw the absence,
        // so the game's own Update (which runs its sign-out check after the components) always
        // sees the sign-out at least once.
        int updatesWithoutGamer;

        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            if (SignedInGamer.Find(PlayerIndex.One) == null)
                SignedInGamer.SignIn(PlayerIndex.One, GamerServicesSettings.Gamertag);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (SignedInGamer.Find(PlayerIndex.One) != null)
            {
                updatesWithoutGamer = 0;
                return;
            }
            updatesWithoutGamer++;
            if (updatesWithoutGamer >= 2)
            {
                updatesWithoutGamer = 0;
                SignedInGamer.SignIn(PlayerIndex.One, GamerServicesSettings.Gamertag);
            }
        }
    }

    /// <summary>Base of every gamer: signed-in (local profile) gamers and network session gamers.</summary>
    public abstract class Gamer
    {
        readonly string gamertag;

        internal Gamer(string gamertag)
        {
            this.gamertag = gamertag ?? string.Empty;
        }

        public string Gamertag
        {
            get { return gamertag; }
        }

        /// <summary>Free slot for the game's own object.</summary>
        public object Tag { get; set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile(this);
        }

        /// <summary>The gamers signed in on this machine (a snapshot that is replaced on every sign-in or sign-out).</summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return SignedInGamer.Current; }
        }

        public override string ToString()
        {
            return gamertag;
        }
    }

    /// <summary>A gamer signed in on this machine on one controller.</summary>
    public class SignedInGamer : Gamer
    {
        static readonly object sync = new object();
        static SignedInGamerCollection current = new SignedInGamerCollection(new List<SignedInGamer>());

        readonly PlayerIndex playerIndex;

        internal SignedInGamer(PlayerIndex playerIndex, string gamertag)
            : base(gamertag)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        /// <summary>Raised on the game thread when a gamer signs in.</summary>
        public static event EventHandler<SignedInEventArgs> SignedIn;

        internal static SignedInGamerCollection Current
        {
            get { lock (sync) return current; }
        }

        internal static SignedInGamer Find(PlayerIndex playerIndex)
        {
            foreach (SignedInGamer gamer in Current)
                if (gamer.PlayerIndex == playerIndex)
                    return gamer;
            return null;
        }

        /// <summary>Signs the one local gamer in on a controller and raises SignedIn (called by GamerServicesComponent).</summary>
        internal static void SignIn(PlayerIndex playerIndex, string gamertag)
        {
            SignedInGamer gamer = new SignedInGamer(playerIndex, gamertag);
            lock (sync)
                current = new SignedInGamerCollection(new List<SignedInGamer> { gamer });
            EventHandler<SignedInEventArgs> handler = SignedIn;
            if (handler != null)
                handler(null, new SignedInEventArgs(gamer));
        }

        /// <summary>
        /// For tests: signs the gamer on this controller out (removes it from SignedInGamers).
        /// GamerServicesComponent signs a gamer back in on PlayerIndex.One two updates later.
        /// </summary>
        public static void SignOut(PlayerIndex playerIndex)
        {
            lock (sync)
                if (Find(playerIndex) != null)
                    current = new SignedInGamerCollection(new List<SignedInGamer>());
        }

        internal bool IsStillSignedIn
        {
            get
            {
                foreach (SignedInGamer g in Current)
                    if (ReferenceEquals(g, this))
                        return true;
                return false;
            }
        }
    }

    /// <summary>Read-only list of gamers (XNA 4.0 keeps it in this namespace; NetworkSession uses it too).</summary>
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list)
            : base(list)
        {
        }
    }

    /// <summary>The gamers signed in on this machine.</summary>
    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        readonly SignedInGamer gamer;

        public SignedInEventArgs(SignedInGamer gamer)
        {
            this.gamer = gamer;
        }

        public SignedInGamer Gamer
        {
            get { return gamer; }
        }
    }

    /// <summary>A gamer's profile. This stand-in has no gamer pictures.</summary>
    public class GamerProfile
    {
        readonly Gamer gamer;

        internal GamerProfile(Gamer gamer)
        {
            this.gamer = gamer;
        }

        /// <summary>Always throws: there is no gamer picture. Every caller falls back to a bundled avatar.</summary>
        public Stream GetGamerPicture()
        {
            throw new InvalidOperationException("No gamer picture is available for " + gamer.Gamertag + ".");
        }
    }

    /// <summary>The system Guide. It is never shown, and the game stays a trial.</summary>
    public static class Guide
    {
        static volatile bool simulateTrialMode = true;

        /// <summary>Always false: there is no Guide overlay.</summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>True: no license can be bought here. Only SimulateTrialMode (set by a test) turns it off.</summary>
        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        /// <summary>XNA's switch to simulate trial mode; true by default. Only a test's own code sets it to false.</summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }
    }

    public class GamerPrivilegeException : Exception
    {
    }

    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message) { }
        public NetworkException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class NetworkNotAvailableException : NetworkException
    {
        public NetworkNotAvailableException(string message) : base(message) { }
        public NetworkNotAvailableException(string message, Exception innerException) : base(message, innerException) { }
    }
}
