/*
 * Runs a DMAccelerator frame by frame through Engine, each frame 1/60 s, and checks Speed and
 * Distance against its own constants while running, after EndRunning and after Reset.
 */
using UnityEngine;
using Xunit;

public class AcceleratorTests
{
    [Fact]
    public void SpeedRisesToRunSpeedAndFallsWhenStopped()
    {
        TestSetup.NewSaveFolder();
        DMAccelerator accelerator = null;
        Engine.LoadScene(() => accelerator = new GameObject("Stage").AddComponent<DMAccelerator>());
        accelerator.Reset();
        accelerator.BeginRunning();

        for (int i = 0; i < 30; i++) Engine.Frame();
        // 30 frames are 0.5 s, so half of Acceleration matches a speed growing from 0 at
        // Acceleration per second.
        Assert.Equal(DMAccelerator.Acceleration * 0.5f, DMAccelerator.Speed, 3);
        for (int i = 0; i < 60; i++) Engine.Frame();
        Assert.Equal(DMAccelerator.RunSpeed, DMAccelerator.Speed, 3);
        // A second of even acceleration, then half a second at full speed.
        Assert.Equal(DMAccelerator.RunSpeed * 0.5f + DMAccelerator.RunSpeed * 0.5f, DMAccelerator.Distance, 1);

        accelerator.EndRunning();
        for (int i = 0; i < 120; i++) Engine.Frame();
        // Exact equality: the speed must have settled at 0 within two seconds, not just come close
        // to it.
        Assert.Equal(0f, DMAccelerator.Speed);

        accelerator.Reset();
        Assert.Equal(0f, DMAccelerator.Distance);
    }
}
