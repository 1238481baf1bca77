/*
 * Turns Perlin noise into the terrain and road grids of a PolyData. CreatePolyTerrain fills flat
 * terrain cells with a height and a colour type. GeneratePolyRoads then walks up the rows laying a
 * band of road cells, marking those terrain cells as type 4 and copying them into a new road grid.
 * SetMountainHeights finally reshapes both grids with two overlay noises. Heights are changed in
 * place through ModHeight, so the two grids need separate cell objects, which AddRoadPiece
 * provides.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Terrain
{
    public class VisibleRoad : MonoBehaviour
    {
        private float[] _roadHeight;

        /// <summary>
        /// When rewriteTop is set, only rows from 50 up are rebuilt, with noise sampled 50 rows
        /// further on, and the rows below keep their terrain and road. Otherwise every row is
        /// rebuilt. The Road grid is replaced by a new array, while Terrain is written in place.
        /// </summary>
        public void CreatePolyTerrain(PolyData meshData, int width, int length, Vector2 position, Noise perlinNoise, List<Vector3> navTargets, float mountainModifer, bool rewriteTop = false)
        {
            _roadHeight = new float[length];
            float halfHorizontal = perlinNoise.HorizontalSpacing / 2.0f;
            float halfVertical = perlinNoise.VerticalSpacing / 2.0f;
            int start = 0;
            int noiseOffsetY = 0;
            if (rewriteTop)
            {
                start = 50;
                noiseOffsetY = -50;
            }
            var terrain = meshData.Terrain;
            for (int y = start; y < length; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The height is Perlin noise at the cell's column and row, divided by Scale
                    // across and VerticalScale along, then multiplied by HeightMultiplier. All
                    // four corners get this same height, so each cell stays flat until DrawTerrain
                    // stitches the corners.
                    float height = Mathf.PerlinNoise((perlinNoise.Offset.x + position.x + x) / perlinNoise.Scale, (perlinNoise.Offset.x + position.y + y - noiseOffsetY) / perlinNoise.VerticalScale) * perlinNoise.HeightMultiplier;
                    Vector3 cellPosition = new Vector3(x * perlinNoise.HorizontalSpacing, height, y * perlinNoise.VerticalSpacing);
                    // The type is a second noise sample times 3, truncated: 0 below a third, 1
                    // below two thirds, 2 below 1, and 3 only where the sample reaches 1. Type 3
                    // gets the type 0 UVs.
                    int type = (int)(Mathf.PerlinNoise((perlinNoise.Offset.y + position.x + x) / perlinNoise.Scale, (perlinNoise.Offset.x + position.y + y - noiseOffsetY) / perlinNoise.Scale) * 3);

                    // Each UV square spans 0.4 from a start 0.05 inside a texture quarter, so
                    // point sampling stays in one colour block. For example, type 2 spans u 0.05
                    // to 0.45 and v 0.55 to 0.95.
                    Vector2 uvStart = new Vector2(0.05f, 0.05f);
                    if(type == 1)
                        uvStart = new Vector2(0.55f, 0.05f);
                    if (type == 2)
                        uvStart = new Vector2(0.05f, 0.55f);

                    terrain[x, y] = new PolyMeshData()
                    {
                        CenterPosition = new Vector3(cellPosition.x, 0.0f, cellPosition.z),
                        BottomLeft = new Vector3(cellPosition.x - halfHorizontal, height, cellPosition.z - halfVertical),
                        BottomRight = new Vector3(cellPosition.x + halfHorizontal, height, cellPosition.z - halfVertical),
                        TopLeft = new Vector3(cellPosition.x - halfHorizontal, height, cellPosition.z + halfVertical),
                        TopRight = new Vector3(cellPosition.x + halfHorizontal, height, cellPosition.z + halfVertical),
                        Height = height,
                        Type = type,

                        //UV
                        blIndex = 0,
                        brIndex = 0,
                        tlIndex = 0,
                        trIndex = 0,

                        blUv = uvStart,
                        tlUv = new Vector2(uvStart.x, uvStart.y + 0.4f),
                        brUv = new Vector2(uvStart.x + 0.4f, uvStart.y),
                        trUv = new Vector2(uvStart.x + 0.4f, uvStart.y + 0.4f),
                    };
                }
            }

            PolyMeshData[,] road = GeneratePolyRoads(width, length, terrain, perlinNoise, navTargets, rewriteTop);
            // Rows below start keep their road, as they keep their terrain.
            for (int y = 0; y < start && y < length; y++)
            {
                for (int x = 0; x < width; x++)
                    road[x, y] = meshData.Road[x, y];
            }
            meshData.Road = road;

            SetMountainHeights(meshData, width, length, start, perlinNoise, mountainModifer);
        }

        /// <summary>
        /// Starts at a random column at least 15 cells from either edge and works up the rows. In
        /// each row it may first step one column toward a neighbour within 0.5 of the starting
        /// height. It then takes 2 × size cells around currentPos as road and marks the cell under
        /// currentPos as the centre. Finally it drifts currentPos by a sine-cosine term, clamped to
        /// stay 10 cells from either edge.
        /// </summary>
        private PolyMeshData[,] GeneratePolyRoads(int width, int length, PolyMeshData[,] terrain, Noise perlinNoise, List<Vector3> navTargets, bool rewriteTop)
        {
            PolyMeshData[,] road = new PolyMeshData[width, length];

            float currentPos = Random.Range(15f, width - 15f);
            // This height is read once from row 0 and never updated, so the road keeps to ground
            // near its starting height.
            float currentHeight = terrain[(int)currentPos, 0].Height;
            // size is the half width, 3 to 11 at the start; iterate is the number of rows, 10 to
            // 29, between width changes.
            int size = Random.Range(3, 12);
            int iterate = Random.Range(10, 30);
            int iterateCounter = 0;
            int iterateStart = (rewriteTop) ? 50 : 0;
            for (int y = iterateStart; y < length; y++)
            {
                float heightSum = 0.0f;
                // When the cell is more than 0.5 off, the left neighbour is tried before the right
                // one; if neither is close, the column is kept.
                if (Mathf.Abs(terrain[(int)currentPos, y].Height - currentHeight) > 0.5f)
                {
                    if (currentPos > 0 && Mathf.Abs(terrain[((int)currentPos - 1), y].Height - currentHeight) < 0.5f)
                        currentPos--;
                    else if (currentPos < width && Mathf.Abs(terrain[((int)currentPos + 1), y].Height - currentHeight) < 0.5f)
                        currentPos++;
                }

                // With currentPos 20.4 and size 3, x runs from 17.4 to 22.4, giving columns 17 to
                // 22, six cells, with the centre at column 20.
                for (float x = currentPos - size; x < currentPos + size; x++)
                {
                    // Cells outside the grid are skipped. x keeps currentPos's fraction, so column 0
                    // can still be road.
                    if (x <= 0 || x >= width)
                        continue;

                    // Type 3 ground is lowered to Height / 1.25 and flattened before it becomes
                    // road; for example, a height of 10 becomes 8.
                    if (terrain[(int) x, y].Type == 3)
                    {
                        //Ensure roads aren't height by mountains
                        terrain[(int)x, y].Height /= 1.25f;
                        terrain[(int)x, y].Type = 4; //Set road to 4
                        terrain[(int)x, y].BottomLeft = new Vector3(terrain[(int)x, y].BottomLeft.x, terrain[(int)x, y].Height, terrain[(int)x, y].BottomLeft.z);
                        terrain[(int)x, y].BottomRight = new Vector3(terrain[(int)x, y].BottomRight.x, terrain[(int)x, y].Height, terrain[(int)x, y].BottomRight.z);
                        terrain[(int)x, y].TopLeft = new Vector3(terrain[(int)x, y].TopLeft.x, terrain[(int)x, y].Height, terrain[(int)x, y].TopLeft.z);
                        terrain[(int)x, y].TopRight = new Vector3(terrain[(int)x, y].TopRight.x, terrain[(int)x, y].Height, terrain[(int)x, y].TopRight.z);
                    }

                    terrain[(int)x, y].Type = 4;
                    // The road cell is a separate copy, so later height changes to it do not move
                    // the terrain cell.
                    road[(int)x, y] = AddRoadPiece(terrain[(int)x, y]);
                    heightSum += terrain[(int)x, y].Height;
                }

                // The loop above visits x = currentPos exactly, so column (int)currentPos was just
                // set whenever it lies inside the grid.
                road[(int)currentPos, y].Center = true;
                _roadHeight[y] = (heightSum / size)*2;

                iterateCounter++;
                // Every iterate + 1 rows the half width moves by one: up on 51 to 99 (49 of 100
                // values), otherwise down, and held to 3 to 12.
                if (iterateCounter > iterate)
                {
                    iterateCounter = 0;
                    if (Random.Range(0, 100) > 50)
                        size++;
                    else
                        size--;

                    size = Mathf.Clamp(size, 3, 12);
                }

                // With r from 0.75 to 1, the shift sin(y / RoadSine) − cos(y / (RoadSine × r))
                // lies between −2 and 2. A positive value moves currentPos toward the middle of
                // the grid and a negative one moves it away.
                float sideShift = Mathf.Sin(y / perlinNoise.RoadSine) - Mathf.Cos(y / (perlinNoise.RoadSine * Random.Range(0.75f, 1.0f)));
                if (currentPos > width / 2.0f)
                    currentPos -= sideShift;
                else
                    currentPos += sideShift;

                // The clamp keeps the centre 10 cells from each edge. The band can still reach
                // past an edge when size is above 10, and those columns are skipped above.
                currentPos = Mathf.Clamp(currentPos, 10, width - 10);
            }
            return road;
        }

        /// <summary>
        /// Copies the corners, height and index fields of a terrain cell into a new type 4 cell.
        /// Its UVs, 0.6 to 0.9 on both axes, fall in the road colour block.
        /// </summary>
        private PolyMeshData AddRoadPiece(PolyMeshData data)
        {
            return new PolyMeshData()
            {
                BottomLeft = data.BottomLeft,
                BottomRight = data.BottomRight,
                TopLeft = data.TopLeft,
                TopRight = data.TopRight,
                Height = data.Height,
                Type = 4,
                blUv = new Vector2(0.6f, 0.6f),
                tlUv = new Vector2(0.6f, 0.9f),
                brUv = new Vector2(0.9f, 0.6f),
                trUv = new Vector2(0.9f, 0.9f),

                tlIndex = data.tlIndex,
                trIndex = data.trIndex,
                brIndex = data.brIndex,
                blIndex = data.blIndex,
            };
        }

        /// <summary>
        /// Changes the rows from start up. The first pass takes overlay noise in the range -1 to 1
        /// away from non-road cells, with a negative value raising them. The second pass adds a
        /// finer overlay to every cell, with road cells scaled by the road multiplier and the ground
        /// beneath them set 1 below the road.
        /// </summary>
        private void SetMountainHeights(PolyData data, int width, int length, int start, Noise noise, float mountainModifer)
        {
            for (int y = start; y < length; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (data.Terrain[x, y].Type == 4)
                        continue;

                    float value = Mathf.PerlinNoise(data.Terrain[x, y].CenterPosition.x/ noise.OverlayScale, data.Terrain[x, y].CenterPosition.z / noise.OverlayScale) * 2.0f - 1.0f;
                    // Both branches lower the cell by |value| × OverlayMultiplier. With a
                    // multiplier of 5, value −0.4 gives Height + (−2) and value 0.4 gives Height −
                    // 2. The noise is sampled at world x and z without Offset, so this pattern is
                    // the same for every seed.
                    if (value < 0.0f)
                    {
                        if (data.Terrain[x, y].Type == 4)
                        {
                            ModHeight(data.Terrain[x, y], data.Road[x,y].Height + value * noise.OverlayMultiplier / 10.0f, mountainModifer);
                            ModHeight(data.Road[x, y], data.Road[x, y].Height + value * noise.OverlayMultiplier / 10.0f, mountainModifer);
                        }
                        else
                        ModHeight(data.Terrain[x, y], data.Terrain[x, y].Height + value * noise.OverlayMultiplier, mountainModifer);
                    }
                    else
                    {
                        if (data.Terrain[x, y].Type == 4)
                        {
                            ModHeight(data.Terrain[x, y], data.Road[x, y].Height - value * noise.OverlayMultiplier / 10.0f, mountainModifer);
                            ModHeight(data.Road[x, y], data.Road[x, y].Height - value * noise.OverlayMultiplier / 10.0f, mountainModifer);
                        }
                        else
                            ModHeight(data.Terrain[x, y], data.Terrain[x, y].Height - value * noise.OverlayMultiplier, mountainModifer);
                    }
                }
            }

            for (int y = start; y < length; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    float value = Mathf.PerlinNoise(data.Terrain[x, y].CenterPosition.x / noise.SecondOverlayScale, data.Terrain[x, y].CenterPosition.z / noise.SecondOverlayScale) * 2.0f - 1.0f;
                    if (data.Terrain[x, y].Type == 4)
                    {
                        value *= noise.SecondOverlayMultiplier/noise.RoadMultiplier;
                        // The road is raised first so that the ground height of road − 1 uses the
                        // new road height. DrawTerrain then sinks that ground another 1.5. For
                        // example, multipliers of 4 and 2 with a value of 0.5 raise the road by 1.
                        ModHeight(data.Road[x, y], data.Road[x, y].Height + value, mountainModifer);
                        ModHeight(data.Terrain[x, y], data.Road[x, y].Height - 1, mountainModifer);
                    }
                    else
                    {
                        value *= noise.SecondOverlayMultiplier;
                        ModHeight(data.Terrain[x, y], data.Terrain[x, y].Height + value, mountainModifer);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the height into the cell passed in and sets all four corners to it, flattening
        /// the cell. The change shows in every grid that holds this same object.
        /// </summary>
        private void ModHeight(PolyMeshData cell, float height, float mountainMod)
        {
            cell.Height = height;

            cell.BottomLeft = new Vector3(cell.BottomLeft.x, cell.Height, cell.BottomLeft.z);
            cell.BottomRight = new Vector3(cell.BottomRight.x, cell.Height, cell.BottomRight.z);
            cell.TopLeft = new Vector3(cell.TopLeft.x, cell.Height, cell.TopLeft.z);
            cell.TopRight = new Vector3(cell.TopRight.x, cell.Height, cell.TopRight.z);
        }
    }

    /// <summary>
    /// Holds two grids of the same size, indexed [x, y]. Road holds null where a row has no road in
    /// that column, and CreatePolyTerrain replaces the Road array on each run.
    /// </summary>
    public class PolyData
    {
        public PolyMeshData[,] Terrain;
        public PolyMeshData[,] Road;
    }
}
