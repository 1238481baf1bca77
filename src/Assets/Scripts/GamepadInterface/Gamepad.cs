/*
 * Packs one read of a pad into sticks, triggers and buttons, each button comparing the current
 * state with the one passed as before. Controller.GetState passes the state stored at its last
 * read of that slot, so a second read of one pad in the same frame sees no new presses.
 */
using XInputDotNetPure;

namespace Assets.Scripts.GamepadInterface
{
    /// <summary>
    /// One pad's sticks, triggers and buttons for this frame.
    /// </summary>
    public class Gamepad
    {
        public struct Button
        {
            //Pressed now
            public bool Hold;
            //Pressed now and not at the previous read
            public bool Down;

            public Button(bool now, bool before)
            {
                Hold = now;
                // Down is true only on the first read of a press: a button held across two reads
                // gives Hold true and Down false on the second.
                Down = now && !before;
            }
        }

        public struct Stick
        {
            //-1 to 1
            public float X;
            public float Y;
            //The stick's own button
            public Button Click;
        }

        public struct Trigger
        {
            //0 to 1
            public float Value;
        }

        public bool IsConnected;
        public Stick Left;
        public Stick Right;
        public Trigger LeftTrigger;
        public Trigger RightTrigger;
        public Button A;
        public Button B;
        public Button X;
        public Button Y;

        /// <summary>
        /// On a slot's first read, before is the default state with every button released, so a
        /// button already held counts as Down.
        /// </summary>
        public Gamepad(GamePadState now, GamePadState before)
        {
            IsConnected = now.IsConnected;
            Left = new Stick { X = now.LeftX, Y = now.LeftY, Click = new Button(now.LeftStick, before.LeftStick) };
            Right = new Stick { X = now.RightX, Y = now.RightY, Click = new Button(now.RightStick, before.RightStick) };
            LeftTrigger = new Trigger { Value = now.LeftTrigger };
            RightTrigger = new Trigger { Value = now.RightTrigger };
            A = new Button(now.A, before.A);
            B = new Button(now.B, before.B);
            X = new Button(now.X, before.X);
            Y = new Button(now.Y, before.Y);
        }

        /// <summary>
        /// Sets a pad's two vibration motors, 0 to 1.
        /// </summary>
        public void SetRumble(PlayerIndex index, float left, float right)
        {
            // The vibration goes to the slot named by index, whichever pad this object was read
            // from.
            GamePad.SetVibration(index, left, right);
        }
    }
}
