using System.Reflection;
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

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Sets or reads a private serialized field, as the scene file would fill it.
    public static void Set(object target, string field, object value) => target.GetType().GetField(field, Any).SetValue(target, value);

    public static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, Any).GetValue(target);

    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    protected static void Tap(KeyCode key)
    {
        Simulation.Press(key);
        Simulation.Step();
        Simulation.Release(key);
        Simulation.Step();
    }
}
