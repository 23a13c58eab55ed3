using UnityEngine;
using Xunit;

public class PlayingTests : EngineTest
{
    static void Dump()
    {
        System.IO.File.WriteAllLines("/tmp/p/log.txt", Simulation.Logs);
    }

    [Fact]
    public void P1_WalksSprintsJumpsClimbsAndFeelsWind()
    {
        var s = new PlayerScene(new Vector3(0, 1, 0), more: p => PlayerScene.Solid("Ladder", new Vector3(0, 3, 21), new Vector3(4, 6, 1), "Ladder"));
        var anim = s.Move.GetComponent<AnimationCharacter>();
        Simulation.Run(0.2f);
        Simulation.Press(KeyCode.W);
        Simulation.Run(1f);
        float walked = s.Body.position.z;
        Assert.InRange(walked, 4f, 5.5f);
        Assert.Equal(0.6f, s.Anim.GetFloat("Speed"));
        Simulation.Press(KeyCode.LeftShift);
        Simulation.Run(1f);
        Assert.InRange(s.Body.position.z - walked, 9f, 10.5f);
        Assert.Equal(1f, s.Anim.GetFloat("Speed"));
        Simulation.Release(KeyCode.LeftShift);
        Simulation.Release(KeyCode.W);
        Simulation.Run(0.2f);
        Assert.Equal(0f, s.Anim.GetFloat("Speed"));
        Assert.True(s.Plays(10, anim.OnStepSound));

        Tap(KeyCode.Space);
        Assert.Equal(1, s.Anim.TriggerCount("Lompat"));
        Simulation.Run(0.3f);
        Assert.True(s.Body.position.y > 1.5f);
        Assert.False(s.Anim.GetBool("Is Ground"));
        Simulation.Run(1.5f);
        Assert.True(s.Anim.GetBool("Is Ground"));

        s.Move.ApplyWindForce(new Vector3(50, 0, 0));
        Simulation.Run(1f);
        Assert.InRange(s.Body.position.x, 0.8f, 1.2f);
        s.Move.StopWindForce();

        Simulation.Press(KeyCode.W);
        Simulation.Run(2f);
        Dump();
        Assert.True(s.Body.position.y > 3f);
    }

    [Fact]
    public void P2_LiftsAimsAndThrowsAlongTheShownArc()
    {
        GameObject stone = null;
        var s = new PlayerScene(new Vector3(0, 1, -3), more: p =>
        {
            stone = p.Box("Stone", "Stone", ItemType.Lift, new Vector3(0, 0.5f, 2));
            stone.GetComponent<CubeBehavior>().fallSlowly = false;
        });
        var line = s.Move.GetComponent<LineRenderer>();
        var body = stone.GetComponent<Rigidbody>();
        Simulation.Press(KeyCode.W);
        Simulation.Run(0.5f);
        Simulation.Release(KeyCode.W);
        Simulation.Run(0.2f);
        Assert.NotNull(s.Canvas.GetComponentInChildren<KeyInformation>());
        PlayerScene.Hold(KeyCode.E, 2.1f);
        Assert.True(s.Move.isLifting);
        Assert.True(body.isKinematic);
        Assert.NotNull(stone.GetComponent<Outline>());
        Simulation.Run(1.5f);
        Assert.Equal(1f, s.Hud.ThrowHUD.GetComponent<CanvasGroup>().alpha);
        Assert.InRange(Vector3.Distance(stone.transform.position, s.Move.transform.position + new Vector3(0, 2.6f, 0)), 0f, 0.1f);

        Tap(KeyCode.Mouse0);
        Assert.True(line.enabled && s.HitMarker.activeSelf && line.positionCount > 2);
        Vector3 near = s.HitMarker.transform.position;
        Simulation.SetScroll(3f);
        Simulation.Step();
        Vector3 far = s.HitMarker.transform.position;
        Assert.True(far.z > near.z + 1f);
        Simulation.SetMouseDelta(new Vector2(100, 0));
        Simulation.Step();
        Simulation.SetMouseDelta(Vector2.zero);
        Simulation.Step();
        Vector3 aimed = s.HitMarker.transform.position;
        Assert.True(aimed.x > far.x + 1f);
        Tap(KeyCode.Mouse0);
        Assert.False(s.Move.isLifting);
        Assert.False(line.enabled || s.HitMarker.activeSelf);
        Assert.False(body.isKinematic);
        Assert.True(Simulation.RunUntil(() => stone.transform.position.y < 0.55f, 3f));
        Dump();
        var landed = stone.transform.position - aimed;
        Assert.InRange(new Vector2(landed.x, landed.z).magnitude, 0f, 1f);
    }

    [Fact]
    public void P3_GrabsPushesAndReleasesAControlBox()
    {
        GameObject box = null;
        var s = new PlayerScene(new Vector3(0, 1, 0), more: p => box = p.Box("Crate", "Control", ItemType.Control, new Vector3(0, 0.5f, 1.2f)));
        var body = box.GetComponent<Rigidbody>();
        Simulation.Run(0.2f);
        PlayerScene.Hold(KeyCode.F, 2.05f);
        Assert.True(s.Anim.GetBool("Kendalikan Batu"));
        Assert.False(s.Move.isHoldingObject);
        Simulation.Run(2f);
        Assert.True(s.Move.isHoldingObject);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
        Assert.NotNull(box.GetComponent<Outline>());
        Simulation.Run(0.6f);
        Assert.Equal(1f, s.Hud.SliderHUD.GetComponent<CanvasGroup>().alpha);

        Simulation.Press(KeyCode.W);
        Simulation.Run(0.3f);
        Simulation.Release(KeyCode.W);
        Simulation.Step();
        Assert.InRange(box.transform.position.z, 2.3f, 3f);
        Tap(KeyCode.F);
        Simulation.Run(2f);
        Dump();
        Assert.False(s.Move.isHoldingObject);
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Assert.Null(box.GetComponent<Outline>());
        Assert.Equal(0f, s.Hud.SliderHUD.GetComponent<CanvasGroup>().alpha);
        Assert.NotNull(s.Canvas.GetComponentInChildren<KeyInformation>());
    }

