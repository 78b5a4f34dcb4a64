using System;
using Microsoft.Xna.Framework;
using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// Popup shown while a network operation runs. OperationCompleted is raised once it is done,
    /// then the popup closes.
    /// </summary>
    class NetworkBusyScreen : MessageBoxScreen
    {
        IAsyncResult asyncResult;

        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        public NetworkBusyScreen(IAsyncResult asyncResult)
            : base("Networking...", false)
        {
            this.asyncResult = asyncResult;
        }

        /// <summary>
        /// The operation cannot be cancelled: input is ignored.
        /// </summary>
        public override void HandleInput(InputState input)
        {
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (asyncResult != null && asyncResult.IsCompleted)
            {
                if (OperationCompleted != null)
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));
                asyncResult = null;
                ExitScreen();
            }
        }
    }
}
