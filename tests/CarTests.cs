/*
 * Drives a GameScene through scripted steps that set pad fields, then checks the car's gear,
 * motion and gauge needles. Pad Two's left trigger is the clutch and its right stick picks the
 * gear, while pad One's right trigger is the throttle. Parallel runs are off because the stub
 * GamePad and Time hold static state.
 */
using Assets.Scripts.Terrain;
using UnityEngine;
using Xunit;
using XInputDotNetPure;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CarTests
{
    /// <summary>
    /// A scene whose car player 2 has put in first gear, clutch in and stick down-left, then out.
    /// </summary>
    public static GameScene InFirstGear()
    {
        var scene = new GameScene("Seed=42");
        scene.Step("2.LeftTrigger=1 2.RightX=-1 2.RightY=-1");
        // With the clutch out and the stick centred, first gear stays in, because the stick only
        // shifts while the clutch is in.
        scene.Step("2.LeftTrigger=0 2.RightX=0 2.RightY=0");
        return scene;
    }

    [Fact]
    public void ThrottleInFirstGearMovesTheCarAndBothNeedlesAndTheBrakeStopsIt()
    {
        GameScene scene = InFirstGear();
        Vector3 start = scene.Car.transform.position;
        float needle = scene.RevCounter.RevCounterNeedle.transform.eulerAngles.z;

        // Sixty frames of full throttle from pad One.
        scene.Step("60 1.RightTrigger=1");

        Assert.Equal(1, scene.Car.Gear);
        Assert.True(scene.Car.transform.position.z > start.z + 2);
        Assert.True(scene.Speedometer.SpeedoNeedle.transform.position.x > 1);
        Assert.True(scene.RevCounter.RevCounterNeedle.transform.eulerAngles.z < needle - 50);

        // With the throttle off and pad Two's brake full, the car must be fully stopped after 60
        // frames.
        scene.Step("60 1.RightTrigger=0 2.RightTrigger=1");
        Assert.Equal(0, scene.Car.Speed);
    }

    [Fact]
    public void EachGearIsChosenByItsStickDirectionOnlyWithTheClutchIn()
    {
        var scene = new GameScene("Seed=42");
        // Stick up is +Y on the pad: reverse up-left, first down-left, second up, third down,
        // neutral left, fourth up-right, fifth down-right.
        var gate = new (int X, int Y, int Gear)[] { (-1, 1, -1), (-1, -1, 1), (0, 1, 2), (0, -1, 3), (-1, 0, 0), (1, 1, 4), (1, -1, 5) };
        // The clutch stays in throughout, so each slot is reached straight from the one before it.
        foreach ((int x, int y, int gear) in gate)
        {
            scene.Step($"2.LeftTrigger=1 2.RightX={x} 2.RightY={y}");
            Assert.Equal(gear, scene.Car.Gear);
        }

        // With the clutch out, moving the stick to first's slot leaves fifth engaged.
        scene.Step("2.LeftTrigger=0 2.RightX=-1 2.RightY=-1");
        Assert.Equal(5, scene.Car.Gear);
        Assert.Equal((0.75f, 0.75f), GamePad.GetVibration(PlayerIndex.Two));
    }

    [Fact]
    public void ACarStoppedFarFromEveryRoadGetsANewMap()
    {
        var scene = new GameScene("Seed=42");
        scene.Step("1");
        scene.Car.transform.position = new Vector3(500, 0, 500);

        scene.Step("1");

        Assert.NotEqual(42, scene.Terrain.PerlinNoise.Seed);
        Assert.True(scene.Car.transform.position.z < 10);
    }
}
