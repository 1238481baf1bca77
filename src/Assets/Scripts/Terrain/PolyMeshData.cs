using UnityEngine;

namespace Assets.Scripts.Terrain
{
    /// <summary>
    /// One grid cell of the terrain or the road: its four corners, height, type and UVs. A class,
    /// so cells can be left null where there is no road and changed in place.
    /// </summary>
    public class PolyMeshData
    {
        public Vector3 BottomLeft;
        public Vector3 BottomRight;
        public Vector3 TopLeft;
        public Vector3 TopRight;
        public Vector3 CenterPosition;

        public float Height;
        //0 to 3 from the noise, 4 for road
        public int Type;
        //Set on the one road cell of each row that the road runs through
        public bool Center;

        public Vector2 blUv;
        public Vector2 brUv;
        public Vector2 tlUv;
        public Vector2 trUv;

        public int blIndex;
        public int brIndex;
        public int tlIndex;
        public int trIndex;
    }
}
