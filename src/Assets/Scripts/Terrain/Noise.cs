using System;
using UnityEngine;

namespace Assets.Scripts.Terrain
{
    /// <summary>
    /// The noise settings shown in the inspector as TerrainGenerator's PerlinNoise. The defaults
    /// give a working terrain; a Seed of 0 means "pick one".
    /// </summary>
    [Serializable]
    public class Noise
    {
        public int Seed;
        public Vector2 Offset;

        //Noise divisors across and along the grid
        public float Scale = 20.0f;
        public float VerticalScale = 20.0f;
        public float HeightMultiplier = 10.0f;

        //Size of one grid cell
        public float HorizontalSpacing = 1.0f;
        public float VerticalSpacing = 1.0f;

        //Divisor of the row number in the road's sideways wave
        public float RoadSine = 10.0f;

        //The coarse overlay taken from the ground, and the fine one added everywhere
        public float OverlayScale = 15.0f;
        public float OverlayMultiplier = 3.0f;
        public float SecondOverlayScale = 5.0f;
        public float SecondOverlayMultiplier = 1.0f;

        //Divides the fine overlay on road cells, so the road stays smoother than the ground
        public float RoadMultiplier = 4.0f;
    }
}
