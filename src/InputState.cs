/*
 * Turns raw keyboard and gamepad readings for four player slots into edge-triggered actions for
 * menus and pausing. Update must run exactly once per frame before any query: it moves each slot's
 * current state into the last-state arrays and reads fresh ones, so a press counts as new only in
 * the first frame it appears. The key and button helpers compare those two snapshots, either for
 * one player or across players One to Four. The menu and pause checks combine them into
 * keyboard-or-gamepad actions. Update also keeps a per-slot connection flag that drops only after
 * a long run of missed reads.
 */
#region Using Directives
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Calvolor
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of the input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// Every array is indexed by player slot, and Update casts each index straight to
        /// PlayerIndex, so this count must stay in step with PlayerIndex.One to Four.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Becomes true the first time a slot reports a connected gamepad and is never cleared by
        /// this class.
        /// </summary>
        public readonly bool[] GamePadWasConnected;
        /// <summary>
        /// Once a slot reports a big button pad this stays true, even if a different pad type is
        /// plugged in later.
        /// </summary>
        public readonly bool[] BigButtonOnly;
		
		/// <summary>
		/// A debounced connection flag. A connected read sets it at once, but it is cleared only
		/// after 90 disconnected reads in a row, so a brief dropout does not flip it.
		/// </summary>
		public readonly bool[] bConnected;
		/// <summary>
		/// Counts consecutive Update calls in which the slot's gamepad was not connected; capped at
		/// 90.
		/// </summary>
		private int[] disconnected;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];

            BigButtonOnly = new bool[MaxInputs];
			
			bConnected = new bool[MaxInputs];
			disconnected = new int[MaxInputs];

            // Every slot starts disconnected with an empty miss count, so bConnected is false
            // until a first connected read.
            for (int i = 0; i < MaxInputs; i++)
            {
                GamePadWasConnected[i] = false;
				BigButtonOnly[i] = false;
				bConnected[i] = false;
				disconnected[i] = 0;
            }
        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; ++i)
            {
                // The copy must happen before the new read, or current and last would match and no
                // press would ever look new. Before the first Update both snapshots are default
                // states with nothing held.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
				
				// Any connected read resets the miss count, so only an unbroken run of
				// disconnected frames can clear bConnected.
				if (CurrentGamePadStates[i].IsConnected)
				{
					GamePadWasConnected[i] = true;
					disconnected[i] = 0;
					bConnected[i] = true;
				}
				else
				{
					++disconnected[i];
					// On the 90th consecutive miss the flag clears. Holding the count at 90 keeps
					// it from growing without bound, and later misses simply re-clear the flag.
					if (disconnected[i] >= 90)
					{
						bConnected[i] = false;
						disconnected[i] = 90;
					}
				}

                // Capabilities are queried on every update for every slot, whether or not a pad is
                // connected.
                GamePadCapabilities capabilities = GamePad.GetCapabilities((PlayerIndex)i);

                if (capabilities.GamePadType == GamePadType.BigButtonPad)
                {
                    BigButtonOnly[i] = true;
                }
            }
        }


        /// <summary>
        /// Helper for checking if a key was newly pressed during this update. The
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a keypress
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer,
                                  out PlayerIndex playerIndex)
        {
            // With a player given, only that slot's key edge is tested. With null, slots One to
            // Four are tried in order and the first hit wins. If none match, playerIndex is left
            // as Four, because each recursive call assigns it before returning.
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return (CurrentKeyboardStates[i].IsKeyDown(key) &&
                        LastKeyboardStates[i].IsKeyUp(key));
            }
            else
            {
                // Accept input from any player.
                return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
						IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
            }
        }


        /// <summary>
        /// Helper for checking if a button was newly pressed during this update. The
        /// controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player. When a button press
        /// is detected, the output playerIndex reports which player pressed it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                     out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                // A button counts only on the frame it goes from up to down, so holding it does
                // not repeat. This mirrors IsNewKeyPress, including playerIndex ending as Four
                // when no slot matches.
                return (CurrentGamePadStates[i].IsButtonDown(button) &&
                        LastGamePadStates[i].IsButtonUp(button));
            }
            else
            {
                // Accept input from any player.
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
						IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }


        /// <summary>
        /// Checks for a "menu select" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer,
                                 out PlayerIndex playerIndex)
        {
            // Checks run in the order Space, Enter, A, Start, and short-circuit, so playerIndex
            // reports the player from the first input that matched.
            return (IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex));
        }


        /// <summary>
        /// Checks for a "menu cancel" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer,
                                 out PlayerIndex playerIndex)
        {
            // Escape and Back also satisfy IsPauseGame, so a single press can read as both cancel
            // and pause in the same frame.
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex));
        }


        /// <summary>
        /// Checks for a "menu up" input action.
        /// The controllingPlayer parameter specifies which player to read
        /// input for. If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // The thumbstick direction is treated as a button here, so pushing the stick up steps
            // the menu once per push rather than repeating while held.
            return (IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex));
        }


        /// <summary>
        /// Checks for a "menu down" input action.
        /// The controllingPlayer parameter specifies which player to read
        /// input for. If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // Same edge rules as IsMenuUp: keyboard Down, d-pad down, or a fresh left-stick push
            // downward.
            return (IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex));
        }


        /// <summary>
        /// Checks for a "pause the game" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            // Start is shared with IsMenuSelect and Escape with IsMenuCancel, so which check a
            // caller makes first decides what such a press does.
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex));
        }


        #endregion
    }
}
