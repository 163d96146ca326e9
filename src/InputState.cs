/*
 * Tracks mouse, keyboard and up to four gamepads, keeping the previous and the current snapshot of
 * each so that queries can tell a new press or release from a held state. Update must run once per
 * frame before any query; it shifts current into last, reads new states, and then refreshes the
 * thumbstick latches. Per-player queries without an index loop over GameSettings.JoinedPlayers,
 * while the plain button and thumbstick queries scan all four pads. Each thumbstick direction
 * query clears a per-pad, per-stick latch when the stick is pushed past 0.40, and
 * ThumbStickRelease sets it again only once the stick is back within 0.10 of centre. A "new" stick
 * direction therefore fires once per push.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MoodLight
{
    public class InputState
    {
        /// <summary>
        /// Size of the gamepad arrays and of both latch arrays; pad index i is read as
        /// (PlayerIndex)i.
        /// </summary>
        public const int MaxInputs = 4;

        public MouseState CurrentMouseStates;
        public MouseState LastMouseStates;

        public KeyboardState CurrentKeyboardStates;
        public KeyboardState LastKeyboardStates;

        /// <summary>
        /// The arrays are readonly, but their elements are replaced on every Update.
        /// </summary>
        public readonly GamePadState[] CurrentGamePadStates;
        public readonly GamePadState[] LastGamePadStates;

        public readonly bool[] GamePadWasConnected;

        /// <summary>
        /// Per-pad latches: true means the stick has returned to centre since its last reported
        /// direction; all four start true, so the first push counts as new.
        /// </summary>
        private bool[] rightThumbStickReleased = { true, true, true, true };
        private bool[] leftThumbStickReleased = { true, true, true, true };

        /// <summary>
        /// Counts Update calls since the mouse position last changed.
        /// </summary>
        private int touchmoveUpdates = 0;

        public InputState()
        {
            CurrentMouseStates = new MouseState();
            LastMouseStates = new MouseState();

            CurrentKeyboardStates = new KeyboardState();
            LastKeyboardStates = new KeyboardState();

            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        /// <summary>
        /// Order matters: snapshots are shifted before new states are read, and ThumbStickRelease
        /// runs last so that it sees this frame's stick positions.
        /// </summary>
        public void Update()
        {
            LastMouseStates = CurrentMouseStates;
            CurrentMouseStates = Mouse.GetState();

            touchmoveUpdates++;
            // A movement after more than 30 updates without movement is turned into a left-button
            // press for this frame; any movement resets the count, so steady motion does not
            // repeat the press.
            if (LastMouseStates.X != CurrentMouseStates.X || LastMouseStates.Y != CurrentMouseStates.Y)
            {
                if (CurrentMouseStates.LeftButton != ButtonState.Pressed && touchmoveUpdates > 30)
                {
              
                        // Rebuilds the state with the same position, wheel and other buttons but
                        // the left button pressed, so IsNewMouseLeftPress and IsMouseDown report
                        // it.
                        CurrentMouseStates =  new MouseState(CurrentMouseStates.X, CurrentMouseStates.Y, CurrentMouseStates.ScrollWheelValue, ButtonState.Pressed, CurrentMouseStates.MiddleButton, CurrentMouseStates.RightButton, CurrentMouseStates.XButton1, CurrentMouseStates.XButton2);
                
                }
                touchmoveUpdates = 0;
            }

            LastKeyboardStates = CurrentKeyboardStates;
            CurrentKeyboardStates = Keyboard.GetState();

            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                // Each slot is read on every frame, whether or not that pad is connected or
                // joined.
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }

            ThumbStickRelease();

        }

        /// <summary>
        /// True only on the first frame the left button is down, including a press synthesized from
        /// mouse movement.
        /// </summary>
        public bool IsNewMouseLeftPress()
        {
            return CurrentMouseStates.LeftButton == ButtonState.Pressed && LastMouseStates.LeftButton != ButtonState.Pressed;
        }
        /// <summary>
        /// True on the first frame after the left button goes up, which includes the frame after a
        /// synthesized press.
        /// </summary>
        public bool IsNewMouseLeftReleased()
        {
            return CurrentMouseStates.LeftButton != ButtonState.Pressed && LastMouseStates.LeftButton == ButtonState.Pressed;
        }
        public bool IsNewMouseRightPress()
        {
            return CurrentMouseStates.RightButton == ButtonState.Pressed && LastMouseStates.RightButton == ButtonState.Released;
        }
        public bool IsMouseDown()
        {
            return CurrentMouseStates.LeftButton == ButtonState.Pressed;
        }
        public Vector2 GetMousePosition()
        {
            return new Vector2(CurrentMouseStates.X, CurrentMouseStates.Y);
        }

        /// <summary>
        /// Asks the shared keyboard once for each joined player; with no joined players it returns
        /// false even when the key was pressed.
        /// </summary>
        public bool IsNewKeyPress(Keys key)
        {
            foreach (PlayerIndex playerIndex in GameSettings.JoinedPlayers)
            {
                int index = (int)playerIndex;
                if (IsNewKeyPress(key, index))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same loop over joined players as IsNewKeyPress, for the key going up.
        /// </summary>
        public bool IsNewKeyRelease(Keys key)
        {
            foreach (PlayerIndex playerIndex in GameSettings.JoinedPlayers)
            {
                int index = (int)playerIndex;
                if (IsNewKeyRelease(key, index))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The keyboard state is shared, so the result is the same for every player index passed.
        /// </summary>
        public bool IsNewKeyPress(Keys key, int playerIndex)
        {
            return (CurrentKeyboardStates.IsKeyDown(key) && LastKeyboardStates.IsKeyUp(key));
        }

        public bool IsNewKeyRelease(Keys key, int playerIndex)
        {
            return (CurrentKeyboardStates.IsKeyUp(key) && LastKeyboardStates.IsKeyDown(key));
        }

        /// <summary>
        /// True if any joined player's pad pressed the button this frame; pads of players who have
        /// not joined are ignored.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            foreach (PlayerIndex playerIndex in GameSettings.JoinedPlayers)
            {
                int index = (int)playerIndex;
                if (IsNewButtonPress(button, index))
                    return true;
            }
            return false;
        }

        public bool IsNewButtonRelease(Buttons button)
        {
            foreach (PlayerIndex playerIndex in GameSettings.JoinedPlayers)
            {
                int index = (int)playerIndex;
                if (IsNewButtonRelease(button, index))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// playerIndex must be 0 to 3, or the array access throws.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, int playerIndex)
        {
            return (CurrentGamePadStates[playerIndex].IsButtonDown(button) && LastGamePadStates[playerIndex].IsButtonUp(button));
        }

        public bool IsNewButtonRelease(Buttons button, int playerIndex)
        {
            return (CurrentGamePadStates[playerIndex].IsButtonUp(button) && LastGamePadStates[playerIndex].IsButtonDown(button));
        }

        /// <summary>
        /// With a controlling player, the key is checked and that player reported; otherwise each
        /// joined player is tried in turn by calling this method again with that player.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;
                return (CurrentKeyboardStates.IsKeyDown(key) && LastKeyboardStates.IsKeyUp(key));
            }
            // With no joined players, playerIndex stays One and the result is false; after a
            // failed loop it holds the last joined player tried.
            playerIndex = PlayerIndex.One;
            foreach (PlayerIndex _playerIndex in GameSettings.JoinedPlayers)
            {
                if (IsNewKeyPress(key, _playerIndex, out playerIndex))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same pattern as the keyboard overload, but each player's own pad is checked, so a true
        /// result names the pad that pressed.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                // Read input from the specified player.
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return (CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button));
            }

            playerIndex = PlayerIndex.One;
            foreach (PlayerIndex _playerIndex in GameSettings.JoinedPlayers)
            {
                if (IsNewButtonPress(button, _playerIndex, out playerIndex))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Held-state check across all four pads, joined or not; true on every frame the button
        /// stays down.
        /// </summary>
        public bool IsButtonPress(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].IsButtonDown(button))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held-state check for one pad; playerIndex must be 0 to 3.
        /// </summary>
        public bool IsButtonPress(Buttons button, int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].IsButtonDown(button))
                return true;
            return false;
        }

        #region Event Definitions

        /// <summary>
        /// Fires on release rather than press; the non-short-circuit | evaluates every operand,
        /// which has no side effects here.
        /// </summary>
        public bool IsMenuUp()
        {
            return IsNewButtonRelease(Buttons.DPadUp) | IsNewButtonRelease(Buttons.LeftThumbstickUp) | IsNewKeyRelease(Keys.Up);
        }

        public bool IsMenuDown()
        {
            return IsNewButtonRelease(Buttons.DPadDown) | IsNewButtonRelease(Buttons.LeftThumbstickDown) | IsNewKeyRelease(Keys.Down);
        }

        /// <summary>
        /// Release-based select for joined players, accepting Start or A on a pad, or A or Enter on
        /// the keyboard.
        /// </summary>
        public bool IsMenuSelect()
        {
            return IsNewButtonRelease(Buttons.Start) | IsNewButtonRelease(Buttons.A) | IsNewKeyRelease(Keys.A) | IsNewKeyRelease(Keys.Enter);
        }

        /// <summary>
        /// Press-based select; || stops at the first match, so playerIndex comes from that call,
        /// and when nothing matches it holds whatever the last call set.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Release-based cancel for joined players, accepting Back or B on a pad, or B or Escape on
        /// the keyboard.
        /// </summary>
        public bool IsMenuCancel()
        {
            return IsNewButtonRelease(Buttons.Back) | IsNewButtonRelease(Buttons.B) | IsNewKeyRelease(Keys.B) | IsNewKeyRelease(Keys.Escape);
        }

        #endregion

        #region Thumbsticks

        /// <summary>
        /// Re-arms a stick's latch only when both axes lie strictly within (-0.10, 0.10); positions
        /// between 0.10 and 0.40 neither re-arm nor trigger.
        /// </summary>
        public void ThumbStickRelease()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if ((CurrentGamePadStates[i].ThumbSticks.Right.Y < 0.10f && CurrentGamePadStates[i].ThumbSticks.Right.Y > -0.10f) &&
                        (CurrentGamePadStates[i].ThumbSticks.Right.X < 0.10f && CurrentGamePadStates[i].ThumbSticks.Right.X > -0.10f))
                    rightThumbStickReleased[i] = true;

                if ((CurrentGamePadStates[i].ThumbSticks.Left.Y < 0.10f && CurrentGamePadStates[i].ThumbSticks.Left.Y > -0.10f) &&
                        (CurrentGamePadStates[i].ThumbSticks.Left.X < 0.10f && CurrentGamePadStates[i].ThumbSticks.Left.X > -0.10f))
                    leftThumbStickReleased[i] = true;
            }
        }

        /// <summary>
        /// Returns on the first armed pad pushed up past 0.40 and disarms only that pad, so a
        /// second call in the same frame can report another pad or false.
        /// </summary>
        public bool IsNewLThumbUp()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (leftThumbStickReleased[i] && CurrentGamePadStates[i].ThumbSticks.Left.Y > 0.40f)
                {
                    leftThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One pad's armed check; after a true result it returns false until the stick re-centres
        /// and Update runs.
        /// </summary>
        public bool IsNewLThumbUp(int playerIndex)
        {
            if (leftThumbStickReleased[playerIndex] && CurrentGamePadStates[playerIndex].ThumbSticks.Left.Y > 0.40f)
            {
                leftThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like IsNewLThumbUp but for Y below -0.40, with the same shared latch.
        /// </summary>
        public bool IsNewLThumbDown()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (leftThumbStickReleased[i] && CurrentGamePadStates[i].ThumbSticks.Left.Y < -0.40f)
                {
                    leftThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Single-pad version of the new-down check; a down push disarms the same latch that up,
        /// left and right use.
        /// </summary>
        public bool IsNewLThumbDown(int playerIndex)
        {
            if (leftThumbStickReleased[playerIndex] && CurrentGamePadStates[playerIndex].ThumbSticks.Left.Y < -0.40f)
            {
                leftThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// New left push is X below -0.40; diagonal pushes can satisfy two directions, and
        /// whichever is queried first takes the latch.
        /// </summary>
        public bool IsNewLThumbLeft()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (leftThumbStickReleased[i] && CurrentGamePadStates[i].ThumbSticks.Left.X < -0.40f)
                {
                    leftThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Single-pad new-left check using the shared left-stick latch.
        /// </summary>
        public bool IsNewLThumbLeft(int playerIndex)
        {
            if (leftThumbStickReleased[playerIndex] && CurrentGamePadStates[playerIndex].ThumbSticks.Left.X < -0.40f)
            {
                leftThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// New right push is X above 0.40, on the first armed pad found.
        /// </summary>
        public bool IsNewLThumbRight()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (leftThumbStickReleased[i] && CurrentGamePadStates[i].ThumbSticks.Left.X > 0.40f)
                {
                    leftThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Single-pad new-right check; playerIndex must be 0 to 3.
        /// </summary>
        public bool IsNewLThumbRight(int playerIndex)
        {
            if (leftThumbStickReleased[playerIndex] && CurrentGamePadStates[playerIndex].ThumbSticks.Left.X > 0.40f)
            {
                leftThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held check that ignores the latch but still clears it, so a following IsNewLThumbUp will
        /// not fire until the stick re-centres.
        /// </summary>
        public bool IsLThumbUp()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].ThumbSticks.Left.Y > 0.40f)
                {
                    leftThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held up check for one pad; reports true on every frame above 0.40.
        /// </summary>
        public bool IsLThumbUp(int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].ThumbSticks.Left.Y > 0.40f)
            {
                leftThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held down check across all pads; stops at the first pad found and disarms only that one.
        /// </summary>
        public bool IsLThumbDown()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].ThumbSticks.Left.Y < -0.40f)
                {
                    leftThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held down check for one pad, clearing its latch as a side effect.
        /// </summary>
        public bool IsLThumbDown(int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].ThumbSticks.Left.Y < -0.40f)
            {
                leftThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held left check across all pads, below -0.40 on X.
        /// </summary>
        public bool IsLThumbLeft()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].ThumbSticks.Left.X < -0.40f)
                {
                    leftThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held left check for one pad.
        /// </summary>
        public bool IsLThumbLeft(int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].ThumbSticks.Left.X < -0.40f)
            {
                leftThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held right check across all pads, above 0.40 on X.
        /// </summary>
        public bool IsLThumbRight()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].ThumbSticks.Left.X > 0.40f)
                {
                    leftThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held right check for one pad.
        /// </summary>
        public bool IsLThumbRight(int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].ThumbSticks.Left.X > 0.40f)
            {
                leftThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Right-stick counterpart of IsNewLThumbUp, using its own latch array, so left and right
        /// sticks never block each other.
        /// </summary>
        public bool IsNewRThumbUp()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (rightThumbStickReleased[i] && CurrentGamePadStates[i].ThumbSticks.Right.Y > 0.40f)
                {
                    rightThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Single-pad new-up check on the right stick.
        /// </summary>
        public bool IsNewRThumbUp(int playerIndex)
        {
            if (rightThumbStickReleased[playerIndex] && CurrentGamePadStates[playerIndex].ThumbSticks.Right.Y > 0.40f)
            {
                rightThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// New down push on the right stick for the first armed pad.
        /// </summary>
        public bool IsNewRThumbDown()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (rightThumbStickReleased[i] && CurrentGamePadStates[i].ThumbSticks.Right.Y < -0.40f)
                {
                    rightThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Single-pad new-down check on the right stick.
        /// </summary>
        public bool IsNewRThumbDown(int playerIndex)
        {
            if (rightThumbStickReleased[playerIndex] && CurrentGamePadStates[playerIndex].ThumbSticks.Right.Y < -0.40f)
            {
                rightThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// New left push on the right stick for the first armed pad.
        /// </summary>
        public bool IsNewRThumbLeft()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (rightThumbStickReleased[i] && CurrentGamePadStates[i].ThumbSticks.Right.X < -0.40f)
                {
                    rightThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Single-pad new-left check on the right stick.
        /// </summary>
        public bool IsNewRThumbLeft(int playerIndex)
        {
            if (rightThumbStickReleased[playerIndex] && CurrentGamePadStates[playerIndex].ThumbSticks.Right.X < -0.40f)
            {
                rightThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// New right push on the right stick for the first armed pad.
        /// </summary>
        public bool IsNewRThumbRight()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (rightThumbStickReleased[i] && CurrentGamePadStates[i].ThumbSticks.Right.X > 0.40f)
                {
                    rightThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Single-pad new-right check on the right stick.
        /// </summary>
        public bool IsNewRThumbRight(int playerIndex)
        {
            if (rightThumbStickReleased[playerIndex] && CurrentGamePadStates[playerIndex].ThumbSticks.Right.X > 0.40f)
            {
                rightThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held up check on the right stick that also disarms the latch of the pad found.
        /// </summary>
        public bool IsRThumbUp()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].ThumbSticks.Right.Y > 0.40f)
                {
                    rightThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held up check on one pad's right stick.
        /// </summary>
        public bool IsRThumbUp(int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].ThumbSticks.Right.Y > 0.40f)
            {
                rightThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held down check on the right stick across all pads.
        /// </summary>
        public bool IsRThumbDown()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].ThumbSticks.Right.Y < -0.40f)
                {
                    rightThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held down check on one pad's right stick.
        /// </summary>
        public bool IsRThumbDown(int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].ThumbSticks.Right.Y < -0.40f)
            {
                rightThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held left check on the right stick across all pads.
        /// </summary>
        public bool IsRThumbLeft()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].ThumbSticks.Right.X < -0.40f)
                {
                    rightThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held left check on one pad's right stick.
        /// </summary>
        public bool IsRThumbLeft(int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].ThumbSticks.Right.X < -0.40f)
            {
                rightThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Held right check on the right stick across all pads.
        /// </summary>
        public bool IsRThumbRight()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                if (CurrentGamePadStates[i].ThumbSticks.Right.X > 0.40f)
                {
                    rightThumbStickReleased[i] = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Held right check on one pad's right stick; like the other held checks it disarms that
        /// pad's latch.
        /// </summary>
        public bool IsRThumbRight(int playerIndex)
        {
            if (CurrentGamePadStates[playerIndex].ThumbSticks.Right.X > 0.40f)
            {
                rightThumbStickReleased[playerIndex] = false;
                return true;
            }
            return false;
        }

        #endregion
    }
}
