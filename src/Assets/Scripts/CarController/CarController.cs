using Assets.Scripts.Terrain;
using UnityEngine;

namespace Assets.Scripts.CarController
{
    /// <summary>
    /// The one car both players share. The gamepads set its pedals, steering and gear; each frame
    /// it drives through the gear, turns, moves, shows its revs and reports where it is.
    /// </summary>
    public class CarController : MonoBehaviour
    {
        public static CarController Instance;

        //Pedals, 0 to 1
        public float Throttle;
        public float Brake;
        public float Clutch;

        //Degrees, -45 to 45
        public float Steering;

        //-1 is reverse, 0 neutral, 1 to 5 the forward gears
        public int Gear;

        //Km/h, negative in reverse
        public float Speed;

        //Top speed of each gear from reverse up, in km/h
        private static readonly float[] TopSpeeds = { -30.0f, 0.0f, 40.0f, 70.0f, 110.0f, 160.0f, 220.0f };

        //Km/h gained per second at full throttle, lost per second at full brake, and lost rolling
        private const float Acceleration = 25.0f;
        private const float BrakeForce = 80.0f;
        private const float RollingLoss = 2.0f;

        //Degrees turned per second for each degree of steering and km/h
        private const float TurnRate = 0.02f;

        private const float IdleRevs = 800.0f;
        private const float MaxRevs = 8000.0f;

        private RevCounterDisplay _revCounter;

        private void Awake()
        {
            Instance = this;
            _revCounter = FindObjectOfType<RevCounterDisplay>();
        }

        private void Update()
        {
            // The drive falls off as the clutch goes in, and there is none in neutral.
            float drive = Gear == 0 ? 0.0f : 1.0f - Clutch;
            float topSpeed = TopSpeeds[Gear + 1];

            Speed = Mathf.MoveTowards(Speed, topSpeed, Acceleration * Throttle * drive * Time.deltaTime);
            Speed = Mathf.MoveTowards(Speed, 0.0f, (BrakeForce * Brake + RollingLoss) * Time.deltaTime);

            transform.eulerAngles += new Vector3(0.0f, Steering * Speed * TurnRate * Time.deltaTime, 0.0f);
            float heading = transform.eulerAngles.y * Mathf.Deg2Rad;
            transform.position += new Vector3(Mathf.Sin(heading), 0.0f, Mathf.Cos(heading)) * (Speed / 3.6f * Time.deltaTime);

            // Revs follow the throttle from idle, and the car's speed in the gear as the clutch
            // comes out.
            float revs = IdleRevs + Throttle * (MaxRevs - IdleRevs);
            if (drive > 0.0f)
                revs = Mathf.Lerp(revs, Mathf.Max(IdleRevs, Speed / topSpeed * MaxRevs), drive);
            _revCounter.RevCount = Mathf.Clamp(revs, 0.0f, MaxRevs);

            TerrainGenerator.Instance.CheckCarPosition(transform.position, Speed);
        }
    }
}
