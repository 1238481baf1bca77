using UnityEngine;

public class WaypointNode : MonoBehaviour
{
    public int WaypointNumber;

    // Use this for initialization
    private void Start ()
	{
        //Used to name the waypoints for debugging
        name = "Waypoint_" + WaypointNumber;
	}
}
