/*
 * Checks map generation through GameScene, and in the last two tests by calling
 * VisibleRoad.CreatePolyTerrain on a bare PolyData. MarkerRows is the shared probe: it takes the z
 * of each mesh object parented to the terrain, so a 40-row map must give 0 to 39 once each, and a
 * stale marker shows as a repeat. Private mesh data is read by reflection to compare the car's
 * placement with the road cells.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Terrain;
using Assets.Scripts.TerrainAi;
using UnityEngine;
using Xunit;

public class TerrainTests
{
    private static List<int> MarkerRows(GameScene scene) =>
        Object.FindObjectsOfType<MeshFilter>().Where(f => f.transform.parent == scene.Terrain.transform)
            .Select(f => (int)System.Math.Round(f.transform.position.z)).OrderBy(z => z).ToList();

    [Fact]
    public void TheStatusLineReportsTheScene()
    {
        // Two frames in, the status line must show the car at row 7 in neutral at 800 revs, with
        // no rumble on either pad.
        string status = new GameScene("Seed=42").Step("2");

        Assert.Matches(@"^frame 2 seed 42 paused no car \(\d+\.\d, \d+\.\d, 7\.0\) speed 0\.0 gear 0 revs 800\.0 steer 0\.0 wheels 0\.0 0\.0"
            + @" speedo \(0\.0, 0\.0, 0\.0\) needle -32\.0 horn Horn\d rumble 0\.0/0\.0 0\.0/0\.0 ai \d+ \(-?\d+\.\d, -?\d+\.\d, -?\d+\.\d\)$", status);
    }

    [Fact]
    public void AFixedSeedBuildsTheSameMapWithOneMarkerARowAndThePlayerOnRowSeven()
    {
        var scene = new GameScene("Seed=42");
        scene.Step("1");
        Vector3[] vertices = scene.Terrain.GetComponent<MeshFilter>().mesh.vertices;
        var data = (PolyData)typeof(TerrainGenerator).GetField("_meshData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.Terrain);
        // Columns of row 7 that hold a road cell, where a null cell means there is no road.
        List<int> road = Enumerable.Range(0, 40).Where(x => data.Road[x, 7] != null).ToList();

        Assert.True(vertices.Length > 40 * 40 * 4);
        Assert.Equal(Enumerable.Range(0, 40), MarkerRows(scene));
        // The car sits over the middle of that span, so road in columns 18 to 21 gives x = 19.5.
        Assert.Equal((road.First() + road.Last()) / 2.0f, scene.Car.transform.position.x, 3);
        Assert.Equal(road.Average(x => data.Road[x, 7].Height) + 4, scene.Car.transform.position.y, 3);
        Assert.Equal(7, scene.Car.transform.position.z);

        var again = new GameScene("Seed=42");
        again.Step("1");
        Assert.Equal(vertices, again.Terrain.GetComponent<MeshFilter>().mesh.vertices);
    }

    [Fact]
    public void PBuildsANewMapWithNoStaleMarker()
    {
        var scene = new GameScene("Seed=42");
        scene.Step("1");

        scene.Step("P");

        Assert.NotEqual(42, scene.Terrain.PerlinNoise.Seed);
        // A marker left over from the old map would repeat a row in the list and fail this check.
        Assert.Equal(Enumerable.Range(0, 40), MarkerRows(scene));
    }

    [Fact]
    public void WidthZeroBuildsAtForty()
    {
        var scene = new GameScene("Seed=42", "Width=0");

        scene.Step("1");

        Assert.Equal(40, scene.Terrain.Width);
        Assert.Equal(Enumerable.Range(0, 40), MarkerRows(scene));
    }

    [Fact]
    public void TheOnlyAiCarOfAMapReachesItsFirstWaypointAndGoesOnToTheNext()
    {
        // Seed 77 queues a single AI car.
        var scene = new GameScene("Seed=77");
        scene.Step("1");
        AIWaypointFollower car = Assert.Single(scene.AiCars());
        Vector3 first = car.waypoints[0].transform.position;
        Vector3 second = car.waypoints[1].transform.position;

        int frames = 0;
        // frames counts the steps taken and caps the loop at 3600, so a car that never arrives
        // fails below instead of hanging.
        while (Vector3.Distance(car.transform.position, first) > 1 && frames++ < 3600)
            scene.Step("1");
        float distance = Vector3.Distance(car.transform.position, second);
        scene.Step("30");

        Assert.True(frames < 3600);
        // Over 30 frames the car must get more than 1 unit nearer the second waypoint, which shows
        // it has switched target.
        Assert.True(Vector3.Distance(car.transform.position, second) < distance - 1);
    }

    [Fact]
    public void TheRoadStepsTowardTheLevelNeighbour()
    {
        EngineLoop.Reset();
        // Road is left null, so CreatePolyTerrain must fill it for Centre below to read.
        var data = new PolyData { Terrain = new PolyMeshData[20, 40] };
        var noise = new Noise { HeightMultiplier = 40, OverlayMultiplier = 0, SecondOverlayMultiplier = 0 };
        Random.InitState(1);

        new GameObject("Road").AddComponent<VisibleRoad>().CreatePolyTerrain(data, 20, 40, Vector2.zero, noise, new List<Vector3>(), 0);

        // Single fails the test unless exactly one cell of the row is marked as the centre.
        int Centre(int y) => Enumerable.Range(0, 20).Single(x => data.Road[x, y] != null && data.Road[x, y].Center);
        float start = data.Road[Centre(0), 0].Height;
        bool Level(int x, int y) => Mathf.Abs(data.Road[x, y].Height - start) < 0.5f;
        var expected = new List<int>();
        // Level means within 0.5 of the first row's centre height; if column 10 of a row is off by
        // 2 but column 9 is off by 0.3, the expected centre is 9.
        for (int y = 1; y < 40; y++)
        {
            // 20 wide, the road is clamped to column 10 before each row's step.
            expected.Add(Level(10, y) ? 10 : Level(9, y) ? 9 : Level(11, y) ? 11 : 10);
        }
        Assert.Contains(9, expected);
        Assert.Contains(11, expected);
        Assert.Equal(expected, Enumerable.Range(1, 39).Select(Centre));
    }

    [Fact]
    public void RewritingTheTopRowsLeavesTheRowsBelowFiftyAsTheyWere()
    {
        EngineLoop.Reset();
        var data = new PolyData { Terrain = new PolyMeshData[40, 60], Road = new PolyMeshData[40, 60] };
        var road = new GameObject("Road").AddComponent<VisibleRoad>();
        Random.InitState(1);
        road.CreatePolyTerrain(data, 40, 60, Vector2.zero, new Noise(), new List<Vector3>(), 0.5f);
        // Terrain and road heights of rows 0 to 49 in order, with null for a missing cell, so an
        // added or dropped cell also counts as a change.
        List<float?> Heights() => (from y in Enumerable.Range(0, 50) from x in Enumerable.Range(0, 40)
            from cell in new[] { data.Terrain[x, y], data.Road[x, y] } select cell?.Height).ToList();
        List<float?> before = Heights();

        road.CreatePolyTerrain(data, 40, 60, Vector2.zero, new Noise(), new List<Vector3>(), 0.5f, true);

        Assert.Equal(before, Heights());
    }
}
