using UnityEngine;

namespace Assets.Scripts.TerrainAi
{
    /// <summary>
    /// Drives an AI car along its waypoints in order at a steady speed, and stops after the last.
    /// TerrainGenerator sets the waypoints once the car is spawned.
    /// </summary>
    public class AIWaypointFollower : MonoBehaviour
    {
        public WaypointNode[] waypoints;

        //Speed in units per second
        public float Speed = 10.0f;

        //How close counts as reaching a waypoint
        public float ReachDistance = 1.0f;

        private int _current;

        private void Update()
        {
            if (waypoints == null || _current >= waypoints.Length)
                return;

            Vector3 target = waypoints[_current].transform.position;
            transform.LookAt(target);
            transform.position = Vector3.MoveTowards(transform.position, target, Speed * Time.deltaTime);

            if (Vector3.Distance(transform.position, target) < ReachDistance)
                _current++;
        }
    }
}
