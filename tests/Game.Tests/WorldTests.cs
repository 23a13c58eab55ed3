using UnityEngine;
using Xunit;

public class WorldTests : EngineTest
{
    [Fact]
    public void SetActiveFalseHidesTargetAndChildren()
    {
        GameObject target = null, child = null;
        Simulation.Build(() =>
        {
            target = new GameObject("Target");
            child = new GameObject("Child");
            child.transform.SetParent(target.transform);
            Add<SetActiveFalse>().targetObject = target;
        });
        Simulation.Step();
        Assert.False(target.activeSelf);
        Assert.False(child.activeSelf);
    }

    [Fact]
    public void CameraCinematicMovesAlongZForItsDurationThenStops()
    {
        CameraCinematic cinematic = null;
        Simulation.Build(() => cinematic = Add<CameraCinematic>());
        cinematic.moveDuration = 2f;
        Simulation.Run(1f);
        Assert.InRange(cinematic.transform.position.z, 0.9f, 1.1f);
        Simulation.Run(3f);
        Assert.InRange(cinematic.transform.position.z, 1.95f, 2.05f);
        Assert.Equal(0f, cinematic.transform.position.x);
    }
}
