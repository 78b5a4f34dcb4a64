using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XELibrary
{
    /// <summary>
    /// Reads the keyboard and the four gamepads once per frame and answers the
    /// screens' button queries. The keyboard stands for player one's pad.
    /// A controllingPlayer of null means any player; playerIndex then tells
    /// who pressed.
    /// </summary>
    public class InputState
    {
        #region Keyboard map

        /// <summary>
        /// The player whose pad the keyboard stands for.
        /// </summary>
        const PlayerIndex joueurClavier = PlayerIndex.One;

        /// <summary>
        /// Keys that press each pad button.
        /// </summary>
        static readonly Dictionary<Buttons, Keys[]> touches = new Dictionary<Buttons, Keys[]>
        {
            { Buttons.A,                     new Keys[] { Keys.A, Keys.Enter, Keys.Space } },
            { Buttons.B,                     new Keys[] { Keys.B, Keys.Escape } },
            { Buttons.X,                     new Keys[] { Keys.X } },
            { Buttons.Y,                     new Keys[] { Keys.Y } },
            { Buttons.Start,                 new Keys[] { Keys.S } },
            { Buttons.Back,                  new Keys[] { Keys.Back } },
            { Buttons.LeftShoulder,          new Keys[] { Keys.Q } },
            { Buttons.RightShoulder,         new Keys[] { Keys.E } },
            { Buttons.LeftTrigger,           new Keys[] { Keys.Z } },
            { Buttons.RightTrigger,          new Keys[] { Keys.C } },
            { Buttons.DPadUp,                new Keys[] { Keys.Up } },
            { Buttons.DPadDown,              new Keys[] { Keys.Down } },
            { Buttons.DPadLeft,              new Keys[] { Keys.Left } },
            { Buttons.DPadRight,             new Keys[] { Keys.Right } },
            { Buttons.LeftThumbstickUp,      new Keys[] { Keys.Up } },
            { Buttons.LeftThumbstickDown,    new Keys[] { Keys.Down } },
            { Buttons.LeftThumbstickLeft,    new Keys[] { Keys.Left } },
            { Buttons.LeftThumbstickRight,   new Keys[] { Keys.Right } },
            { Buttons.RightThumbstickUp,     new Keys[] { Keys.PageUp } },
            { Buttons.RightThumbstickDown,   new Keys[] { Keys.PageDown } },
        };

        #endregion

        #region Fields

        /// <summary>
        /// One slot per gamepad; the loops cast 0..3 to PlayerIndex, so this must match the number
        /// of PlayerIndex values.
        /// </summary>
        const int MaxInputs = 4;

        KeyboardState currentKeyboardState;
        KeyboardState lastKeyboardState;
        readonly GamePadState[] currentGamePadStates = new GamePadState[MaxInputs];
        readonly GamePadState[] lastGamePadStates = new GamePadState[MaxInputs];

        #endregion

        #region Properties

        /// <summary>
        /// Repeat threshold set by the gameplay screen. Only stored.
        /// </summary>
        public int MaxButtonDown { get; set; }

        #endregion

        #region Update

        /// <summary>
        /// Reads the keyboard and the four gamepads.
        /// </summary>
        public void Update()
        {
            // Shift before reading. If these two lines were swapped, last would equal current and
            // no press would ever count as new. On the first Update last is the default state, so
            // a key held at start-up counts as a new press.
            lastKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();

            for (int i = 0; i < MaxInputs; i++)
            {
                // Same shift per pad, in the same order as the keyboard.
                lastGamePadStates[i] = currentGamePadStates[i];
                currentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// True when the button goes down this frame.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return Tester(button, controllingPlayer, true, out playerIndex);
        }

        /// <summary>
        /// True every frame the button is held down.
        /// </summary>
        public bool IsButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return Tester(button, controllingPlayer, false, out playerIndex);
        }

        public bool IsButtonAPress(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex);
        }

        public bool IsButtonBPress(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex);
        }

        #endregion

        #region Menus

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Short-circuit: when A is new, playerIndex keeps A's value. Otherwise the Start call
            // overwrites it, and on false it holds whatever Tester sets on failure.
            return IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Same as select: B wins over Back, and playerIndex comes from the call that returned.
            return IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Buttons.DPadUp, Buttons.LeftThumbstickUp, controllingPlayer);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Buttons.DPadDown, Buttons.LeftThumbstickDown, controllingPlayer);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Buttons.DPadLeft, Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Buttons.DPadRight, Buttons.LeftThumbstickRight, controllingPlayer);
        }

        /// <summary>
        /// Right thumbstick pushed up (scrolls text).
        /// </summary>
        public bool IsRTSUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.RightThumbstickUp, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Right thumbstick pushed down (scrolls text).
        /// </summary>
        public bool IsRTSDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(Buttons.RightThumbstickDown, controllingPlayer, out playerIndex);
        }

        #endregion

        #region Helpers

        bool IsNewPress(Buttons dPad, Buttons stick, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewButtonPress(dPad, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(stick, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Tests one player, or every player when controllingPlayer is null.
        /// </summary>
        bool Tester(Buttons button, PlayerIndex? controllingPlayer, bool nouveau, out PlayerIndex playerIndex)
        {
            // With a player given, only that pad is tested. The keyboard then counts only if that
            // player is joueurClavier.
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                return EstPresse(button, playerIndex, nouveau);
            }

            // Players are tried from One to Four and the first match wins. A keyboard press is
            // tested under joueurClavier, so it is reported as that player.
            for (int i = 0; i < MaxInputs; i++)
            {
                if (EstPresse(button, (PlayerIndex)i, nouveau))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }

            // The out value must be set even on failure. It is then joueurClavier, not a real
            // presser, so callers should read playerIndex only when the result is true.
            playerIndex = joueurClavier;
            return false;
        }

        bool EstPresse(Buttons button, PlayerIndex player, bool nouveau)
        {
            bool enfonce = EstEnfonce(button, player, currentGamePadStates, currentKeyboardState);
            if (!nouveau)
                return enfonce;
            // New press means down now and not down last frame, with pad and keys merged. If Enter
            // is held, pressing pad A on player one's pad is not new, because Buttons.A was
            // already down through the keyboard.
            return enfonce && !EstEnfonce(button, player, lastGamePadStates, lastKeyboardState);
        }

        /// <summary>
        /// The pad button, or for the keyboard player one of its keys, is down.
        /// </summary>
        static bool EstEnfonce(Buttons button, PlayerIndex player, GamePadState[] pads, KeyboardState clavier)
        {
            // PlayerIndex values 0..3 index the pad arrays directly.
            if (pads[(int)player].IsButtonDown(button))
                return true;

            Keys[] keys;
            // Buttons missing from touches have no key, so they can only come from the pad. Up and
            // Down each press both a D-pad and a thumbstick button.
            if (player == joueurClavier && touches.TryGetValue(button, out keys))
            {
                foreach (Keys key in keys)
                {
                    if (clavier.IsKeyDown(key))
                        return true;
                }
            }
            return false;
        }

        #endregion
    }
}