    [Fact]
    public void P4_PlantsTheSeedAtACheckpoint()
    {
        CheckpointTrigger cp = null;
        var s = new PlayerScene(new Vector3(0, 1, 0), true, p =>
        {
            cp = p.Checkpoint(1, new Vector3(0, 1.5f, 6));
            p.Checkpoint(2, new Vector3(-10, 1.5f, 0));
        });
        Simulation.Step();
        Assert.InRange(s.ArrowYaw, 89f, 91f);
        Simulation.Run(2f);
        Assert.True(s.Move.isSeedLifted);
        Assert.InRange(s.ArrowYaw, -1f, 1f);
        Simulation.Press(KeyCode.W);
        Simulation.Run(1f);
        Simulation.Release(KeyCode.W);
        Simulation.Run(0.2f);
        Assert.NotNull(s.Canvas.GetComponentInChildren<KeyInformation>());
        Simulation.Press(KeyCode.E);
        Simulation.Run(1f);
        Assert.InRange(cp.icosphereSeed.GetFloat("_Emission"), 15f, 25f);
        Simulation.Run(1.05f);
        Simulation.Release(KeyCode.E);
        Simulation.Step();
        Assert.Equal(1, s.Anim.TriggerCount("Nanem"));
        Assert.True(s.Move.staticRB);
        Assert.InRange(s.ArrowYaw, 269f, 271f);
        Assert.False(PlayerPrefs.HasKey("1"));
        float y = cp.totem.gameObject1.transform.position.y;
        Simulation.Run(2.2f);
        Dump();
        Assert.Equal(1, PlayerPrefs.GetInt("1"));
        Assert.Equal("1", PlayerPrefs.GetString("CheckpointList"));
        Assert.Equal(s.Move.transform.position.z, PlayerPrefs.GetFloat("Checkpoint_Z"), 2);
        Simulation.Run(1f);
        Assert.True(cp.totem.gameObject1.transform.position.y > y + 1f);
        Simulation.Run(4f);
        Assert.False(s.Move.staticRB);
    }

    [Fact]
    public void P5_SavesRespawnsAndRestoresAHeldBox()
    {
        string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
        Simulation.Reset(prefs);
        GameObject crate = null;
        var s = new PlayerScene(new Vector3(0, 1, 0), more: p =>
        {
            PlayerScene.Solid("Spawn", new Vector3(0, 1, 4), new Vector3(2, 3, 1), null, 9).GetComponent<BoxCollider>().isTrigger = true;
            PlayerScene.Solid("Spikes", new Vector3(20, 0.5f, 0), new Vector3(2, 1, 2), "DangerObject");
            crate = p.Box("Crate", "Control", ItemType.Control, new Vector3(0, 0.5f, 4.7f));
        });
        Simulation.Press(KeyCode.W);
        Simulation.RunUntil(() => PlayerPrefs.GetFloat("Position_Z") > 0f, 2f);
        Simulation.Release(KeyCode.W);
        Vector3 saved = s.Move.transform.position;
        Assert.Equal(saved.z, PlayerPrefs.GetFloat("Checkpoint_Z"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsHolding"));
        Simulation.Run(0.5f);

        s.Move.transform.position = new Vector3(20, 1.5f, 0);
        Simulation.Run(0.5f);
        Assert.False(s.Anim.enabled);
        Simulation.Run(1.2f);
        Assert.True(s.Anim.enabled);
        Assert.Equal(saved.z, s.Move.transform.position.z, 3);

        PlayerScene.Hold(KeyCode.F, 2.05f);
        Simulation.Run(2.1f);
        Assert.True(s.Move.isHoldingObject);
        s.Move.transform.position = new Vector3(0, 1, 0);
        Simulation.Step();
        s.Move.transform.position = saved;
        Simulation.Run(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("IsHolding"));
        PlayerPrefs.SetInt("1", 1);

        Simulation.Reset(prefs);
        s = new PlayerScene(new Vector3(0, 1, -10), more: p =>
        {
            crate = p.Box("Crate", "Control", ItemType.Control, new Vector3(0, 0.5f, 4.7f));
            p.Checkpoint(1, new Vector3(0, 1.5f, 10));
        });
        Simulation.Run(0.6f);
        Dump();
        Assert.True(s.Move.isHoldingObject);
        Assert.Equal(saved.z, s.Move.transform.position.z, 3);
        Assert.NotNull(crate.GetComponent<Outline>());
        Assert.Equal(RigidbodyConstraints.FreezeRotation, crate.GetComponent<Rigidbody>().constraints);
        Assert.Equal(1f, s.Hud.SliderHUD.GetComponent<CanvasGroup>().alpha);
        Simulation.Press(KeyCode.W);
        Simulation.Run(0.2f);
        Assert.True(crate.GetComponent<Rigidbody>().velocity.z > 4f);
    }
}
