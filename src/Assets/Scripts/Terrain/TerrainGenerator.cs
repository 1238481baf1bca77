/*
 * Builds a procedural landscape with a winding road as one Unity mesh, places the player and
 * camera on the road, and spawns AI cars that drive along it. Awake sizes the grids and seeds
 * Unity's random generator. Start calls GenerateTerrain, which has VisibleRoad fill the shared
 * PolyData and then has ShowPolyMesh turn that data into the mesh. Meshing runs DrawTerrain and
 * then DrawRoad into the same vertex, triangle and UV lists; DrawRoad also records road centre
 * points as nav targets and queues vehicles with route points, which SpawnVehicles then
 * instantiates. Pressing P, RegenMap and CheckCarPosition start over with a new seed, while an
 * inspector edit only re-meshes the existing data.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.TerrainAi;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Terrain
{
    public class TerrainGenerator : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake so that other objects can reach RegenMap and CheckCarPosition without
        /// holding a reference.
        /// </summary>
        public static TerrainGenerator Instance;

        #region Inspector View
        [SerializeField]
        public Noise PerlinNoise;
        [Header("Terrain Display")]
        public int Width;
        public int Length;
        /// <summary>
        /// Awake replaces values at or below zero with a random value from 0 to 1, and the value is
        /// then passed on to VisibleRoad.
        /// </summary>
        public float MountainModifer;
        public GameObject Player;
        public GameObject Camera;
        /// <summary>
        /// Needs at least four entries, indices 0 to 3, one for each colour block of the texture
        /// built in CreateMaterial.
        /// </summary>
        public Color[] ColorType;
        #endregion

        private Material _terrainMaterial;
        private MeshFilter _filter;
        private MeshRenderer _renderer;
        private MeshCollider _collider;
        private PolyData _meshData;
        private VisibleRoad _road;
        /// <summary>
        /// Grid origin in noise space that is passed to CreatePolyTerrain; Awake sets it to zero.
        /// </summary>
        public Vector2 _position;
        private Vector3 _cameraPosition;
        /// <summary>
        /// Road centre points in row order, rebuilt by DrawRoad on every mesh build. The list must
        /// exist before DrawRoad runs, and both GenerateTerrain and the redraw branch of Update
        /// create it first.
        /// </summary>
        private List<Vector3> _navTargets;
        /// <summary>
        /// Marker cubes reused by index across rebuilds; the pool grows only when a build has more
        /// centre points than any earlier build.
        /// </summary>
        private List<GameObject> _roadMarkers;

        /// <summary>
        /// Vehicles queued by DrawRoad for the current mesh. ShowPolyMesh destroys their objects
        /// and empties the list before each rebuild.
        /// </summary>
        private List<VehicleData> _vehicles;

        /// <summary>
        /// Stays false until the first mesh exists, so OnValidate cannot request a redraw before
        /// Start has built one.
        /// </summary>
        private bool _ready;
        private bool _redraw;
        private bool _lockMovement;
        private bool _regen2;
        private bool _redrawRoad;
        private IntVector2 _cameraPos;
        private GameObject _areaExit;

        private void Awake()
        {
            Instance = this;

            // A zero size falls back to a 40 by 40 grid, and a spacing at or below zero becomes 1
            // so that cell positions don't collapse onto each other.
            if (Width == 0)
                Width = 40;

            if (Length == 0)
                Length = 40;

            if (PerlinNoise.HorizontalSpacing <= 0.0f)
                PerlinNoise.HorizontalSpacing = 1;

            if (PerlinNoise.VerticalSpacing <= 0.0f)
                PerlinNoise.VerticalSpacing = 1;

            // Creates a trigger box that is 5 cells narrower than the grid on each axis and 150
            // high. Its center is the generator's position plus half the grid's extent and 20 up.
            // For example, 40 by 40 cells at spacing 1 give a 35 by 150 by 35 box with center
            // offset (20, 20, 20).
            _areaExit = new GameObject("Bounds");
            _areaExit.transform.parent = this.transform;
            BoxCollider col = _areaExit.gameObject.AddComponent<BoxCollider>();
            col.center = this.transform.position + new Vector3((Width * PerlinNoise.HorizontalSpacing) / 2.0f, 20.0f, (Length * PerlinNoise.VerticalSpacing) / 2.0f);
            col.size = new Vector3((Width - 5) * PerlinNoise.HorizontalSpacing, 150, (Length - 5) * PerlinNoise.VerticalSpacing);
            col.isTrigger = true;

            _meshData = new PolyData();
            // Both grids are indexed [x, y], with x below Width and y below Length. Road cells
            // stay null wherever there is no road.
            _meshData.Terrain = new PolyMeshData[Width, Length];
            _meshData.Road = new PolyMeshData[Width, Length];

            _filter = gameObject.AddComponent<MeshFilter>();
            _renderer = gameObject.AddComponent<MeshRenderer>();
            _collider = gameObject.AddComponent<MeshCollider>();

            _vehicles = new List<VehicleData>();

            // A zero seed is replaced by the current tick count cast to int, which keeps its low
            // 32 bits.
            if (PerlinNoise.Seed == 0)
                PerlinNoise.Seed = (int)DateTime.UtcNow.Ticks;

            // Seeding first makes the offset and every later Random draw repeat for the same seed.
            Random.InitState(PerlinNoise.Seed);

            // These are integer draws with an exclusive upper bound. GenerateTerrain and Update
            // repeat this exact pair after reseeding, so each seed maps to one offset.
            PerlinNoise.Offset = new Vector2(Random.Range(-100000, 100000), Random.Range(-100000, 1000000));

            if (MountainModifer <= 0.0f)
                MountainModifer = Random.Range(0.0f, 1.0f);

            _position = Vector2.zero;

            // VisibleRoad is added here so that GenerateTerrain can use it from Start.
            _road = gameObject.AddComponent<VisibleRoad>();
            _terrainMaterial = CreateMaterial();
        }

        /// <summary>
        /// Builds a 50 by 50 texture split into four colour blocks, indexing ColorType as 0
        /// bottom-left, 1 bottom-right, 2 top-left and 3 top-right. The UVs from VisibleRoad each
        /// stay inside one block. For example, terrain type 1 spans u 0.55 to 0.95 and v 0.05 to
        /// 0.45, which is pixels 27.5 to 47.5 across and lies in block 1. Road cells span 0.6 to
        /// 0.9 on both axes and land in block 3.
        /// </summary>
        private Material CreateMaterial()
        {
            //Create a tile texture
            int tileDimensions = 25; //Number of tiles in each direction

            //Create pixel array for the texture
            Color[] terrainColor = new Color[tileDimensions * 2 * (tileDimensions * 2)];

            //Loop through the tiles
            for (int y = 0; y < tileDimensions * 2; y++)
            {
                for (int x = 0; x < tileDimensions * 2; x++)
                {
                    //Check which colour this tile should be
                    int colCode = 0;
                    //First check row
                    if (x > tileDimensions)
                    {
                        colCode = 1;
                    }
                    if (y > tileDimensions)
                    {
                        colCode += 2;
                    }

                    //select colour from array
                    terrainColor[y * (tileDimensions * 2) + x] = ColorType[colCode];
                }
            }

            //Setup texture with colour array
            Texture2D terrainTex = new Texture2D(tileDimensions * 2, tileDimensions * 2, TextureFormat.RGBA32, false);
            // Point filtering keeps the colours from blending across block edges.
            terrainTex.filterMode = FilterMode.Point;

            terrainTex.SetPixels(terrainColor);
            terrainTex.Apply();
            Material mat = new Material(Shader.Find("Standard"));
            mat.mainTexture = terrainTex;

            return mat;
        }

        private void Start()
        {
            _roadMarkers = new List<GameObject>();
            GenerateTerrain();
        }

        private void OnValidate()
        {
            if (!_ready)
                return;

            // This only flags the change; Update does the re-mesh on its next frame.
            _redraw = true;
        }

        /// <summary>
        /// Old cars are destroyed first because DrawRoad queues new vehicles into the same list.
        /// Terrain quads, road quads and merging triangles are then appended to shared lists, so
        /// each block's indices start at vertices.Count. The finished mesh goes to both the filter
        /// and the collider. SpawnVehicles runs last because it needs the route points that
        /// DrawRoad collected.
        /// </summary>
        private void ShowPolyMesh(PolyData data)
        {
            for (int i = 0; i < _vehicles.Count; i++)
            {
                Destroy(_vehicles[i].Obj);
            }
            _vehicles.Clear();

            List<Vector3> vertices = new List<Vector3>();
            List<int> tris = new List<int>();
            List<Vector2> uv = new List<Vector2>();

            DrawTerrain(vertices, tris, uv, data.Terrain);
            DrawRoad(vertices, tris, uv, data.Road);

            // The old map's mesh, which the filter and the collider share, is freed first.
            Destroy(_collider.sharedMesh);
            Mesh mesh = new Mesh
            {
                vertices = vertices.ToArray(),
                triangles = tris.ToArray(),
                uv = uv.ToArray()
            };
            
            // No vertex is shared between quads, so each quad is shaded on its own and the ground
            // looks faceted.
            mesh.RecalculateNormals();
            mesh.RecalculateTangents();

            _filter.mesh = mesh;
            _renderer.material = _terrainMaterial;
            _collider.sharedMesh = mesh;

            SpawnVehicles();

            _ready = true;
        }

        /// <summary>
        /// Adds one quad of four new vertices per cell, in row order. Each cell is flat, so the
        /// corners that touch earlier cells are swapped for those cells' TopRight corners, which
        /// tilts the quad so it meets its neighbours. For example, cell (3, 2) takes its
        /// bottom-left from (2, 1), its top-left from (2, 2) and its bottom-right from (3, 1),
        /// keeping only its own top-right.
        /// </summary>
        private void DrawTerrain(List<Vector3> vertices, List<int> tris, List<Vector2> uv, PolyMeshData[,] terrain)
        {
            Vector3 offset = Vector3.zero;
            for (int y = 0; y < Length; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    offset = Vector3.zero;
                    // Type 4 marks ground under the road. Dropping it 1.5 keeps it below the road
                    // surface, which is drawn 0.05 above the road cells.
                    if (terrain[x, y].Type == 4)
                        offset = new Vector3(0, -1.5f, 0);

                    int nextStart = vertices.Count;

                    Vector3 bl = terrain[x, y].BottomLeft;
                    Vector3 tl = terrain[x, y].TopLeft;
                    Vector3 tr = terrain[x, y].TopRight;
                    Vector3 br = terrain[x, y].BottomRight;

                    // The swapped corners come from cells this loop has already visited, so row 0
                    // and column 0 keep more of their own corners.
                    if (x > 0 && y > 0)
                        bl = terrain[x - 1, y - 1].TopRight;
                    if (x > 0)
                        tl = terrain[x - 1, y].TopRight;
                    if (y > 0)
                        br = terrain[x, y - 1].TopRight;

                    vertices.Add(bl + offset);
                    vertices.Add(tl + offset);
                    vertices.Add(tr + offset);
                    vertices.Add(br + offset);

                    // The winding bl, tl, tr and then bl, tr, br is clockwise seen from above, so
                    // Unity treats the upper side as the front face.
                    tris.Add(nextStart);
                    tris.Add(nextStart + 1);
                    tris.Add(nextStart + 2);

                    tris.Add(nextStart);
                    tris.Add(nextStart + 2);
                    tris.Add(nextStart + 3);

                    uv.Add(terrain[x, y].blUv);
                    uv.Add(terrain[x, y].tlUv);
                    uv.Add(terrain[x, y].trUv);
                    uv.Add(terrain[x, y].brUv);
                }
            }
        }

        /// <summary>
        /// Lays one raised quad per road cell, welds its corners to neighbouring road cells, and
        /// adds triangles where the road's span steps sideways between rows. For each centre cell
        /// it records a nav target, places a marker and extends the vehicle routes. The Random
        /// draws here therefore depend on the seed set before meshing.
        /// </summary>
        private void DrawRoad(List<Vector3> vertices, List<int> tris, List<Vector2> uv, PolyMeshData[,] road)
        {
            _navTargets.Clear();
            Vector3 roadOffset = new Vector3(0.0f, 0.05f, 0.0f);
            for (int y = 0; y < Length; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    if (road[x,y] == null)
                        continue;

                    int nextStart = vertices.Count;

                    Vector3 bl = road[x, y].BottomLeft;
                    Vector3 tl = road[x, y].TopLeft;
                    Vector3 tr = road[x, y].TopRight;
                    Vector3 br = road[x, y].BottomRight;
                    //Left to right edges
                    if (x + 1 < Width && road[x + 1, y] != null)
                        br = road[x + 1, y].BottomLeft;
                    if (x + 1 < Width && y + 1 < Length && road[x+1, y+1] != null)
                        tr = road[x+1, y+1].BottomLeft;
                    else
                    {
                        if (x + 1 < Width && road[x+1, y] != null)
                            tr = road[x + 1, y].TopLeft;
                        if (y+ 1 < Length && road[x, y+1] != null)
                            tr = road[x, y + 1].BottomRight;
                    }

                    //Top left edge
                    if (y + 1 < Length && road[x, y + 1] != null)
                        tl = road[x, y + 1].BottomLeft;
                    else if (x - 1 >= 0 && y + 1 < Length && road[x-1, y+1] != null)
                        tl = road[x - 1, y + 1].BottomRight;

                    //Center point
                    if (road[x, y].Center)
                    {
                        // Averages the four adjusted corners; each term also adds a quarter of
                        // roadOffset, so the result is lifted by one full offset.
                        Vector3 center = (bl + roadOffset) * 0.25f;
                        center += (tl + roadOffset) * 0.25f;
                        center += (tr + roadOffset) * 0.25f;
                        center += (br + roadOffset) * 0.25f;
                        road[x,y].CenterPosition = center;
                        _navTargets.Add(center);

                        // Reuses the marker with the same index when one exists and otherwise
                        // creates a cube. Each marker faces the previous target, so it points back
                        // along the road.
                        if (_roadMarkers.Count < _navTargets.Count)
                        {
                            GameObject marker = GameObject.CreatePrimitive(PrimitiveType.Cube);
                            marker.transform.localScale = new Vector3(0.5f, 0.25f, 1.0f);
                            marker.transform.position = center;
                            if (_navTargets.Count > 1)
                                marker.transform.LookAt(_navTargets[_navTargets.Count - 2]);
                            _roadMarkers.Add(marker);
                            marker.transform.parent = this.transform;
                        }
                        else
                        {
                            GameObject marker = _roadMarkers[_navTargets.Count-1];
                            marker.transform.position = center;
                            marker.transform.parent = this.transform;
                            if (_navTargets.Count > 1)
                                marker.transform.LookAt(_navTargets[_navTargets.Count - 2]);
                        }

                        //Build AI points
                        for (int i = 0; i < _vehicles.Count; i++)
                        {
                            // Every vehicle queued so far gets one point near this centre, 2 up,
                            // with an integer jitter of -2 to 1 on x and z. Vehicles queued later
                            // miss the earlier centres, so vehicle 0 holds the longest route.
                            _vehicles[i].AiPoints.Add(center + new Vector3(Random.Range(-2,2), 2.0f, Random.Range(-2, 2)));

                        }

                        // No vehicles start in the first 16 rows. Random.Range(0, 100) > 75 passes
                        // for 76 to 99, which is 24 of 100 values. The spawn point is offset by
                        // -50 to 49 on x and z and 5 up.
                        if (y > 15)
                        {
                            if (Random.Range(0, 100) > 75) //Roughly 1 in 4 chance to spawn another vehicle
                            {
                                _vehicles.Add(new VehicleData()
                                {
                                    Position = center + new Vector3(Random.Range(-50, 50), 5.0f, Random.Range(-50, 50)),
                                    AiPoints = new List<Vector3>(),
                                });
                            }
                        }
                    }

                    //Assemble road tri
                    vertices.Add(bl + roadOffset);
                    vertices.Add(tl + roadOffset);
                    vertices.Add(tr + roadOffset);
                    vertices.Add(br + roadOffset);

                    tris.Add(nextStart);
                    tris.Add(nextStart + 1);
                    tris.Add(nextStart + 2);

                    tris.Add(nextStart);
                    tris.Add(nextStart + 2);
                    tris.Add(nextStart + 3);

                    uv.Add(road[x,y].blUv);
                    uv.Add(road[x, y].tlUv);
                    uv.Add(road[x, y].trUv);
                    uv.Add(road[x, y].brUv);

                    //New in row and missed two points
                    if (y > 0)
                    {
                        //Find the two points opposite to this one
                        if (road[x, y - 1] == null)
                        {
                            // This fills a gap at the bottom edge: the cell below is empty but a
                            // lower diagonal neighbour is road, so a triangle closes the wedge
                            // between this quad and that neighbour's corner.
                            if (x + 1 < Width && road[x + 1, y - 1] != null)
                            {
                                Vector3 remainingPoint = road[x, y].TopRight;
                                if (road[x + 1, y] != null)
                                    remainingPoint = road[x + 1, y].BottomLeft;

                                CreateMergingTri(vertices, tris, uv, remainingPoint, road[x + 1, y - 1].BottomLeft, road[x, y].BottomLeft);
                            }
                            else
                            {
                                if (x - 1 >= 0 && road[x-1, y-1] != null)
                                {
                                    CreateMergingTri(vertices, tris, uv, road[x, y].BottomRight, road[x-1, y-1].BottomRight, road[x, y].BottomLeft);
                                }
                            }
                            
                        }
                    }

                    //Check if last start to close edge
                    if (y + 1 < Length)
                    {
                        // This is the same gap fill at the top edge, used when the cell above is
                        // empty but an upper diagonal neighbour is road.
                        if (road[x,y+1] == null)
                        {
                            if (x + 1 < Width && road[x + 1, y + 1] != null)
                            {
                                Vector3 remainingPoint = road[x + 1, y + 1].TopLeft;
                                if (x + 1 < Width && y + 2 < Length && road[x + 1, y + 2] != null)
                                    remainingPoint = road[x + 1, y + 2].BottomLeft;

                                CreateMergingTri(vertices, tris, uv, remainingPoint, road[x + 1, y + 1].BottomLeft, road[x, y].TopLeft);
                            }
                            else
                            {
                                if (x - 1 >= 0 && road[x-1, y+1] != null)
                                {
                                    CreateMergingTri(vertices, tris, uv, road[x, y].TopRight, road[x-1, y+1].BottomRight, road[x-1, y+1].TopRight);
                                }
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Builds one triangle from three given corners, raised like the road quads. Its UVs stay
        /// inside the road colour block (0.55 to 0.95), so it takes the road colour. Vertices are
        /// added in the order left, topLeft, bottomLeft.
        /// </summary>
        private void CreateMergingTri(List<Vector3> vertices, List<int> tris, List<Vector2> uv, Vector3 topLeft, Vector3 bottomLeft, Vector3 left)
        {
            Vector3 offset = new Vector3(0, 0.05f, 0);
            int nextStart = vertices.Count;
            vertices.Add(left + offset);
            vertices.Add(topLeft + offset);
            vertices.Add(bottomLeft + offset);

            tris.Add(nextStart);
            tris.Add(nextStart + 1);
            tris.Add(nextStart + 2);

            uv.Add(new Vector2(0.55f, 0.95f));
            uv.Add(new Vector2(0.95f, 0.95f));
            uv.Add(new Vector2(0.95f, 0.55f));
        }
        
        /// <summary>
        /// P picks a new seed and rebuilds both the data and the mesh. The redraw branch reuses
        /// _meshData as it is: it reseeds so that Offset returns to this seed's value, then only
        /// re-meshes, which replaces the nav targets, markers and vehicles. In this branch the
        /// vehicle draws follow only the two offset draws, while GenerateTerrain draws for the road
        /// first, so the cars can differ between the two paths for the same seed.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.P))
            {
                PerlinNoise.Seed = (int)DateTime.UtcNow.Ticks;
                GenerateTerrain();
            }
            else if (_redraw)
            {
                _navTargets = new List<Vector3>();
                Random.InitState(PerlinNoise.Seed);

                PerlinNoise.Offset = new Vector2(Random.Range(-100000, 100000), Random.Range(-100000, 1000000));
                
                ShowPolyMesh(this._meshData);

                _redraw = false;
            }
            
        }
        
        /// <summary>
        /// The order matters here. The nav list must exist before meshing clears it. The seed is
        /// set before the offset and road draws so that one seed gives one map. VisibleRoad fills
        /// _meshData before ShowPolyMesh reads it, and the player is placed only once road rows
        /// exist.
        /// </summary>
        private void GenerateTerrain()
        {
            _navTargets = new List<Vector3>();
            Random.InitState(PerlinNoise.Seed);
            PerlinNoise.Offset = new Vector2(Random.Range(-100000, 100000), Random.Range(-100000, 1000000));
            _road.CreatePolyTerrain(_meshData, Width, Length, _position, PerlinNoise, _navTargets, MountainModifer);

            ShowPolyMesh(_meshData);

            FindCameraPosition(_meshData);
            
        }

        /// <summary>
        /// Moves the far half of both grids into the near half, shifting those cells back along z
        /// by the same distance, then advances the noise offset. With Length 40 and spacing 1, rows
        /// 20 to 39 become rows 0 to 19, moved 20 units back. Road cells in rows 20 to 39 end up
        /// null, while the terrain there is left as it was. With an odd Length such as 41, the jump
        /// is 20 and row 40 is untouched.
        /// </summary>
        private void ShiftMapData()
        {
            int jump = Length/ 2;
            float verticalOffset = jump * PerlinNoise.VerticalSpacing;
            //Shift to front
            for (int y = 0; y < jump; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    _meshData.Terrain[x, y] = ModifyPoints(_meshData.Terrain[x, y + jump], verticalOffset);
                    if (_meshData.Road[x, y + jump] == null)
                    {
                        _meshData.Road[x, y] = null;
                        continue;
                    }
                    _meshData.Road[x, y] = ModifyPoints(_meshData.Road[x, y + jump], verticalOffset);
                    _meshData.Road[x, y + jump] = null;
                }
            }

            PerlinNoise.Offset += new Vector2(0.0f, jump);
        }

        /// <summary>
        /// Returns a new cell moved lengthOffset back along z, with every other field copied. The
        /// source cell and the moved cell therefore never share one object.
        /// </summary>
        private PolyMeshData ModifyPoints(PolyMeshData cell, float lengthOffset)
        {
            Vector3 offset = new Vector3(0.0f, 0.0f, -lengthOffset);
            return new PolyMeshData
            {
                BottomLeft = cell.BottomLeft + offset,
                BottomRight = cell.BottomRight + offset,
                TopLeft = cell.TopLeft + offset,
                TopRight = cell.TopRight + offset,
                CenterPosition = cell.CenterPosition + offset,
                Height = cell.Height,
                Type = cell.Type,
                Center = cell.Center,

                //UV
                blUv = cell.blUv,
                brUv = cell.brUv,
                tlUv = cell.tlUv,
                trUv = cell.trUv,
                brIndex = cell.brIndex,
                trIndex = cell.trIndex,
                tlIndex = cell.tlIndex,
                blIndex = cell.blIndex,
            };
        }

        /// <summary>
        /// Moves the camera toward the target after the one nearest to it, aiming 1.5 above it, at
        /// up to 100 units per second. It stops when movement is locked, when there are no targets,
        /// or when the nearest target is the last one. Because the targets are in row order, this
        /// walks the camera along the road.
        /// </summary>
        private void UpdateCamera()
        {
            //Return if locked
            if (_lockMovement)
                return;

            float shortest = float.MaxValue;
            int index = -1;

            for (int i = 0; i < _navTargets.Count; i++)
            {
                float distance = Vector3.Distance(Camera.transform.position, _navTargets[i]);
                if (distance >= shortest)
                    continue;

                index = i;
                shortest = distance;
            }

            if (index == -1)
                return;

            //Return if last nav target
            if (index + 1 >= _navTargets.Count)
                return;

            //Move towards next target
            Camera.transform.position = Vector3.MoveTowards(Camera.transform.position,
                _navTargets[index + 1] + new Vector3(0, 1.5f, 0), Time.deltaTime * 100.0f);
        }

        /// <summary>
        /// Discards the map and builds a new one from a tick-based seed, which overwrites the seed
        /// shown in the inspector.
        /// </summary>
        public void RegenMap()
        {
            PerlinNoise.Seed = (int)DateTime.UtcNow.Ticks;
            GenerateTerrain();
        }

        /// <summary>
        /// Finds the shortest distance from the car to any road cell's CenterPosition and
        /// regenerates the map when that distance exceeds 100 while speed is under 10. With no road
        /// cells the distance stays at float.MaxValue, so a slow car always triggers a new map.
        /// </summary>
        public void CheckCarPosition(Vector3 carPos, float speed)
        {
            float shortestRoadDistance = float.MaxValue;
            for (int y = 0; y < Length; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                   if ( _meshData.Road[x,y] == null)
                        continue;

                   float distance = Vector3.Distance(_meshData.Road[x, y].CenterPosition, carPos);
                   if (distance < shortestRoadDistance)
                       shortestRoadDistance = distance;
                }
            }

            if (shortestRoadDistance > 100.0f && speed < 10.0f)
                RegenMap();
        }

        private void CheckCameraPosition()
        {
            
        }

        /// <summary>
        /// Obj is the spawned instance, Position is its spawn point, and AiPoints is its route,
        /// which DrawRoad fills.
        /// </summary>
        public class VehicleData
        {
            public GameObject Obj;
            public Vector3 Position;
            public List<Vector3> AiPoints;
        }

        /// <summary>
        /// Needs AiControllers.Instance, which that component's Awake sets before any Start runs in
        /// a loaded scene. Every car follows one shared waypoint set built from vehicle 0's points,
        /// which is the longest list. Each car prefab must carry an AIWaypointFollower.
        /// </summary>
        private void SpawnVehicles()
        {
            for (int i = 0; i < _vehicles.Count; i++)
            {
                _vehicles[i].Obj = AiControllers.Instance.GetCar(_vehicles[i].Position, _vehicles[i].AiPoints, i);
            }
            if (_vehicles.Count == 0)
                return;
            WaypointNode[] waypoints = AiControllers.Instance.CreateWaypoints(_vehicles[0].AiPoints);
            for (int i = 0; i < _vehicles.Count; i++)
            {
                AIWaypointFollower ai = _vehicles[i].Obj.GetComponent<AIWaypointFollower>();
                ai.waypoints = waypoints;
            }
        }

        /// <summary>
        /// Places the player in the middle of the road's span on row 7, 4 above the mean road
        /// height there and facing +z, with the camera 5 up and 5 behind. For example, road in
        /// columns 14 to 20 at spacing 1 with a mean height of 3 gives x = 14 + 3 = 17, y = 7 and z
        /// = 7. Length must be above 7.
        /// </summary>
        private void FindCameraPosition(PolyData data)
        {
            int startOffset = -1;
            int realEndX = 0;
            float height = 0.0f;
            int count = 0;
            int row = 7;
            for (int x = 0; x < Width; x++)
            {
                if (data.Road[x, row] == null)
                    continue;

                height += data.Road[x, row].Height;
                if (startOffset == -1)
                    startOffset = x;
                realEndX = x;
                count++;
            }
            height /= count;
            Vector3 playerPosition = new Vector3(startOffset * PerlinNoise.HorizontalSpacing + ((realEndX - startOffset) / 2.0f) * PerlinNoise.HorizontalSpacing, height + 4.0f, row * PerlinNoise.VerticalSpacing);
            Player.transform.position = playerPosition;
            Player.transform.eulerAngles = new Vector3(0, 0, 0);
            Camera.transform.position = playerPosition + new Vector3(0.0f, 5.0f, -5.0f);
        }
    }
}
