/*
 * Plays the PlayerScene level through simulated keys, mouse, scroll and time, and checks what the
 * player, boxes, checkpoints, arrow, HUD, sounds and saved PlayerPrefs do. Most tests add their
 * level pieces through the scene's callback. They then alternate Press, Release or Tap with Run,
 * Step or RunUntil, and assert on component fields, animator parameters, log lines and stored
 * keys. Waits are sized around the game's holds and fades, such as holding E or F for about 2 s.
 * One test builds only a CheckpointManager, and HitProbe records collision speeds for the
 * slackline test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayingTests : EngineTest
{
    [Fact]
    public void P1_WalksSprintsJumpsClimbsAndFeelsWind()
    {
        // The ladder face sits at z 20.5, which the final walk reaches after the earlier walking
        // and sprinting have carried the player to roughly z 13 to 16.
        var s = new PlayerScene(new Vector3(0, 1, 0), more: p => PlayerScene.Solid("Ladder", new Vector3(0, 3, 21), new Vector3(4, 6, 1), "Ladder"));
        var anim = s.Move.GetComponent<AnimationCharacter>();
        Simulation.Run(0.2f);
        Simulation.Press(KeyCode.W);
        Simulation.Run(1f);
        float walked = s.Body.position.z;
        // One second of walking covers 4 to 5.5 m with Speed at 0.6. A second of sprinting then
        // adds 9 to 10.5 m with Speed at 1.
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
        // Standing on the layer-8 ground, the step sound is expected to use clip index 10.
        Assert.True(s.Plays(10, anim.OnStepSound));

        Tap(KeyCode.Space);
        // A jump fires "Lompat" once. At 0.3 s the player is above y 1.5 with "Is Ground" false,
        // and by 1.8 s "Is Ground" is true again.
        Assert.Equal(1, s.Anim.TriggerCount("Lompat"));
        Simulation.Run(0.3f);
        Assert.True(s.Body.position.y > 1.5f);
        Assert.False(s.Anim.GetBool("Is Ground"));
        Simulation.Run(1.5f);
        Assert.True(s.Anim.GetBool("Is Ground"));

        s.Move.ApplyWindForce(new Vector3(50, 0, 0));
        Simulation.Run(1f);
        // A wind force of 50 along +x, applied for one second, is expected to shift the player
        // only 0.8 to 1.2 m. StopWindForce ends it before the climb.
        Assert.InRange(s.Body.position.x, 0.8f, 1.2f);
        s.Move.StopWindForce();

        Simulation.Press(KeyCode.W);
        Simulation.Run(2f);
        // Walking into the ladder is expected to climb past y 3 within two seconds.
        Assert.True(s.Body.position.y > 3f);
    }

    [Fact]
    public void P2_LiftsAimsAndThrowsAlongTheShownArc()
    {
        GameObject stone = null;
        // The player starts at z -3 and the stone's trigger spans z -1 to 5. Half a second of W
        // brings the player inside it, so a prompt appears under Canvas.
        var s = new PlayerScene(new Vector3(0, 1, -3), more: p => stone = p.Box("Stone", "Stone", ItemType.Lift, new Vector3(0, 1, 2)));
        var line = s.Move.GetComponent<LineRenderer>();
        var body = stone.GetComponent<Rigidbody>();
        Simulation.Press(KeyCode.W);
        Simulation.Run(0.5f);
        Simulation.Release(KeyCode.W);
        Simulation.Run(0.2f);
        var cap = s.Canvas.GetComponentInChildren<KeyInformation>().kpad.transform;
        Simulation.Press(KeyCode.E);
        Simulation.Run(0.6f);
        // After E has been held for 0.6 s, the test expects kpad's local y to be -0.0025, compared
        // to four decimals.
        Assert.Equal(-0.0025f, cap.localPosition.y, 4);
        // This adds 1.5 s more of E, about 2.1 s in all, after which the stone is lifted,
        // kinematic and outlined.
        PlayerScene.Hold(KeyCode.E, 1.5f);
        Assert.DoesNotContain(Simulation.Logs, l => l.StartsWith("Error"));
        Assert.True(s.Move.isLifting);
        Assert.True(body.isKinematic);
        Assert.NotNull(stone.GetComponent<Outline>());
        Simulation.Run(1.5f);
        Assert.Equal(1f, s.Hud.ThrowHUD.GetComponent<CanvasGroup>().alpha);
        // The lifted stone must end within 0.1 of the player's position plus (0, 2.6, 0), which is
        // the head point offset set in PlayerScene.
        Assert.InRange(Vector3.Distance(stone.transform.position, s.Move.transform.position + new Vector3(0, 2.6f, 0)), 0f, 0.1f);

        // The first left click starts aiming: the arc line and the marker appear, and the arc has
        // more than two points.
        Tap(KeyCode.Mouse0);
        Assert.True(line.enabled && s.HitMarker.activeSelf && line.positionCount > 2);
        Vector3 near = s.HitMarker.transform.position;
        // Scrolling by 5 is expected to push the marker more than 1 m further along +z. A one-step
        // mouse delta of 300 on x is expected to swing it more than 1 m toward +x.
        Simulation.SetScroll(5f);
        Simulation.Step();
        Vector3 far = s.HitMarker.transform.position;
        Assert.True(far.z > near.z + 1f);
        Simulation.SetMouseDelta(new Vector2(300, 0));
        Simulation.Step();
        Simulation.SetMouseDelta(Vector2.zero);
        Simulation.Step();
        Vector3 aimed = s.HitMarker.transform.position;
        Assert.True(aimed.x > far.x + 1f);
        // The second left click throws. The stone's centre falls below 0.55, which is its
        // half-size just above ground level 0, within 3 s, and it must land within 0.3 m
        // horizontally of the marker.
        Tap(KeyCode.Mouse0);
        Assert.False(s.Move.isLifting);
        Assert.False(line.enabled || s.HitMarker.activeSelf);
        Assert.False(body.isKinematic);
        Assert.True(Simulation.RunUntil(() => stone.transform.position.y < 0.55f, 3f));
        var landed = stone.transform.position - aimed;
        Assert.InRange(new Vector2(landed.x, landed.z).magnitude, 0f, 0.3f);
    }

    [Fact]
    public void P3_GrabsPushesAndReleasesAControlBox()
    {
        GameObject box = null;
        // The crate is 1.2 m in front of the player. Holding F for 2.05 s sets "Kendalikan Batu",
        // but isHoldingObject only becomes true within the next 2 s.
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
        // Pushing with W for 0.3 s moves the crate from z 1.2 to between 2.3 and 3.
        Assert.InRange(box.transform.position.z, 2.3f, 3f);
        // Tapping F again releases the crate within 2 s. Constraints go back to None, the outline
        // and SliderHUD go away, and the prompt is shown again.
        Tap(KeyCode.F);
        Simulation.Run(2f);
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
        // A first start, so the seed is lifted within 2 s. Checkpoint 1 is 6 m along +z and
        // checkpoint 2 is 10 m along -x.
        var s = new PlayerScene(new Vector3(0, 1, 0), true, p =>
        {
            cp = p.Checkpoint(1, new Vector3(0, 1.5f, 6));
            p.Checkpoint(2, new Vector3(-10, 1.5f, 0));
        });
        Simulation.Step();
        // Before the lift, the arrow points at the seed at (5, 0) from the origin, which is 90°.
        // After the lift it points at checkpoint 1 straight ahead, which is 0°.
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
        // One second into holding E, icosphereSeed's "_Emission" must be between 15 and 25. The
        // hold totals 2.05 s before release.
        Assert.InRange(cp.icosphereSeed.GetFloat("_Emission"), 15f, 25f);
        Simulation.Run(1.05f);
        Simulation.Release(KeyCode.E);
        Simulation.Step();
        Assert.Equal(1, s.Anim.TriggerCount("Nanem"));
        Assert.True(s.Move.staticRB);
        // Planting fires "Nanem" once and sets staticRB. The arrow turns to checkpoint 2 at (-10,
        // 0), which is 270°. Nothing is saved yet.
        Assert.InRange(s.ArrowYaw, 269f, 271f);
        Assert.False(PlayerPrefs.HasKey("1"));
        float y = cp.totem.gameObject1.transform.position.y;
        Simulation.Run(2.2f);
        // About 2.2 s after planting, key "1" holds 1, CheckpointList is "1", and Checkpoint_Z
        // matches the player's z to two decimals.
        Assert.Equal(1, PlayerPrefs.GetInt("1"));
        Assert.Equal("1", PlayerPrefs.GetString("CheckpointList"));
        Assert.Equal(s.Move.transform.position.z, PlayerPrefs.GetFloat("Checkpoint_Z"), 2);
        Simulation.Run(1f);
        // A second later the totem's first stone has risen more than 1 m. After 4 s more, staticRB
        // is cleared.
        Assert.True(cp.totem.gameObject1.transform.position.y > y + 1f);
        Simulation.Run(4f);
        Assert.False(s.Move.staticRB);
    }

    [Fact]
    public void P5_SavesRespawnsAndRestoresAHeldBox()
    {
        // A unique prefs file under the temp folder is used. The same path is passed to Reset
        // again later, so the second world starts over what the first one saved.
        string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
        Simulation.Reset(prefs);
        GameObject crate = null;
        var s = new PlayerScene(new Vector3(0, 1, 0), more: p =>
        {
            // The spawn trigger on layer 9 sits at z 4, the DangerObject spikes at x 20, and the
            // crate at z 4.7, just beyond the spawn trigger.
            PlayerScene.Solid("Spawn", new Vector3(0, 1, 4), new Vector3(2, 3, 1), null, 9).GetComponent<BoxCollider>().isTrigger = true;
            PlayerScene.Solid("Spikes", new Vector3(20, 0.5f, 0), new Vector3(2, 1, 2), "DangerObject");
            crate = p.Box("Crate", "Control", ItemType.Control, new Vector3(0, 0.5f, 4.7f));
        });
        Simulation.Press(KeyCode.W);
        // Walking stops once Position_Z has been saved. Checkpoint_Z then equals the player's z
        // and IsHolding is 0.
        Simulation.RunUntil(() => PlayerPrefs.GetFloat("Position_Z") > 0f, 2f);
        Simulation.Release(KeyCode.W);
        Vector3 saved = s.Move.transform.position;
        Assert.Equal(saved.z, PlayerPrefs.GetFloat("Checkpoint_Z"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsHolding"));
        Simulation.Run(0.5f);

        // On the spikes, the animator is off within 0.5 s. It comes back 1.2 s later, with the
        // player returned to the saved z to three decimals.
        s.Move.transform.position = new Vector3(20, 1.5f, 0);
        Simulation.Run(0.5f);
        Assert.False(s.Anim.enabled);
        Simulation.Run(1.2f);
        Assert.True(s.Anim.enabled);
        Assert.Equal(saved.z, s.Move.transform.position.z, 3);

        // Grabs the crate, then steps out to the origin and back to the saved spot. That re-entry
        // into the spawn trigger saves again, this time with IsHolding 1.
        PlayerScene.Hold(KeyCode.F, 2.05f);
        Simulation.Run(2.1f);
        Assert.True(s.Move.isHoldingObject);
        s.Move.transform.position = new Vector3(0, 1, 0);
        Simulation.Step();
        s.Move.transform.position = saved;
        Simulation.Run(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("IsHolding"));
        // Stores key "1" by hand, the same key that planting checkpoint 1 writes in P4, before the
        // restart.
        PlayerPrefs.SetInt("1", 1);

        Simulation.Reset(prefs);
        // The player is built at z -10, but within 0.6 s the saved position and the hold on the
        // crate are expected to be restored, including the frozen rotation, the outline and the
        // SliderHUD.
        s = new PlayerScene(new Vector3(0, 1, -10), more: p =>
        {
            crate = p.Box("Crate", "Control", ItemType.Control, new Vector3(0, 0.5f, 4.7f));
            p.Checkpoint(1, new Vector3(0, 1.5f, 10));
        });
        Simulation.Run(0.6f);
        Assert.True(s.Move.isHoldingObject);
        Assert.Equal(saved.z, s.Move.transform.position.z, 3);
        Assert.NotNull(crate.GetComponent<Outline>());
        Assert.Equal(RigidbodyConstraints.FreezeRotation, crate.GetComponent<Rigidbody>().constraints);
        Assert.Equal(1f, s.Hud.SliderHUD.GetComponent<CanvasGroup>().alpha);
        Simulation.Press(KeyCode.W);
        Simulation.Run(0.3f);
        Assert.True(crate.transform.position.z > 5.2f); // the restored hold pushes the box
    }

    [Fact]
    public void P6_ArrowPointsAtSeedThenUnfinishedCheckpointThenDoor()
    {
        var s = new PlayerScene(new Vector3(0, 1, 0), true, p =>
        {
            p.Checkpoint(1, new Vector3(-10, 1.5f, -10));
            p.Checkpoint(2, new Vector3(10, 1.5f, -10));
            p.Arrow.universeDoor = PlayerScene.Solid("Door", new Vector3(0, 1, -20), Vector3.one).transform;
            // From the arrow at (0, 0, -10), the seed at (5, 0) lies 5 along x and 10 along z.
            // atan(5/10) is about 26.6°.
            p.Arrow.transform.position = new Vector3(0, 0, -10);
        });
        Simulation.Step();
        Assert.InRange(s.ArrowYaw, 26f, 27f);
        Simulation.Run(2f);
        // With the seed lifted, checkpoint 1 at (-10, -10) lies straight along -x, which is 270°.
        // Completing checkpoint 2 leaves that heading unchanged.
        Assert.InRange(s.ArrowYaw, 269f, 271f);
        s.Arrow.CheckpointCompleted(2);
        Simulation.Step();
        Assert.InRange(s.ArrowYaw, 269f, 271f);
        Tap(KeyCode.Q);
        Simulation.Run(1f);
        Assert.False(s.Move.isLifting);
        // After Q drops the seed just ahead of the player, the arrow points back at it along +z,
        // which is 0°. Completing checkpoint 1 keeps that heading while the seed lies on the
        // ground.
        Assert.InRange(s.ArrowYaw, -1f, 1f);
        s.Arrow.CheckpointCompleted(1);
        Simulation.Step();
        Assert.InRange(s.ArrowYaw, -1f, 1f);
        s.Arrow.SeedEquipped(true);
        Simulation.Step();
        // Once the seed is equipped and no unfinished checkpoint remains, the door at (0, -20)
        // lies straight along -z, which is 180°.
        Assert.InRange(s.ArrowYaw, 179f, 181f);
    }

    [Fact]
    public void P7_BalancesOnTheSlacklineAndFallsPastTheThreshold()
    {
        Slider slider = null;
        HitProbe hits = null;
        var s = new PlayerScene(new Vector3(0, 1.5f, 0), more: p =>
        {
            // The player starts at y 1.5 above a 20 m "Slackline" running along z, whose top is at
            // y 0.5. The difficulty is 1.
            var line = PlayerScene.Solid("Line", new Vector3(0, 0.25f, 0), new Vector3(1, 0.5f, 20), "Slackline");
            hits = line.AddComponent<HitProbe>();
            PlayerScene.Child(line, "Dir", Vector3.zero);
            slider = p.Hud.SlacklineHUD.gameObject.AddComponent<Slider>();
            var ui = p.Hud.gameObject.AddComponent<SlackLine_Ui>();
            ui.balanceSlider = slider;
            ui.slacklineScript = p.Move.GetComponent<SlacklineScript>();
            ui.slacklineScript.slacklineDifficulty = 1f;
            ui.slacklineScript.balanceSlider = slider;
        });
        var slack = s.Move.GetComponent<SlacklineScript>();
        Simulation.Run(1f);
        Assert.True(slack.onSlackline);
        Assert.Equal(1f, s.Hud.SlacklineHUD.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(-2f, slider.minValue);
        float drift = slack.balanceLevel;
        Assert.InRange(System.Math.Abs(drift), 0.1f, 1f);
        Assert.Equal(slider.value, drift);
        // The balance drifts to a magnitude between 0.1 and 1, the slider mirrors it, and the body
        // tilts by balance × 30 degrees. For example, a balance of 0.5 gives a 15° tilt.
        Assert.Equal(drift * 30f, Mathf.DeltaAngle(0, s.Move.transform.eulerAngles.z), 1);
        Simulation.Press(KeyCode.W);
        Simulation.Run(0.5f);
        Simulation.Release(KeyCode.W);
        // Walking with W on the line is expected to carry the player below z -1.
        Assert.True(s.Move.transform.position.z < -1f);

        float before = slack.balanceLevel;
        // A mouse delta of 2 per step against the drift sign first shrinks the balance. It then
        // overshoots past ±2, the slider's range limit, within 3 s, ending with the opposite sign.
        Simulation.SetMouseDelta(new Vector2(-System.Math.Sign(drift) * 2f, 0));
        Simulation.Press(KeyCode.W);
        Simulation.Run(0.2f);
        // While W is held on the line, the body's z velocity is expected to be -2.9, compared to
        // one decimal.
        Assert.Equal(-2.9f, s.Body.velocity.z, 1);
        Assert.True(System.Math.Abs(slack.balanceLevel) < System.Math.Abs(before));
        Assert.True(Simulation.RunUntil(() => System.Math.Abs(slack.balanceLevel) >= 2f, 3f));
        Assert.NotEqual(System.Math.Sign(drift), System.Math.Sign(slack.balanceLevel));
        // "onSlackline = true" is logged only once over the whole ride.
        Assert.Single(Simulation.Logs, l => l == "Log: onSlackline = true");
        Assert.InRange(hits.Hardest, 0f, 1f);
        Simulation.Step();
        // On the frame the balance passes 2, the line has seen a vertical hit of at most 1. The
        // next step zeroes the body's velocity, and the step after that the line records a
        // collision of 9 to 11.
        Assert.Equal(Vector3.zero, s.Body.velocity);
        Simulation.Step();
        Assert.InRange(hits.Hardest, 9f, 11f);
        Simulation.SetMouseDelta(Vector2.zero);
        Simulation.Release(KeyCode.W);

        s.Move.transform.position = new Vector3(5, 1, 0);
        Simulation.Run(1f);
        // Moving off the line to x 5 clears onSlackline and hides the HUD within one second.
        Assert.False(slack.onSlackline);
        Assert.Equal(0f, s.Hud.SlacklineHUD.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void P8_BoxesParachuteFloatResetAndPassTheWall()
    {
        CubeBehavior falling = null, floating = null;
        GameObject splash = null;
        BoxCollider wall = null;
        var s = new PlayerScene(new Vector3(0, 1, 0), more: p =>
        {
            // The falling box starts 10 m up with a parachute child, and the floating box starts
            // at y 5 over the Water-tagged river at x 10. The 0.5 m wall at z 3 crosses the
            // player's path.
            falling = p.Box("Falling", "Cube", ItemType.Control, new Vector3(-10, 10, 0)).GetComponent<CubeBehavior>();
            falling.parachute = PlayerScene.Child(falling.gameObject, "Parachute", Vector3.zero);
            floating = p.Box("Floating", "Cube", ItemType.Control, new Vector3(10, 5, 0)).GetComponent<CubeBehavior>();
            floating.pelampung = PlayerScene.Child(floating.gameObject, "Pelampung", Vector3.zero);
            var river = PlayerScene.Solid("River", new Vector3(10, -0.3f, 0), new Vector3(4, 1, 4), "Water");
            splash = new GameObject("Splash");
            splash.AddComponent<ParticleSystem>().playOnAwake = false;
            river.AddComponent<RiverFlow>().splashVFX = splash;
            wall = PlayerScene.Solid("Wall", new Vector3(0, 1, 3), new Vector3(4, 2, 0.5f)).GetComponent<BoxCollider>();
            wall.gameObject.AddComponent<TransparantWall>();
        });
        var fallingBody = falling.GetComponent<Rigidbody>();
        Simulation.Run(1.5f);
        Assert.True(falling.parachute.activeSelf);
        // After 1.5 s the parachute is shown 1 above the box, to three decimals, and the box sinks
        // at 0.2 to 3.5 m/s.
        Assert.Equal(falling.transform.position.y + 1f, falling.parachute.transform.position.y, 3);
        Assert.InRange(fallingBody.velocity.y, -3.5f, -0.2f);

        // The floating box reaches the water within 3 s and its pelampung appears. It then rises
        // above y 4 within 2 s, with the splash playing at x 10 and a "TemporaryAudio" object
        // present.
        Assert.True(Simulation.RunUntil(() => floating.isInWater, 3f));
        Assert.True(floating.pelampung.activeSelf);
        Assert.True(Simulation.RunUntil(() => floating.transform.position.y > 4f, 2f));
        Assert.True(splash.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(10f, splash.transform.position.x, 1);
        Assert.NotNull(GameObject.Find("TemporaryAudio"));

        Simulation.Press(KeyCode.W);
        Simulation.Run(1f);
        Simulation.Release(KeyCode.W);
        // Walking into the wall turns it into a trigger, and the player passes beyond z 4.
        Assert.True(wall.isTrigger);
        Assert.True(s.Move.transform.position.z > 4f);
        // Putting the floating box inside the wall turns the wall solid again within 0.1 s.
        floating.transform.position = new Vector3(0, 1, 3);
        Simulation.Run(0.1f);
        Assert.False(wall.isTrigger);
    }

    [Fact]
    public void P9_HudPanelsAndFailMessageFadeInAndOut()
    {
        var s = new PlayerScene(new Vector3(0, 1, 0));
        var fail = s.Hud.failMessageTMP;
        Simulation.Step();
        // Each panel is paired with its own toggle. Hidden, it is inactive by 0.6 s. Shown, it is
        // active with alpha between 0.2 and 0.9 at 0.25 s, and fully opaque at 0.55 s.
        foreach (var (panel, toggle) in new (RectTransform, System.Action<bool>)[]
            { (s.Hud.ThrowHUD, s.Hud.ToggleThrowHUD), (s.Hud.SlacklineHUD, s.Hud.ToggleSlacklineHUD), (s.Hud.SliderHUD, s.Hud.ToggleSliderHUD) })
        {
            var group = panel.GetComponent<CanvasGroup>();
            toggle(false);
            Simulation.Run(0.6f);
            Assert.False(panel.gameObject.activeSelf);
            toggle(true);
            Simulation.Run(0.25f);
            Assert.True(panel.gameObject.activeSelf);
            Assert.InRange(group.alpha, 0.2f, 0.9f);
            Simulation.Run(0.3f);
            Assert.Equal(1f, group.alpha);
        }
        // The fail text starts transparent. ToggleFail(true) makes it opaque by 0.6 s, it is still
        // active at 2.6 s, and it is transparent and inactive by 3.2 s.
        fail.color = new Color(1, 1, 1, 0);
        s.Hud.ToggleFail(true);
        Simulation.Run(0.6f);
        Assert.Equal(1f, fail.color.a);
        Simulation.Run(2f);
        Assert.True(fail.gameObject.activeSelf);
        Simulation.Run(0.6f);
        Assert.Equal(0f, fail.color.a);
        Assert.False(fail.gameObject.activeSelf);
    }

    [Fact]
    public void NoJumpOrSprintWhileLiftingNorJumpInTheAir()
    {
        // A first start, so the seed is lifted by 2 s. While it is lifted, Space does nothing, and
        // Shift leaves Speed at 0.5 instead of sprinting.
        var s = new PlayerScene(new Vector3(0, 1, 0), true);
        Simulation.Run(2f);
        Assert.True(s.Move.isLifting);
        Tap(KeyCode.Space);
        Simulation.Press(KeyCode.LeftShift);
        Simulation.Press(KeyCode.W);
        Simulation.Run(0.5f);
        Assert.Equal(0, s.Anim.TriggerCount("Lompat"));
        Assert.Equal(0.5f, s.Anim.GetFloat("Speed"));
        Simulation.Release(KeyCode.W);
        Simulation.Release(KeyCode.LeftShift);
        Tap(KeyCode.Q);
        Simulation.Run(1f);
        // After Q drops the seed, one jump goes through. A second Space 0.2 s later, while still
        // in the air, must not fire "Lompat" again.
        Tap(KeyCode.Space);
        Simulation.Run(0.2f);
        Tap(KeyCode.Space);
        Assert.Equal(1, s.Anim.TriggerCount("Lompat"));
    }

    [Fact]
    public void StepSoundsFollowTheSurfaceAndFallSoundWaits()
    {
        // The player stands on a layer-10 ("Stone") slab at the origin. A layer-11 ("Wood") slab
        // is at x 10.
        var s = new PlayerScene(new Vector3(0, 1.5f, 0), more: p =>
        {
            PlayerScene.Solid("Rock", new Vector3(0, 0.25f, 0), new Vector3(4, 0.5f, 4), null, 10);
            PlayerScene.Solid("Planks", new Vector3(10, 0.25f, 0), new Vector3(4, 0.5f, 4), null, 11);
        });
        var anim = s.Move.GetComponent<AnimationCharacter>();
        Simulation.Run(0.2f);
        // Step clip 28 is expected on stone and 29 on wood. Jump uses 20, and fall uses 21 half a
        // second after the move.
        Assert.True(s.Plays(28, anim.OnStepSound));
        s.Move.transform.position = new Vector3(10, 2, 0);
        Simulation.Run(0.5f);
        Assert.True(s.Plays(29, anim.OnStepSound));
        Assert.True(s.Plays(20, anim.JumpSound));
        Assert.True(s.Plays(21, anim.FallSound));
        Simulation.Run(1f);
        // A second later, with the player standing on the planks, FallSound is expected to stay
        // silent.
        Assert.False(s.Plays(21, anim.FallSound));
    }

    [Fact]
    public void FreshSeedLandsAtTheMarkerThoughItsDragChangesInTheFall()
    {
        var s = new PlayerScene(new Vector3(0, 1, 0), true);
        Simulation.Run(2f);
        // The seed starts with zero drag. One tap reads the marker and the next throws.
        Assert.Equal(0f, s.Move.seedRb.drag);
        Tap(KeyCode.Mouse0);
        Vector3 aimed = s.HitMarker.transform.position;
        Tap(KeyCode.Mouse0);
        Assert.True(Simulation.RunUntil(() => s.Seed.transform.position.y < 0.55f, 3f));
        var landed = s.Seed.transform.position - aimed;
        Assert.InRange(new Vector2(landed.x, landed.z).magnitude, 0f, 0.3f);
        Simulation.Run(1f);
        landed = s.Seed.transform.position - aimed;
        // The seed lands within 0.3 m of the marker, and a second later it is still there, with
        // speed below 0.01.
        Assert.InRange(s.Move.seedRb.velocity.magnitude, 0f, 0.01f);
        Assert.InRange(new Vector2(landed.x, landed.z).magnitude, 0f, 0.3f);
    }

    [Fact]
    public void AimCancelsAndDropPutsTheSeedDown()
    {
        GameObject stone = null;
        // The stone starts 20 m behind the player, out of range during the seed lift. It is then
        // moved to z -2.
        var s = new PlayerScene(new Vector3(0, 1, 0), true, p => stone = p.Box("Stone", "Stone", ItemType.Lift, new Vector3(0, 0.5f, -20)));
        var line = s.Move.GetComponent<LineRenderer>();
        Simulation.Run(2f);
        stone.transform.position = new Vector3(0, 0.5f, -2);
        Tap(KeyCode.Mouse0);
        Assert.True(line.enabled && s.HitMarker.activeSelf);
        // The right click cancels the aim, so the line and marker go away, but the seed stays
        // lifted.
        Tap(KeyCode.Mouse1);
        Assert.False(line.enabled || s.HitMarker.activeSelf);
        Assert.True(s.Move.isLifting);
        Tap(KeyCode.Q);
        Simulation.Run(0.6f);
        // Within 0.6 s of Q, both lift flags are off, the seed body is dynamic, the outline and
        // ThrowHUD are gone, and the seed lies 1 to 2 m ahead.
        Assert.False(s.Move.isLifting || s.Move.isSeedLifted);
        Assert.False(s.Move.seedRb.isKinematic);
        Assert.Null(s.Seed.GetComponent<Outline>());
        Assert.Equal(0f, s.Hud.ThrowHUD.GetComponent<CanvasGroup>().alpha);
        Assert.InRange(s.Seed.transform.position.z, 1f, 2f);
        Assert.NotNull(s.Canvas.GetComponentInChildren<KeyInformation>());
        Assert.DoesNotContain(Simulation.Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ControlBoxInWaterCannotBeGrabbed()
    {
        CubeBehavior box = null;
        var s = new PlayerScene(new Vector3(0, 1, 0), more: p =>
        {
            // A Water-tagged trigger sits over a riverbed slab whose top is at y 0.5. The crate
            // drops into it from y 3 with boxColliderDepth 1.
            PlayerScene.Solid("Pond", new Vector3(0, 0.5f, 2), new Vector3(4, 1, 4), "Water").GetComponent<BoxCollider>().isTrigger = true;
            PlayerScene.Solid("Riverbed", new Vector3(0, 0.25f, 2), new Vector3(4, 0.5f, 4));
            box = p.Box("Crate", "Control", ItemType.Control, new Vector3(0, 3, 2)).GetComponent<CubeBehavior>();
            box.boxColliderDepth = 1f;
        });
        Simulation.Run(1.5f);
        Assert.True(box.isInWater);
        PlayerScene.Hold(KeyCode.F, 2.05f);
        Simulation.Run(2.5f);
        // Once isInWater is set, holding F and waiting must not start a hold, set "Kendalikan
        // Batu" or add an outline.
        Assert.False(s.Move.isHoldingObject);
        Assert.False(s.Anim.GetBool("Kendalikan Batu"));
        Assert.Null(box.GetComponent<Outline>());
    }

    [Fact]
    public void CheckpointWithoutTheSeedFailsAndSavesNothing()
    {
        CheckpointTrigger cp = null;
        // A normal start, so the seed is not lifted. The checkpoint's 3 m cube spans z -0.5 to
        // 2.5, so the player at the origin is already inside it.
        var s = new PlayerScene(new Vector3(0, 1, 0), more: p => cp = p.Checkpoint(1, new Vector3(0, 1.5f, 1)));
        Simulation.Run(0.2f);
        var bar = s.Canvas.GetComponentInChildren<KeyInformation>().transform.Find("Progress").GetComponent<Image>();
        // Holding E for 2.05 s is expected to play clip 31 and turn the Progress bar to (0.8, 0.1,
        // 0.1).
        Assert.True(s.Plays(31, () => PlayerScene.Hold(KeyCode.E, 2.05f)));
        Assert.Equal(new Color(0.8f, 0.1f, 0.1f), bar.color);
        Simulation.Run(0.5f);
        Assert.True(s.Hud.failMessageTMP.gameObject.activeSelf);
        Assert.Equal(1f, s.Hud.failMessageTMP.color.a);
        Simulation.Run(3f);
        // Three seconds after the fail message, nothing has been saved, staticRB is off, "Nanem"
        // never fired, and the prompt is gone.
        Assert.False(PlayerPrefs.HasKey("1") || PlayerPrefs.HasKey("CheckpointList"));
        Assert.False(s.Move.staticRB);
        Assert.Equal(0, s.Anim.TriggerCount("Nanem"));
        Assert.Null(s.Canvas.GetComponentInChildren<KeyInformation>());
    }

    [Fact]
    public void CheckpointManagerKeepsTheLatestTwenty()
    {
        CheckpointManager manager = null;
        // Builds a world that holds only a CheckpointManager.
        Simulation.Build(() => manager = Add<CheckpointManager>());
        Simulation.Step();
        for (int id = 1; id <= 21; id++)
        {
            PlayerPrefs.SetInt(id.ToString(), 1);
            manager.RegisterCheckpoint(id.ToString());
        }
        // After ids 1 to 21, registering "21" again must not add a second entry.
        manager.RegisterCheckpoint("21");
        Assert.False(PlayerPrefs.HasKey("1"));
        Assert.Equal(1, PlayerPrefs.GetInt("2"));
        // Keeping 20 entries drops "1" and deletes its key. Range(2, 20) yields 2 through 21, so
        // the list is "2,…,21".
        Assert.Equal(string.Join(",", System.Linq.Enumerable.Range(2, 20)), PlayerPrefs.GetString("CheckpointList"));
        // A fresh manager is expected to continue from the stored list, so registering "22" drops
        // "2".
        Simulation.Build(() => manager = Add<CheckpointManager>());
        Simulation.Step();
        manager.RegisterCheckpoint("22");
        Assert.False(PlayerPrefs.HasKey("2"));
        Assert.Equal("22", manager.GetLatestCheckpoint());
    }

    [Fact]
    public void CheckpointFiveRaisesTheDoorAndRemembersIt()
    {
        MoveDoor door = null;
        var s = new PlayerScene(new Vector3(0, 1, 0), true, p =>
        {
            // Checkpoint 5 gets a MoveDoor with a Gate child and a 1 s move.
            door = p.Checkpoint(5, new Vector3(0, 1.5f, 1)).moveDoor = new GameObject("Door").AddComponent<MoveDoor>();
            door.objectsToMove = PlayerScene.Child(door.gameObject, "Gate", Vector3.zero).transform;
            door.moveDuration = 1f;
        });
        Simulation.Run(2f);
        PlayerScene.Hold(KeyCode.E, 2.05f);
        Simulation.Run(3.5f);
        // 3.5 s after the hold, the gate is expected at y 38.5 to two decimals, with "5_DoorMoved"
        // and "5" stored.
        Assert.Equal(38.5f, door.objectsToMove.position.y, 2);
        Assert.Equal(1, PlayerPrefs.GetInt("5_DoorMoved"));
        Assert.Equal(1, PlayerPrefs.GetInt("5"));
    }

    [Fact]
    public void CheckpointActivatesOnceThoughEIsHeldOn()
    {
        new PlayerScene(new Vector3(0, 1, 0), true, p => p.Checkpoint(1, new Vector3(0, 1.5f, 1)));
        Simulation.Run(2f);
        // E is held for 5 s, then 4 s more pass. The surface modifier's log line must appear
        // exactly once.
        PlayerScene.Hold(KeyCode.E, 5f);
        Simulation.Run(4f);
        Assert.Single(Simulation.Logs, "Log: Called SurfaceInput on: Surface");
    }

    [Fact]
    public void PickUpAndGrabWithNoBoxInRangeDoNothing()
    {
        var s = new PlayerScene(new Vector3(0, 1, 0));
        // The seed's 6 m trigger spans x 2 to 8, so the player at x 0 has no box in range.
        Simulation.Run(0.2f);
        Tap(KeyCode.E);
        Tap(KeyCode.F);
        Simulation.Run(0.2f);
        Assert.False(s.Move.isLifting || s.Move.isHoldingObject);
        Assert.DoesNotContain(Simulation.Logs, l => l.StartsWith("Error"));
    }
}

// Keeps the hardest vertical hit the physics reports on its object.
sealed class HitProbe : MonoBehaviour
{
    /// <summary>
    /// The largest vertical relative speed seen in any collision so far. It starts at 0 and never
    /// decreases.
    /// </summary>
    public float Hardest;

    /// <summary>
    /// Runs for every contact on each physics step and keeps the maximum of the absolute relative y
    /// velocity.
    /// </summary>
    void OnCollisionStay(Collision c) => Hardest = System.Math.Max(Hardest, System.Math.Abs(c.relativeVelocity.y));

}
