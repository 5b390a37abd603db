/*
 * Starts Tutorial 1 solo and checks the level's moving parts and the touch controls by positions
 * and angles after fixed waits. The first test places the local runner on a platform, and later at
 * x = 25 to tilt the camera. The second drives the runner with the on-screen buttons.
 */
using UnityEngine;
using Xunit;

public class LevelObjectsTest : GameTest
{
    static Transform At(string name) { return GameObject.Find(name).transform; }

    [Fact]
    public void LevelObjectsMoveRotatePulseCycleSpawnAndSwitch()
    {
        Do("press Solo Solo.OnClick", "press Pack1Level1 LevelHandler.startLevel");
        Vector3 platform = At("Platform").position;
        // The local runner is the object with BotControlScript; placing it on the platform lets
        // the test see it carried.
        Transform rider = Find<BotControlScript>().transform;
        rider.position = platform;
        Do("wait 1");
        Assert.NotEqual(platform, At("Platform").position);
        // The moving platform takes the rider to the right of where it stood.
        Assert.True(rider.position.x > platform.x);
        Assert.InRange(At("Rotator").eulerAngles.z, 15f, 25f);
        Assert.NotEqual(0f, At("StepRotator").eulerAngles.z);
        Assert.NotEqual(0f, At("Beater").localScale.x);
        // Single counts only transforms whose parent is Spinner, so Spinner must have exactly one
        // direct child.
        Assert.Single(At("Spinner").GetComponentsInChildren<Transform>(), t => t.parent == At("Spinner"));
        Do("wait 2.5");
        // The spawned object may carry Unity's "(Clone)" suffix, so both names are accepted.
        Assert.NotNull(GameObject.Find("Spawned(Clone)") ?? GameObject.Find("Spawned"));
        Do("press CameraSwitch CameraSwitch.NextCamera");
        Assert.Contains("CameraSwitch: Closeup", Screen());

        // At x = 25 the runner is where the main camera turns about z.
        rider.position = new Vector3(25, 0, 0);
        Do("wait 1");
        Assert.NotEqual(0f, Camera.main.transform.eulerAngles.z);
    }

    [Fact]
    public void TouchControlsMoveTheRunner()
    {
        // The 4.5 s wait lets the race start before input counts.
        Do("press Solo Solo.OnClick", "press Pack1Level1 LevelHandler.startLevel", "wait 4.5");
        Transform runner = Find<BotControlScript>().transform;
        Do("press Right ButtonHandler.SetAxisPositiveState Horizontal", "wait 0.5", "press Right ButtonHandler.SetAxisNeutralState Horizontal");
        Assert.InRange(runner.position.x, 5f, 7f);
        Do("press Left ButtonHandler.SetAxisNegativeState Horizontal", "wait 0.2", "press Left ButtonHandler.SetAxisNeutralState Horizontal");
        // 0.2 s to the left brings the runner from the 5–7 range back into 3–5.
        Assert.InRange(runner.position.x, 3f, 5f);
        Do("press Jump ButtonHandler.SetDownState Jump", "wait 0.2", "press Jump ButtonHandler.SetUpState Jump");
        // A 0.2 s jump press lifts the runner into 1.5–2.5 units.
        Assert.InRange(runner.position.y, 1.5f, 2.5f);
    }
}
