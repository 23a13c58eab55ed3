using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a fresh engine; helpers build the objects the scenes share.
public abstract class EngineTest
{
    protected EngineTest()
    {
        Simulation.Reset();
    }

    protected static T Add<T>(string name = null, string tag = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (tag != null)
        {
            go.tag = tag;
        }
        return go.AddComponent<T>();
    }

    protected static void Tap(KeyCode key)
    {
        Simulation.Press(key);
        Simulation.Step();
        Simulation.Release(key);
        Simulation.Step();
    }
}
