/*
 * Provides Kit, the shared helpers for building boxes and players and for searching the log, and
 * WorldTests. WorldTests checks that SetActiveFalse switches off a target together with its child,
 * and that CamRoy drives ObjectFader on a wall between the camera and the player. Each test builds
 * its objects inside Simulation.Build, then advances time and asserts.
 */
using UnityEngine;
using Xunit;

// Scene pieces the world, obstacle and tutorial tests share.
static class Kit
{
    public static void Near(Vector3 expected, Vector3 actual)
    {
        // Passes when the two points are less than 0.01 units apart; the failure message shows
        // both.
        Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");
    }

    public static bool Logged(string text)
    {
        // Joins all log lines into one string, so any substring of any entry matches.
        return string.Join("\n", Simulation.Logs).Contains(text);
    }

    // A box collider at pos; a body when asked (kinematic moves only by hand).
    public static GameObject Box(string name, Vector3 pos, string tag = "Untagged", bool trigger = false, bool body = false, bool kinematic = true)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = pos;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        if (body)
        {
            go.AddComponent<Rigidbody>().isKinematic = kinematic;
        }
        return go;
    }

    // A player with a disabled PlayerMovement (its Awake needs the game manager and the camera).
    public static PlayerMovement Player(Vector3 pos, bool kinematic = true)
    {
        // A new GameManager is added on every call, but a camera only when none is tagged
        // MainCamera.
        new GameObject("GameManager") { tag = "GameManager" }.AddComponent<SaveManager>();
        if (Camera.main == null)
        {
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        }
        var pm = Box("Player", pos, "Player", false, true, kinematic).AddComponent<PlayerMovement>();
        pm.enabled = false;
        return pm;
    }
}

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
        // activeSelf is an object's own flag, which an inactive parent leaves unchanged, so the
        // child must be switched off by itself too.
        Assert.False(target.activeSelf);
        Assert.False(child.activeSelf);
    }

    [Fact]
    public void CamRoyFadesWhatHidesThePlayerAndRestoresIt()
    {
        GameObject wall = null;
        ObjectFader fader = null;
        Simulation.Build(() =>
        {
            Kit.Box("Player", Vector3.zero, "Player");
            Add<CamRoy>("Cam").transform.position = new Vector3(0, 0, -10);
            wall = Kit.Box("Wall", new Vector3(0, 0, -5));
            wall.AddComponent<MeshRenderer>().sharedMaterial = new Material("Rock");
            fader = wall.AddComponent<ObjectFader>();
        });
        // The wall at z -5 lies between the camera at z -10 and the player at the origin, so
        // within 1 s it fades to alpha 0.3.
        Simulation.Run(1f);
        Assert.True(fader.DoFade);
        Assert.Equal(0.3f, wall.GetComponent<Renderer>().material.color.a, 3);
        wall.transform.position = new Vector3(5, 0, -5);
        // Moved aside, the wall returns to full alpha.
        Simulation.Run(1f);
        Assert.False(fader.DoFade);
        Assert.Equal(1f, wall.GetComponent<Renderer>().material.color.a, 3);
        wall.transform.position = new Vector3(0, 0, -5);
        Simulation.Run(0.1f);
        Kit.Box("Crate", new Vector3(0, 0, -7)); // now in front of the faded wall
        // With a crate now nearer the camera than the wall, the wall's fader is expected to stop.
        Simulation.Run(0.1f);
        Assert.False(fader.DoFade);
    }
}
