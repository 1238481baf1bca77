/*
 * Checks how each pad's controls reach the car, horn, map and pause state. Pad One gives throttle,
 * brake and horn, pad Two gives clutch, brake, rumble and a new map on Y, and Escape switches
 * Time.timeScale between 1 and 0.
 */
using UnityEngine;
using Xunit;
using XInputDotNetPure;

public class GamepadTests
{
    [Fact]
    public void PlayerOnesTriggersSetThrottleAndBrakeAndAHonks()
    {
        var scene = new GameScene("Seed=42");
        // Past the start-up horn, with pad Two unplugged so that its brake does not win.
        scene.Step("70 2.IsConnected=0");
        // The horn must be silent before A is pressed, so the later check shows that A started it.
        Assert.False(scene.Horn.isPlaying);

        scene.Step("1.RightTrigger=0.5 1.LeftTrigger=0.25 1.A=1");

        Assert.Equal(0.5f, scene.Car.Throttle);
        Assert.Equal(0.25f, scene.Car.Brake);
        Assert.True(scene.Horn.isPlaying);
    }

    [Fact]
    public void PlayerTwosTriggersSetClutchAndBrakeAndTheBrakeRumblesPadTwo()
    {
        var scene = new GameScene("Seed=42");

        scene.Step("2.LeftTrigger=0.5 2.RightTrigger=1");

        Assert.Equal(0.5f, scene.Car.Clutch);
        Assert.Equal(1, scene.Car.Brake);
        // The stub keeps pad Two's last SetVibration, here left 0 and right 0.5 under a full
        // brake.
        Assert.Equal((0f, 0.5f), GamePad.GetVibration(PlayerIndex.Two));
    }

    [Fact]
    public void OneYPressMakesOneNewMap()
    {
        var scene = new GameScene("Seed=42");
        scene.Step("1");

        scene.Step("2.Y=1");
        int seed = scene.Terrain.PerlinNoise.Seed;
        // Five more frames with no new press must leave the new seed in place.
        scene.Step("5");

        Assert.NotEqual(42, seed);
        Assert.Equal(seed, scene.Terrain.PerlinNoise.Seed);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        GameScene scene = CarTests.InFirstGear();
        scene.Step("1.RightTrigger=1 Escape");
        Vector3 paused = scene.Car.transform.position;

        scene.Step("30");
        Assert.Equal(0, Time.timeScale);
        // While paused, the car must not move at all, despite the throttle set along with the
        // pause.
        Assert.Equal(paused, scene.Car.transform.position);

        scene.Step("30 Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.True(scene.Car.transform.position.z > paused.z);
    }

    [Fact]
    public void APadThatIsNotConnectedChangesNothing()
    {
        var scene = new GameScene("Seed=42");
        scene.Step("1");

        // The trigger is ignored once pad One reports itself unplugged.
        scene.Step("1.IsConnected=0 1.RightTrigger=1");

        Assert.Equal(0, scene.Car.Throttle);
    }
}
