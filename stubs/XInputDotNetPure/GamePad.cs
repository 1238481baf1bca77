// Stand-in for the XInputDotNetPure gamepad driver (a device, not rebuilt): each slot holds the
// state that the host last gave it, and vibration calls are recorded per slot.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>
    /// A pad's sticks (-1 to 1), triggers (0 to 1) and buttons; not connected until set.
    /// </summary>
    public struct GamePadState
    {
        public bool IsConnected;
        public float LeftX;
        public float LeftY;
        public float RightX;
        public float RightY;
        public float LeftTrigger;
        public float RightTrigger;
        public bool A;
        public bool B;
        public bool X;
        public bool Y;
        public bool LeftStick;
        public bool RightStick;
    }

    public static class GamePad
    {
        private static readonly GamePadState[] _states = new GamePadState[4];
        private static readonly (float Left, float Right)[] _vibrations = new (float, float)[4];

        public static GamePadState GetState(PlayerIndex index) => _states[(int)index];

        /// <summary>
        /// Gives a slot its state, as the device would: the host's part.
        /// </summary>
        public static void SetState(PlayerIndex index, GamePadState state) => _states[(int)index] = state;

        public static void SetVibration(PlayerIndex index, float leftMotor, float rightMotor) =>
            _vibrations[(int)index] = (leftMotor, rightMotor);

        /// <summary>
        /// The slot's last vibration, for the host to show.
        /// </summary>
        public static (float Left, float Right) GetVibration(PlayerIndex index) => _vibrations[(int)index];
    }
}
