using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// Waits until the controlling pad has a signed-in gamer, raises ProfileSignedIn and closes.
    /// Cancel closes it without going on.
    /// </summary>
    class ProfileSignInScreen : MessageBoxScreen
    {
        NetworkSessionType sessionType;

        public event EventHandler<EventArgs> ProfileSignedIn;

        public ProfileSignInScreen(NetworkSessionType sessionType)
            : base("Sign in a profile to play " + sessionType, false)
        {
            this.sessionType = sessionType;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // This is polled every frame. IsExiting stops the event firing again while the exit
            // transition runs. A non-empty ChooseGamers result means the pad has a profile fit for
            // this session type. Without a controlling player the screen never goes on.
            if (!IsExiting && ControllingPlayer.HasValue
                && NetworkSessionComponent.ChooseGamers(sessionType, ControllingPlayer.Value).GetEnumerator().MoveNext())
            {
                if (ProfileSignedIn != null)
                    ProfileSignedIn(this, EventArgs.Empty);
                ExitScreen();
            }
        }
    }
}
