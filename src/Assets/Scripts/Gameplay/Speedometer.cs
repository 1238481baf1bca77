/*
 * Moves a speedometer needle along the straight line between two marker objects in proportion to
 * the player car's speed. Awake finds the car by its "Player" tag, and Update then places the
 * needle every frame.
 */
using UnityEngine;
using Assets.Scripts.CarController;

namespace Assets.Scripts.Gameplay
{
    public class Speedometer : MonoBehaviour
    {
        public GameObject SpeedoNeedle;

        public GameObject Start;
        public GameObject End;

        private float _distance;

        CarController.CarController _car;

        private void Awake()
        {
            var player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
                _car = player.GetComponent<CarController.CarController>();

            _distance = Vector3.Distance(Start.transform.position, End.transform.position);
        }

        private void Update()
        {
            // If no object is tagged "Player", the needle stays where it is.
            if (_car == null) return;

            SetPosition(_car.Speed);
        }

        private void SetPosition(float carSpeed)
        {
            // Lerp clamps its fraction to 0..1, so 110 puts the needle halfway, and speeds of 220
            // or more pin it at End.
            SpeedoNeedle.transform.position = Vector3.Lerp(Start.transform.position, End.transform.position, carSpeed / 220);
        }

        private void SetSpeedoPosition(float velocityChange, bool positiveVelocity)
        {
        }
    }
}
