using System.Collections;
using UnityEngine;
using Assets.Scripts.CarController;
using Assets.Scripts.Gearbox;
using Assets.Scripts.GamepadInterface;
using Assets.Scripts.Terrain;
using XInputDotNetPure;
using Controller = Assets.Scripts.GamepadInterface.Controller;

namespace Assets.Scripts.Gameplay
{
    /// <summary>
    /// Routes two gamepads to the one shared car. Player 1 steers, throttles and brakes. Player 2
    /// steers, works the clutch and brake, shifts gears and can regenerate the terrain.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        public GearboxController Gearbox;

        public SteeringWheelController Player1SteeringWheel;
        public SteeringWheelController Player2SteeringWheel;

        private PlayerIndex[] _players;
        private CarController.CarController _car;

        private RandomHornPlayer _randomHorn;

        public GameObject PauseMenu;

        private PauseMenu _pauseMenu;
        private bool _holdPause;

        private void Awake()
        {
            //Find the player car.
            var player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
                _car = player.GetComponent<CarController.CarController>();

            _randomHorn = FindObjectOfType<RandomHornPlayer>();
            _pauseMenu = FindObjectOfType<PauseMenu>();
        }

        private void Start()
        {
            // Runs in Start, so the gamepad slots are read once, after every Awake has run.
            FindPlayers();
        }

        /// <summary>
        /// Finds the connected gamepads.
        /// </summary>
        private void FindPlayers()
        {
            PlayerIndex[] controllers = Controller.FindControllers();
            // A null result leaves _players as it was.
            if (controllers == null) return;

            _players = controllers;
        }

        private void Update()
        {
            // Escape toggles the pause menu whether or not any gamepad is connected. This needs
            // _pauseMenu to have been found in Awake.
            if (Input.GetKeyDown(KeyCode.Escape)) _pauseMenu.CyclePauseMenu();

            UpdateGamepad();
        }

        private void UpdateGamepad()
        {
            // Order matters: both players write _car.Brake, so when both are connected player 2's
            // right trigger wins each frame.
            CheckPlayer1();
            CheckPlayer2();
        }

        /// <summary>
        /// Checks for input from Player 1's gamepad
        /// </summary>
        private void CheckPlayer1()
        {
            // Player 1 reads the first found pad and player 2 the second.
            Gamepad state = Controller.GetState(_players[0]);
            if (!state.IsConnected) return;

            Player1SteeringWheel.SetSteeringAngle(state.Left.X, state.Left.Y);

            _car.Throttle = state.RightTrigger.Value;
            _car.Brake = state.LeftTrigger.Value;

            // Left.Click uses Hold, so keeping the stick pressed asks for a horn every frame. The
            // horn player ignores requests while a clip is still playing.
            if (state.Left.Click.Hold || state.X.Down || state.A.Down || state.B.Down)
            {
                PlayRandomHorn();
            }
        }

        /// <summary>
        /// Checks for input from Player 2's gamepad
        /// </summary>
        private void CheckPlayer2()
        {
            Gamepad state = Controller.GetState(_players[1]);
            if (!state.IsConnected) return;

            Player2SteeringWheel.SetSteeringAngle(state.Left.X, state.Left.Y);

            //Left controller is player 2
            state.SetRumble(_players[1], 0, 0);

            _car.Clutch = state.LeftTrigger.Value;
            _car.Brake = state.RightTrigger.Value;

            // Rumble follows the brake trigger at half strength, e.g. a fully pressed trigger
            // gives 0.5 on the second motor.
            state.SetRumble(_players[1], 0.0f, state.RightTrigger.Value / 2);
            // Runs after _car.Clutch is set this frame, because the gear check reads it.
            CheckGearbox(state, state.Right);

            // Y regenerates the map once per press.
            if (state.Y.Down) TerrainGenerator.Instance.RegenMap();
            if (state.Left.Click.Hold || state.X.Down || state.A.Down || state.B.Down)
            {
                PlayRandomHorn();
            }
        }

        /// <summary>
        /// Plays a random loaded horn sound
        /// </summary>
        private void PlayRandomHorn()
        {
            _randomHorn.PlayRandomSound();
        }

        /// <summary>
        /// Checks the state of the clutch for shifting
        /// </summary>
        /// <param name="state">The gamepad state</param>
        /// <param name="stick">The right stick on the gamepad</param>
        private void CheckGearbox(Gamepad state, Gamepad.Stick stick)
        {
            // The dead zone is on |x| + |y|, e.g. (0.06, 0.05) gives 0.11 and passes.
            float dir = Mathf.Abs(stick.X) + Mathf.Abs(stick.Y);

            //If stick is past dead zone...check which direction
            if (dir < 0.1f)
                return;

            // With the clutch below 0.7 no shift happens, and both motors rumble at 0.75 as
            // feedback.
            if (_car.Clutch < 0.7)
            {
                state.SetRumble(
                    _players[1],
                    0.75f,
                    0.75f);
            }
            else
                ChangeGears(stick);
        }

        /// <summary>
        /// Used to wait for a short time so the player can move the stick back into the gear when changing gear.
        /// </summary>
        private IEnumerator Wait(float time, System.Action callback)
        {
            yield return new WaitForSeconds(time);
            callback();
        }

        private void ReenableGear()
        {
            Debug.Log("Reenable gear");
        }

        /// <summary>
        /// Changes the gear in the car controller
        /// </summary>
        /// <param name="stick">The right stick of the gamepad</param>
        private void ChangeGears(Gamepad.Stick stick)
        {
            // Rounding snaps the stick to a -1..1 grid, and Y is negated, e.g. (0.7, 0.8) becomes
            // (1, -1).
            var stickPos = new IntVector2()
            {
                X = Mathf.RoundToInt(stick.X),
                Y = Mathf.RoundToInt(stick.Y) * -1
            };

            // Gear is set to 0 before the gearbox picks one from stickPos.
            _car.Gear = 0;

            //Change gear in gearbox
            Gearbox.ChangeGear(stickPos, _car);
        }
    }
}
