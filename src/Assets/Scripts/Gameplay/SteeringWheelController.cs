using Assets.Scripts.CarController;
using UnityEngine;

namespace Assets.Scripts.Gameplay
{
    public class SteeringWheelController : MonoBehaviour
    {
        public static SteeringWheelController Instance;

        public float Steering;

        private Vector3 _wheelAngle;
 
        private Vector2 _lastPos;
        private float _lastAngle;

        float _previousAngle = 0.1f;

        float _minAngle = -1080f;
        float _maxAngle = 1080f;

        float _minSteer = -45;
        float _maxSteer = 45f;

        void Awake()
        {
            // With two wheels in the scene, Instance holds whichever ran Awake last.
            Instance = this;
            _wheelAngle = transform.eulerAngles;
        }

        /// <summary>
        /// Sets the angle of the steering wheel from the player's input
        /// </summary>
        /// <param name="x">The X axis from the controller</param>
        /// <param name="y">The Y axis from the controller</param>
        public void SetSteeringAngle(float x, float y)
        {
            float dir = Mathf.Abs(x) + Mathf.Abs(y);

            //Not past dead zone
            if (dir < 0.95f)
            {
                _lastPos = Vector2.zero;
                return;
            }

            var pos = new Vector2(x, y);

            if (_lastPos != Vector2.zero)
            {
                // This gives the angle clockwise from up, in (0, 360]: right is 90, left is 270,
                // up is 360.
                float cwAngle = Mathf.Atan2(-x, y) * Mathf.Rad2Deg;

                if (cwAngle < 0)
                    cwAngle += 360.0f;

                cwAngle = 360.0f - cwAngle;

                float deltaAngle = cwAngle - _lastAngle;

                // Jumps over 20 degrees resync the stored angle without turning the wheel. This
                // covers the wrap from 360 to 0 and a stale _lastAngle after a release.
                if (Mathf.Abs(deltaAngle) > 20f)
                {
                    _lastPos = pos;
                    _lastAngle = cwAngle;
                    return;
                }

                _wheelAngle.z -= deltaAngle;
                // ±1080 allows three full turns each way.
                _wheelAngle.z = Mathf.Clamp(_wheelAngle.z, _minAngle, _maxAngle);

                transform.eulerAngles = _wheelAngle;

                _lastAngle = cwAngle;
            }


            SetSteerAngle();

            _lastPos = pos;
        }

        /// <summary>
        /// Sets the steer angle to the interpreted steering wheel move
        /// </summary>
        private void SetSteerAngle()
        {
            //Scale the spin-able input range to the in-game input range
            float currentSteer = CarController.CarController.Instance.Steering;
            // Maps wheel z from [-1080, 1080] to [-45, 45] and negates it, e.g. z = 540 gives
            // -22.5.
            float normalisedSteeringFromWheelSpin = (((_wheelAngle.z - _minAngle) / (_maxAngle - _minAngle)) * (_maxSteer - _minSteer) + _minSteer) * -1;

            //Delta of the two angles
            float angle = normalisedSteeringFromWheelSpin - currentSteer;

            //Apply new angle
            CarController.CarController.Instance.Steering += angle;
        }
    }
}
