/*
 * Builds the whole scene in code and sets each object's public fields, then runs it from text
 * commands and reports what it shows. The constructor resets the engine loop first. The components
 * it adds are only queued, so their Awake and Start run on the first frame a Step asks for, after
 * every field here has been set. Step applies pad settings and validation at once, then runs the
 * frames with keys pressed only on the first. It ends with Status, which reads the car, wheels,
 * gauges, horn, pad rumble and spawned AI cars.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets.Scripts.CarController;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gearbox;
using Assets.Scripts.Terrain;
using Assets.Scripts.TerrainAi;
using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// Does the host's part: builds the one scene the scripts expect, joined as their fields say, as
/// Unity does when it loads the scene; then runs its frames and reports what a player would see.
/// </summary>
public class GameScene
{
    public readonly TerrainGenerator Terrain;
    public readonly CarController Car;
    /// <summary>
    /// Two wheels, one for each pad; the player controller gets the first as player 1's and the
    /// second as player 2's.
    /// </summary>
    public readonly SteeringWheelController[] Wheels = new SteeringWheelController[2];
    public readonly Speedometer Speedometer;
    public readonly RevCounterDisplay RevCounter;
    public readonly AudioSource Horn;
    public readonly GameObject AiCarPrefab;

    /// <param name="settings">Name=value for the terrain's Seed, Width or Length</param>
    public GameScene(params string[] settings)
    {
        // Clears the live objects and restarts time, so a second scene starts at frame 0 and its
        // searches find none of the previous scene's objects.
        EngineLoop.Reset();

        // The tag lets GameObject.FindGameObjectWithTag("Player") return this car.
        var car = new GameObject("Car") { tag = "Player" };
        Car = car.AddComponent<CarController>();

        Terrain = new GameObject("Terrain").AddComponent<TerrainGenerator>();
        // The new Noise keeps its default Seed of 0 unless a Seed setting replaces it.
        Terrain.PerlinNoise = new Noise();
        Terrain.Width = 40;
        Terrain.Length = 40;
        Terrain.ColorType = new[] { new Color(0.3f, 0.6f, 0.2f), new Color(0.5f, 0.4f, 0.2f), new Color(0.6f, 0.6f, 0.6f), new Color(0.2f, 0.2f, 0.2f) };
        Terrain.Player = car;
        Terrain.Camera = new GameObject("Camera");
        // The defaults above are set first, so settings override them, and a later duplicate wins:
        // Seed=1 Seed=2 leaves the seed at 2.
        foreach (string setting in settings)
        {
            string[] pair = setting.Split('=');
            // For "Width=60", pair is ["Width", "60"] and value is 60; a value that is not a whole
            // number throws FormatException, which Program reports.
            int value = int.Parse(pair[1], CultureInfo.InvariantCulture);
            switch (pair[0])
            {
                case "Seed":
                    Terrain.PerlinNoise.Seed = value;
                    break;
                case "Width":
                    Terrain.Width = value;
                    break;
                case "Length":
                    Terrain.Length = value;
                    break;
                default:
                    throw new ArgumentException("Seed, Width or Length, not " + pair[0]);
            }
        }

        // The prefab is itself a live object, so its follower is awoken and updated too, but with
        // no waypoints its Update returns at once; AiCars leaves it out.
        AiCarPrefab = new GameObject("AI Car");
        AiCarPrefab.AddComponent<AIWaypointFollower>();
        new GameObject("AI").AddComponent<AiControllers>().Vehicles = new[] { AiCarPrefab };

        for (int i = 0; i < 2; i++)
            Wheels[i] = new GameObject("Steering Wheel " + (i + 1)).AddComponent<SteeringWheelController>();

        Speedometer = new GameObject("Speedometer").AddComponent<Speedometer>();
        Speedometer.SpeedoNeedle = new GameObject("Speedo Needle");
        Speedometer.Start = new GameObject("Speedo Start");
        Speedometer.End = new GameObject("Speedo End");
        Speedometer.End.transform.position = new Vector3(22.0f, 0.0f, 0.0f);

        var revCounter = new GameObject("Rev Counter");
        revCounter.AddComponent<MeshRenderer>();
        RevCounter = revCounter.AddComponent<RevCounterDisplay>();
        RevCounter.RevCounterNeedle = new GameObject("Rev Needle");
        RevCounter.RevCounterNeedle.transform.position = new Vector3(0.0f, 1.0f, 0.0f);
        RevCounter.CentrePoint = new GameObject("Rev Centre");
        RevCounter.Divisor = 25;

        var horn = new GameObject("Horn");
        Horn = horn.AddComponent<AudioSource>();
        // Each clip has 44100 samples at 44100 Hz, so it lasts 1.0 second of game time; Status
        // prints the playing clip's name, Horn1 to Horn3.
        horn.AddComponent<RandomHornPlayer>().HornSounds = Enumerable.Range(1, 3)
            .Select(i => AudioClip.Create("Horn" + i, 44100, 1, 44100, false)).ToArray();

        var menu = new GameObject("Menu");
        // The menu starts hidden, so the game starts unpaused; PauseMenu shows it and sets
        // timeScale to 0.
        menu.SetActive(false);
        new GameObject("Pause Menu").AddComponent<PauseMenu>().Menu = menu;

        var players = new GameObject("Players").AddComponent<PlayerController>();
        players.Gearbox = new GameObject("Gearbox").AddComponent<GearboxController>();
        players.Player1SteeringWheel = Wheels[0];
        players.Player2SteeringWheel = Wheels[1];
        players.PauseMenu = menu;

        // Both pads report connected, so Controller.FindControllers finds slots One and Two.
        GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true });
        GamePad.SetState(PlayerIndex.Two, new GamePadState { IsConnected = true });
    }

    /// <summary>
    /// One line of input: an optional frame count (default 1), then key names pressed on the first
    /// frame, "validate", and pad fields such as 1.RightTrigger=1 or 2.A=1 that hold until changed.
    /// Returns the status line.
    /// </summary>
    public string Step(string line)
    {
        List<string> words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        int frames = 1;
        // "30 UpArrow" runs 30 frames with UpArrow pressed; a count of 0 runs no frames but still
        // applies the other words and returns the status.
        if (words.Count > 0 && int.TryParse(words[0], out int count))
        {
            frames = count;
            words.RemoveAt(0);
        }

        var keys = new List<KeyCode>();
        foreach (string word in words)
        {
            // Validation and pad settings take effect in word order, before any frame of this line
            // runs.
            if (word == "validate")
                EngineLoop.Validate();
            else if (word.Contains('='))
                SetPad(word);
            else
                keys.Add(Enum.Parse<KeyCode>(word));
        }

        for (int frame = 0; frame < frames; frame++)
            EngineLoop.Frame(frame == 0 ? keys.ToArray() : new KeyCode[0]);
        return Status();
    }

    private void SetPad(string word)
    {
        // For "1.RightTrigger=1", Substring(2) gives "RightTrigger=1" and pad is '1' - '1' = 0,
        // PlayerIndex.One; "2." gives 1.
        string[] pair = word.Substring(2).Split('=');
        int pad = word[0] - '1';
        // Only a public field with exactly this name is found; any other name gives null and is
        // rejected.
        FieldInfo field = typeof(GamePadState).GetField(pair[0]);
        if (pad < 0 || pad > 1 || field == null)
            throw new ArgumentException("not a pad field: " + word);

        // Held as object so that, if GamePadState is a struct, SetValue changes this boxed copy,
        // which is then written back.
        object state = GamePad.GetState((PlayerIndex)pad);
        // A bool field is true only for "1"; any other field is parsed as a float, and a
        // non-number throws FormatException.
        field.SetValue(state, field.FieldType == typeof(bool) ? (object)(pair[1] == "1") : float.Parse(pair[1], CultureInfo.InvariantCulture));
        GamePad.SetState((PlayerIndex)pad, (GamePadState)state);
    }

    /// <summary>
    /// The AI cars on the road: every follower but the prefab's.
    /// </summary>
    public List<AIWaypointFollower> AiCars() =>
        UnityEngine.Object.FindObjectsOfType<AIWaypointFollower>().Where(ai => ai.gameObject != AiCarPrefab).ToList();

    public string Status()
    {
        // Counts only spawned cars, since the prefab's follower is excluded.
        List<AIWaypointFollower> aiCars = AiCars();
        return $"frame {Time.frameCount} seed {Terrain.PerlinNoise.Seed} paused {(Time.timeScale == 0 ? "yes" : "no")}"
            + $" car {Car.transform.position} speed {F(Car.Speed)} gear {Car.Gear} revs {F(RevCounter.RevCount)} steer {F(Car.Steering)}"
            + $" wheels {F(Wheels[0].transform.eulerAngles.z)} {F(Wheels[1].transform.eulerAngles.z)}"
            + $" speedo {Speedometer.SpeedoNeedle.transform.position} needle {F(RevCounter.RevCounterNeedle.transform.eulerAngles.z)}"
            + $" horn {(Horn.isPlaying ? Horn.clip.name : "-")} rumble {Rumble(PlayerIndex.One)} {Rumble(PlayerIndex.Two)}"
            + $" ai {aiCars.Count} {(aiCars.Count > 0 ? aiCars[0].transform.position.ToString() : "-")}";
    }

    private static string Rumble(PlayerIndex pad)
    {
        (float left, float right) = GamePad.GetVibration(pad);
        return F(left) + "/" + F(right);
    }

    /// <summary>
    /// One decimal in the invariant culture, so 12.34 prints as 12.3 whatever the machine's
    /// culture.
    /// </summary>
    private static string F(float value) => value.ToString("0.0", CultureInfo.InvariantCulture);
}
