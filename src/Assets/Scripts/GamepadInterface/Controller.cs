using System.Collections.Generic;
using XInputDotNetPure;

namespace Assets.Scripts.GamepadInterface
{
    /// <summary>
    /// The game's layer over the gamepad driver. It keeps each pad's previous state, so a button
    /// can tell a new press from a hold.
    /// </summary>
    public static class Controller
    {
        private static readonly Dictionary<PlayerIndex, GamePadState> _previous = new Dictionary<PlayerIndex, GamePadState>();

        /// <summary>
        /// Finds the connected gamepads, in slot order, or null when none is connected.
        /// </summary>
        public static PlayerIndex[] FindControllers()
        {
            var found = new List<PlayerIndex>();
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (GamePad.GetState(index).IsConnected)
                    found.Add(index);
            }
            return found.Count == 0 ? null : found.ToArray();
        }

        /// <summary>
        /// Reads a pad for this frame.
        /// </summary>
        public static Gamepad GetState(PlayerIndex index)
        {
            GamePadState state = GamePad.GetState(index);
            _previous.TryGetValue(index, out GamePadState previous);
            _previous[index] = state;
            return new Gamepad(state, previous);
        }
    }
}
