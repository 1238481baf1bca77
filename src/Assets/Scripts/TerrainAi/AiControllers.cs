/*
 * Spawns AI cars from a set of prefabs and turns route points into numbered trigger waypoints,
 * reached through a static Instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.TerrainAi
{
    public class AiControllers : MonoBehaviour
    {
        public GameObject[] Vehicles;
        public static AiControllers Instance;
        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Picks a prefab uniformly from Vehicles, which must not be empty, and places it unrotated
        /// at position.
        /// </summary>
        public GameObject GetCar(Vector3 position, List<Vector3> aiPoints, int i)
        {
            int random = Random.Range(0, Vehicles.Length);
            return Instantiate(Vehicles[random], position, Quaternion.identity);
        }

        /// <summary>
        /// Keeps every fifth point: 23 points give nodes at indices 0, 5, 10, 15 and 20, numbered 0
        /// to 4, under a new Waypoints object at the origin. The Waypoint tag must be defined in
        /// the project.
        /// </summary>
        public WaypointNode[] CreateWaypoints(List<Vector3> aiPoints)
        {
            GameObject waypointGroup = new GameObject("Waypoints");
            waypointGroup.transform.position = Vector3.zero;
            List<WaypointNode> nodes = new List<WaypointNode>();
            int j = 0;
            for (int z = 0; z < aiPoints.Count; z += 5)
            {
                GameObject waypoint = new GameObject("Waypoint " + j);
                BoxCollider col = waypoint.AddComponent<BoxCollider>();
                col.isTrigger = true;
                waypoint.tag = "Waypoint";
                waypoint.transform.position = aiPoints[z];
                WaypointNode node = waypoint.AddComponent<WaypointNode>();
                node.WaypointNumber = j;
                waypoint.transform.parent = waypointGroup.transform;
                nodes.Add(node);
                j++;
            }
            return nodes.ToArray();
        }
    }
}
