using System;
using Microsoft.Xna.Framework;

namespace XELibrary
{
    /// <summary>
    /// A layer of the screen stack kept by the ScreenManager. A screen slides in
    /// (TransitionOn), stays Active, then slides out (TransitionOff) when it
    /// exits or when a non-popup screen covers it.
    /// </summary>
    public abstract class GameScreen
    {
        #region Properties

        /// <summary>
        /// The single screen manager, set by its constructor.
        /// </summary>
        public static ScreenManager ScreenManager { get; set; }

        /// <summary>
        /// A popup leaves the screens below it visible.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }

        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; }

        /// <summary>
        /// 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        public ScreenState ScreenState { get; protected set; }

        /// <summary>
        /// Set by ExitScreen: the screen is going away for good.
        /// </summary>
        public bool IsExiting { get; protected set; }

        /// <summary>
        /// Has focus and is on (or coming on).
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn ||
                        ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// The player who controls this screen; null means any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>
        /// A screen above this one has the input. Set on every Update.
        /// </summary>
        public bool otherScreenHasFocus;

        #endregion

        #region Initialization

        protected GameScreen()
        {
            TransitionPosition = 1;
        }

        /// <summary>
        /// Brings the screen back to its starting state when it is added again.
        /// </summary>
        internal void Reinitialiser()
        {
            IsExiting = false;
            otherScreenHasFocus = false;
            TransitionPosition = 1;
            ScreenState = ScreenState.TransitionOn;
        }

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Moves the transition on or off. Unlike HandleInput, this is called
        /// whether or not the screen has focus.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                // The screen goes away once its transition off is over.
                ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                if (UpdateTransition(gameTime, TransitionOffTime, 1))
                    ScreenState = ScreenState.TransitionOff;
                else
                    ScreenState = ScreenState.Hidden;
            }
            else
            {
                if (UpdateTransition(gameTime, TransitionOnTime, -1))
                    ScreenState = ScreenState.TransitionOn;
                else
                    ScreenState = ScreenState.Active;
            }
        }

        /// <summary>
        /// Returns true while the transition is still running.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && TransitionPosition <= 0) ||
                (direction > 0 && TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called only for the screen that has the input.
        /// </summary>
        public virtual void HandleInput(InputState input)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Removes the screen at once when it has no transition off; otherwise it
        /// slides out and the manager removes it.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                IsExiting = true;
        }

        #endregion
    }
}
