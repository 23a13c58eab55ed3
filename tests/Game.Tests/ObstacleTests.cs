/*
 * Builds small scenes of the game's obstacle, platform and effect components in a stepped
 * simulation, then checks positions, rotations, velocities, material values and log messages at
 * chosen times. Each fact builds its scene inside Simulation.Build, moves a player or prop into or
 * out of a trigger zone, and advances time with Step, Run or RunUntil before asserting. Most Run
 * durations end just after a phase of motion. Plate, Storm, Wall and Throw build setups shared by
 * several facts. The two door facts read and write the PlayerPrefs key ObjectPositionY, and that
 * value outlives a single Build.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityInput = UnityEngine.InputSystem.PlayerInput;
using Xunit;

public class ObstacleTests : EngineTest
{
    /// <summary>
    /// A spot far from every zone built here, which sit at or near the origin. Moving a body to Far
    /// and back is how the facts make it leave and re-enter a trigger.
    /// </summary>
    static readonly Vector3 Far = new Vector3(100, 0, 0);

    [Fact]
    public void NinjaWarriorXSpinsTheWayTheLastArrowKeySays()
    {
        NinjaWarriorX spinner = null;
        Simulation.Build(() => spinner = Add<NinjaWarriorX>());
        // With no input the spinner turns so that its forward vector tips downward, below -0.4 in
        // y after 0.3 s.
        Simulation.Run(0.3f);
        Assert.True(spinner.transform.forward.y < -0.4f); // +30° about x
        // A left-arrow tap reverses the spin. The next 0.6 s must carry the forward vector up
        // through level to above 0.4.
        Tap(KeyCode.LeftArrow);
        Simulation.Run(0.6f);
        Assert.True(spinner.transform.forward.y > 0.4f);  // back past the start
        // After DisableUpdate the rotation must freeze completely, so the forward vector is
        // compared for exact equality rather than with a tolerance.
        spinner.DisableUpdate();
        Vector3 held = spinner.transform.forward;
        Simulation.Run(0.5f);
        Assert.Equal(held, spinner.transform.forward);
    }

    [Fact]
    public void NinjaWarriorYStopsAtTheStartAngleAndCarriesThePlayer()
    {
        NinjaWarriorY spinner = null;
        GameObject player = null;
        Simulation.Build(() =>
        {
            spinner = Kit.Box("Spinner", Vector3.zero).AddComponent<NinjaWarriorY>();
            spinner.transform.localScale = new Vector3(4, 1, 4);
            spinner.rotationSpeed = 77f; // frames step past the start angle
            // The player box starts one unit above the 4x4 spinner with a non-kinematic body, so
            // it lands on the spinner.
            player = Kit.Box("Player", new Vector3(0, 1, 0), "Player", body: true, kinematic: false);
        });
        Simulation.Run(1f);
        // Carrying is checked through parenting: after one second the player's parent must be the
        // spinner.
        Assert.Same(spinner.transform, player.transform.parent);
        // The Time.time > 3f clause makes the check skip any early pass through the start angle,
        // so it lands on a real stop within the 5 s budget.
        Assert.True(Simulation.RunUntil(() => Quaternion.Angle(spinner.transform.rotation, Quaternion.identity) < 0.1f && Time.time > 3f, 5f));
        // Taken together, these checks say the spinner rests at identity for at least 2.5 s and
        // has turned more than 10 degrees one second later, so the pause lasts between 2.5 and 3.5
        // s.
        Simulation.Run(2.5f);
        Assert.True(Quaternion.Angle(spinner.transform.rotation, Quaternion.identity) < 0.1f);
        Simulation.Run(1f);
        Assert.True(Quaternion.Angle(spinner.transform.rotation, Quaternion.identity) > 10f);
        // yaw starts at -1, which eulerAngles.y never returns because it lies in 0 to 360, so the
        // first frame always passes.
        float yaw = -1f;
        Simulation.RunUntil(() =>
        {
            float now = spinner.transform.eulerAngles.y;
            // Two equal readings on consecutive frames are allowed only at the start angle. A
            // repeat anywhere else means the spinner stopped at the wrong angle, and the message
            // reports that angle.
            Assert.True(now != yaw || System.Math.Abs(Mathf.DeltaAngle(now, 0f)) < 0.1f, "stopped at " + now);
            yaw = now;
            // Returning false keeps RunUntil going for the full 120 s, so every frame is checked.
            return false;
        }, 120f);
    }

    [Fact]
    public void NinjaWarriorXYGoesUpThenLeftThenBack()
    {
        NinjaWarriorXY xy = null;
        GameObject block = null, player = null;
        Simulation.Build(() =>
        {
            xy = Kit.Box("Zone", Vector3.zero, trigger: true).AddComponent<NinjaWarriorXY>();
            xy.objectToMove = block = new GameObject("Block");
            player = Kit.Box("Player", Far, "Player", body: true);
        });
        // The player is created at Far and moved into the zone only after one Step, so it enters a
        // scene that is already running.
        Simulation.Step();
        player.transform.position = Vector3.zero;
        // Expected path of the block: up to y 50 within 0.6 s, then left to x -15 by about 2.1 s,
        // then back to the origin by about 7.6 s.
        Simulation.Run(0.6f);
        Kit.Near(new Vector3(0, 50, 0), block.transform.position);
        Simulation.Run(1.5f);
        Kit.Near(new Vector3(-15, 50, 0), block.transform.position);
        Simulation.Run(5.5f);
        Kit.Near(Vector3.zero, block.transform.position);
    }

    [Fact]
    public void NinjaWarriorBowlingRollsAndReturns()
    {
        NinjaWarriorBowling bowling = null;
        Transform ball = null;
        GameObject player = null;
        Simulation.Build(() =>
        {
            bowling = Kit.Box("Zone", Vector3.zero, trigger: true).AddComponent<NinjaWarriorBowling>();
            bowling.objectToMove = ball = new GameObject("Ball").transform;
            // A starting yaw of 90 degrees makes the final check meaningful, because the ball must
            // return to this rotation and not to identity.
            ball.rotation = Quaternion.Euler(0, 90, 0);
            bowling.moveDuration = 1f;
            player = Kit.Box("Player", Far, "Player", body: true);
        });
        Simulation.Step();
        player.transform.position = Vector3.zero;
        // For about 2.9 s after entry the ball stays at z 0, so the roll starts after a delay.
        Simulation.Run(2.9f);
        Assert.Equal(0f, ball.position.z);
        // In the next 1.2 s, which covers the 1 s moveDuration, the ball reaches z -90 and turns
        // half a turn about x on top of its starting rotation.
        Simulation.Run(1.2f);
        Assert.Equal(-90f, ball.position.z, 3);
        Assert.True(Quaternion.Angle(ball.rotation, Quaternion.Euler(0, 90, 0) * Quaternion.Euler(180, 0, 0)) < 0.5f);
        // By about 10.2 s after entry it must be back at z 0 with its starting rotation.
        Simulation.Run(6.1f);
        Assert.Equal(0f, ball.position.z, 3);
        Assert.True(Quaternion.Angle(ball.rotation, Quaternion.Euler(0, 90, 0)) < 0.5f);
    }

    [Fact]
    public void NinjaWarriorTrueOrFakeBobsCollapsesAndReturns()
    {
        NinjaWarriorTrueOrFake tile = null;
        Transform step = null;
        Simulation.Build(() =>
        {
            tile = Add<NinjaWarriorTrueOrFake>();
            tile.originalPositionObject = step = new GameObject("Step").transform;
        });
        // The step bobs: it is at y 0.2 after 0.2 s and back at 0 after 0.5 s.
        Simulation.Run(0.2f);
        Assert.Equal(0.2f, step.position.y, 3);
        Simulation.Run(0.3f);
        Assert.Equal(0f, step.position.y, 3);
        // By 5.2 s it has dropped to y -50, and by 12.3 s it must be back at 0.
        Simulation.Run(4.7f);
        Assert.Equal(-50f, step.position.y, 2);
        Simulation.Run(7.1f);
        Assert.Equal(0f, step.position.y, 2);
    }

    [Fact]
    public void NinjaWarriorLastObstacleMovesXThenYThenReturns()
    {
        NinjaWarriorLastObstacle last = null;
        GameObject wall = null, player = null;
        Simulation.Build(() =>
        {
            last = Kit.Box("Zone", Vector3.zero, trigger: true).AddComponent<NinjaWarriorLastObstacle>();
            last.targetObject = wall = new GameObject("Wall");
            player = Kit.Box("Player", Far, "Player", body: true);
        });
        Simulation.Step();
        player.transform.position = Vector3.zero;
        // Expected sequence after entry: x to 50 by 5.1 s, then y down to -80 by 7.2 s, then both
        // back to zero by 14.4 s.
        Simulation.Run(5.1f);
        Kit.Near(new Vector3(50, 0, 0), wall.transform.position);
        Simulation.Run(2.1f);
        Kit.Near(new Vector3(50, -80, 0), wall.transform.position);
        Simulation.Run(7.2f);
        Kit.Near(Vector3.zero, wall.transform.position);
    }

    [Fact]
    public void NinjaWarriorLastObstacleWithoutYGoesStraightBack()
    {
        NinjaWarriorLastObstacle last = null;
        GameObject wall = null, player = null;
        Simulation.Build(() =>
        {
            last = Kit.Box("Zone", Vector3.zero, trigger: true).AddComponent<NinjaWarriorLastObstacle>();
            last.targetObject = wall = new GameObject("Wall");
            // With canMoveY off, the wall must move only along x.
            last.canMoveY = false;
            player = Kit.Box("Player", Far, "Player", body: true);
        });
        Simulation.Step();
        player.transform.position = Vector3.zero;
        var ys = new List<float>();
        // Every frame's y over 13 s is recorded and must be exactly 0, so no vertical motion is
        // allowed even for one frame. The final check shows the x move still returns home in that
        // time.
        Simulation.RunUntil(() => { ys.Add(wall.transform.position.y); return false; }, 13f);
        Assert.All(ys, y => Assert.Equal(0f, y));
        Kit.Near(Vector3.zero, wall.transform.position);
    }

    [Fact]
    public void MoveObjectLiftsUpAndDownForeverAndCarriesSeeds()
    {
        Transform lift = null;
        GameObject seed = null;
        Simulation.Build(() =>
        {
            lift = Kit.Box("Lift", Vector3.zero).transform;
            lift.localScale = new Vector3(4, 1, 4);
            lift.gameObject.AddComponent<MoveObject>().targetTransform = lift;
            // The seed uses tag Seed and a dynamic body, so it falls onto the lift and gets
            // parented to it.
            seed = Kit.Box("Seed", new Vector3(0, 1, 0), "Seed", body: true, kinematic: false);
        });
        Simulation.Run(0.5f);
        Assert.Same(lift, seed.transform.parent);
        Simulation.Run(2.6f);
        // At 3.1 s the lift is at its top, y 13.
        Assert.Equal(13f, lift.position.y, 3);
        // Moving the seed off the lift must leave it unparented once the lift is back down at 0.
        // Its scale must stay at one, so the lift's 4x1x4 scale must not carry over to it.
        seed.transform.position = Far;
        Simulation.Run(5f);
        Assert.Equal(0f, lift.position.y, 3);
        Assert.Null(seed.transform.parent);
        Assert.Equal(Vector3.one, seed.transform.localScale);
        // Five more seconds bring the lift back to 13, which shows that the up and down cycle
        // repeats.
        Simulation.Run(5f);
        Assert.Equal(13f, lift.position.y, 3);
    }

    [Fact]
    public void MoveObjectWithoutTargetLogsAnError()
    {
        Simulation.Build(() => Add<MoveObject>());
        Simulation.Step();
        // The exact message must be in the log after one step when targetTransform is not
        // assigned.
        Assert.True(Kit.Logged("Target Transform is not assigned."));
    }

    [Fact]
    public void MoveDoorRisesSavesAndStartsFromTheSave()
    {
        MoveDoor door = null;
        Transform gate = null;
        Simulation.Build(() =>
        {
            door = Add<MoveDoor>();
            door.objectsToMove = gate = new GameObject("Gate").transform;
        });
        Simulation.Step();
        // On the first step the gate is placed at (47, 30, -67), whatever position it was created
        // at.
        Assert.Equal(new Vector3(47, 30, -67), gate.position);
        // One MoveObject call raises the gate from 30 to 38.5 in about 10 s and saves the new y
        // under ObjectPositionY.
        door.MoveObject();
        Simulation.Run(10.1f);
        Assert.Equal(38.5f, gate.position.y, 3);
        Assert.Equal(38.5f, PlayerPrefs.GetFloat("ObjectPositionY"), 3);
        Transform again = null;
        // A second door built later starts its own gate at the saved 38.5, which shows the saved
        // value is loaded at start.
        Simulation.Build(() => Add<MoveDoor>().objectsToMove = again = new GameObject("Gate2").transform);
        Simulation.Step();
        Assert.Equal(38.5f, again.position.y, 3);
    }

    [Fact]
    public void MoveDoorNeverGoesPastItsTopNorBelowItsBottom()
    {
        // A saved 50 is above the top, so the door must clamp it to 38.5 when it loads.
        PlayerPrefs.SetFloat("ObjectPositionY", 50f);
        MoveDoor door = null;
        Transform gate = null;
        Simulation.Build(() => (door = Add<MoveDoor>()).objectsToMove = gate = new GameObject("Gate").transform);
        Simulation.Step();
        Assert.Equal(38.5f, gate.position.y);
        // Calling MoveObject at the top must not move the gate, and it must log the message
        // checked below.
        door.MoveObject();
        Simulation.Run(11f);
        Assert.Equal(38.5f, gate.position.y);
        Assert.True(Kit.Logged("already at the maximum position"));
        // A saved 10 is below the bottom, so the next door must raise it to 30.
        PlayerPrefs.SetFloat("ObjectPositionY", 10f);
        Simulation.Build(() => Add<MoveDoor>().objectsToMove = gate);
        Simulation.Step();
        Assert.Equal(30f, gate.position.y);
        // ResetPosition writes the bottom value 30 back into the saved key.
        door.ResetPosition();
        Assert.Equal(30f, PlayerPrefs.GetFloat("ObjectPositionY"));
    }

    // A plate under the player, two objects to raise and a wind collider.
    static PressurePlate Plate(out Transform a, out Transform b, out Collider wind)
    {
        PressurePlate plate = null;
        Transform ta = null, tb = null;
        Collider w = null;
        Simulation.Build(() =>
        {
            plate = Kit.Box("Plate", Vector3.zero, trigger: true).AddComponent<PressurePlate>();
            plate.objectsToMove = new[] { ta = new GameObject("A").transform, tb = new GameObject("B").transform };
            plate.windCollider = w = Kit.Box("Wind", new Vector3(0, 50, 0), trigger: true).GetComponent<Collider>();
            // The wind collider starts disabled, so the facts can see whether the plate turns it
            // on.
            w.enabled = false;
            plate.waitTime = 1f;
            plate.targetToDestroy = new GameObject("Door");
        });
        // Values captured by the lambda are copied to the out parameters only afterwards, because
        // C# does not allow out parameters inside a lambda.
        a = ta;
        b = tb;
        wind = w;
        return plate;
    }

    [Fact]
    public void PressurePlateRaisesObjectsOneByOneThenReturnsThem()
    {
        PressurePlate plate = Plate(out Transform a, out Transform b, out Collider wind);
        GameObject player = null;
        Simulation.Build(() => player = Kit.Box("Player", Vector3.zero, "Player", body: true));
        // The objects rise one at a time. After 0.3 s A has left the ground while B is still at 0,
        // and the wind is already on.
        Simulation.Run(0.3f);
        Assert.True(a.position.y > 0f);
        Assert.Equal(0f, b.position.y);
        Assert.True(wind.enabled);
        // By 1.8 s both objects have reached y 2.
        Simulation.Run(1.5f);
        Assert.Equal(2f, a.position.y, 3);
        Assert.Equal(2f, b.position.y, 3);
        // After the player leaves, both objects hold through the 1 s wait and are down within the
        // next 2 s. The wind is turned off again.
        player.transform.position = Far;
        Simulation.Run(1f);
        Assert.Equal(2f, a.position.y, 3);
        Simulation.Run(2f);
        Assert.Equal(0f, a.position.y, 3);
        Assert.Equal(0f, b.position.y, 3);
        Assert.False(wind.enabled);
        player.transform.position = Vector3.zero;
        Simulation.Run(2f);
        // The player is off the plate for only 0.5 s, which is shorter than the 1 s wait, so the
        // objects must never start lowering.
        player.transform.position = Far;
        Simulation.Run(0.5f);
        player.transform.position = Vector3.zero; // back on before the wait ends
        Simulation.Run(3f);
        Assert.Equal(2f, a.position.y, 3);
    }

    [Fact]
    public void PressurePlateKeepsObjectsUpWhileAnythingIsStillOnIt()
    {
        PressurePlate plate = Plate(out Transform a, out Transform b, out Collider wind);
        GameObject player = null;
        Simulation.Build(() =>
        {
            player = Kit.Box("Player", Vector3.zero, "Player", body: true);
            // The crate's tag Preassure also counts as weight on the plate. While the crate stays,
            // the objects and the wind stay up after the player leaves.
            Kit.Box("Crate", new Vector3(0.2f, 0, 0), "Preassure", body: true);
        });
        Simulation.Run(2f);
        player.transform.position = Far;
        Simulation.Run(4f);
        Assert.Equal(2f, a.position.y, 3);
        Assert.Equal(2f, b.position.y, 3);
        Assert.True(wind.enabled);
    }

    [Fact]
    public void PressurePlateWithoutWaitTimeStaysUpAndDestroysTheTarget()
    {
        PressurePlate plate = Plate(out Transform a, out Transform b, out Collider wind);
        // isUseWaitTime is changed after Build, so this fact depends on the flag being read when
        // the plate is stepped on.
        plate.isUseWaitTime = false;
        // Wind starts enabled here to show that this mode turns it off rather than on.
        wind.enabled = true;
        GameObject player = null, door = plate.targetToDestroy;
        Simulation.Build(() => player = Kit.Box("Player", Vector3.zero, "Player", body: true));
        Simulation.Run(2f);
        Assert.False(wind.enabled);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the target
        // was destroyed.
        Assert.True(door == null);
        // In this mode, leaving the plate lowers nothing, even after 5 s.
        player.transform.position = Far;
        Simulation.Run(5f);
        Assert.Equal(2f, a.position.y, 3);
        Assert.Equal(2f, b.position.y, 3);
    }

    [Fact]
    public void PressurePlateLvl2RaisesWhileAPlayerOrStoneIsOn()
    {
        GameObject gate = null, stone = null, player = null;
        Simulation.Build(() =>
        {
            Kit.Box("Plate", Vector3.zero, trigger: true).AddComponent<PressurePlateLvl2>().objectToMove = gate = new GameObject("Gate");
            stone = Kit.Box("Stone", Far, "Batu", body: true);
            player = Kit.Box("Player", Far, "Player", body: true);
        });
        Simulation.Step();
        // The stone alone on the plate raises the gate to y 20 within 2.1 s.
        stone.transform.position = Vector3.zero;
        Simulation.Run(2.1f);
        Assert.Equal(20f, gate.transform.position.y, 3);
        // The player steps on before the stone leaves, so the plate is never empty.
        player.transform.position = Vector3.zero;
        Simulation.Run(0.1f);
        stone.transform.position = Far;
        Simulation.Run(0.5f);
        Assert.Equal(20f, gate.transform.position.y, 3); // the player is still on
        Simulation.Run(1.5f);
        player.transform.position = Far;
        Simulation.Run(1.1f);
        // Once neither the player nor the stone is on the plate, the gate is back at 0 within 1.1
        // s.
        Assert.Equal(0f, gate.transform.position.y, 3);
    }

    [Fact]
    public void TrampolineBouncesThePlayerLessEachTime()
    {
        PlayerMovement player = null;
        Simulation.Build(() =>
        {
            Kit.Box("Trampoline", Vector3.zero).AddComponent<Trampoline>();
            player = Kit.Player(new Vector3(0, 2, 0), kinematic: false);
        });
        var body = player.GetComponent<Rigidbody>();
        // The first bounce sets the upward velocity to exactly 10.
        Assert.True(Simulation.RunUntil(() => body.velocity.y > 5f, 2f));
        Assert.Equal(10f, body.velocity.y, 3);
        Simulation.RunUntil(() => body.velocity.y < 0f, 3f);
        // A second bounce with no landing in between gives 9, one less than the first.
        Assert.True(Simulation.RunUntil(() => body.velocity.y > 5f, 5f));
        Assert.Equal(9f, body.velocity.y, 3);
        // After _isGrounded is set to true on the player, the next bounce is 10 again, so
        // grounding resets the decreasing bounce.
        Set(player, "_isGrounded", true);
        Simulation.RunUntil(() => body.velocity.y < 0f, 3f);
        Assert.True(Simulation.RunUntil(() => body.velocity.y > 5f, 5f));
        Assert.Equal(10f, body.velocity.y, 3);
    }

    [Fact]
    public void LadderLiftsThePlayerThenPushesItForward()
    {
        GameObject player = null;
        Simulation.Build(() =>
        {
            // The ladder is one unit to the side of the player and two units tall, so it overlaps
            // the player at the start.
            Kit.Box("Ladder", new Vector3(1, 0.5f, 0)).AddComponent<Ladder>().transform.localScale = new Vector3(1, 2, 1);
            player = Kit.Box("Player", Vector3.zero, "Player", body: true, kinematic: false);
        });
        var body = player.GetComponent<Rigidbody>();
        Simulation.Run(0.5f);
        // While climbing, gravity is off and the player moves up.
        Assert.False(body.useGravity);
        Assert.True(player.transform.position.y > 0.5f);
        // Gravity comes back on within 4 s, at a height between 4.5 and 6. Over the next 2.5 s the
        // player is pushed forward to about z 4.
        Assert.True(Simulation.RunUntil(() => body.useGravity, 4f));
        Assert.InRange(player.transform.position.y, 4.5f, 6f);
        Simulation.Run(2.5f);
        Assert.InRange(player.transform.position.z, 3.8f, 4.2f);
    }

    [Fact]
    public void WindZoneBlowsThePlayerWhileInside()
    {
        PlayerMovement player = null;
        Simulation.Build(() =>
        {
            player = Kit.Player(Far);
            var zone = Kit.Box("Wind", Vector3.zero, trigger: true).AddComponent<WindZone>();
            // The zone writes into this PlayerMovement, so the fact reads its windForce field
            // rather than the body's velocity.
            zone.playerMovement = player;
        });
        Simulation.Step();
        player.transform.position = Vector3.zero;
        Simulation.Step();
        // Inside the zone windForce is (0, 0, 2). One step after the player leaves, it is back to
        // zero.
        Assert.Equal(new Vector3(0, 0, 2), Get<Vector3>(player, "windForce"));
        player.transform.position = Far;
        Simulation.Step();
        Assert.Equal(Vector3.zero, Get<Vector3>(player, "windForce"));
    }

    // A storm zone around a player that has a PlayerInput.
    static LightningTrigger Storm(out GameObject player, int guaranteed)
    {
        LightningTrigger storm = null;
        GameObject p = null;
        Simulation.Build(() =>
        {
            storm = Kit.Box("Storm", Vector3.zero, trigger: true).AddComponent<LightningTrigger>();
            storm.transform.localScale = new Vector3(40, 40, 40);
            storm.lightningPrefab = Simulation.Prefab("Bolt");
            // With a single guaranteed option, the aimed strike comes on exactly that count of
            // strikes.
            storm.guaranteedHitOptions = new List<int> { guaranteed };
            storm.randomStrikeChance = -1f;
            storm.spawnRadius = 15f;
            // The player starts outside the storm and carries a PlayerInput, whose enabled flag is
            // how the facts see a stun.
            p = Kit.Box("Player", Far, "Player", body: true);
            p.AddComponent<UnityInput>();
        });
        player = p;
        // One step before returning lets the scene start before callers move the player in.
        Simulation.Step();
        return storm;
    }

    [Fact]
    public void LightningStunsThePlayerOnTheGuaranteedStrike()
    {
        // A fixed seed makes the random strike positions repeat from run to run.
        Random.InitState(7);
        Storm(out GameObject player, 3);
        var input = player.GetComponent<UnityInput>();
        player.transform.position = new Vector3(1, 0, 1);
        Simulation.Run(1.05f);
        GameObject bolt = GameObject.Find("Bolt(Clone)");
        Assert.NotNull(bolt);
        // About 1 s after entry the first bolt is at height 10. Its x lies within 15 of the
        // player's x of 1, which gives the band -14 to 16.
        Assert.Equal(10f, bolt.transform.position.y);
        Assert.InRange(bolt.transform.position.x, -14f, 16f);
        Simulation.Run(2f);
        Assert.True(input.enabled); // two strikes fell at random
        Assert.True(Simulation.RunUntil(() => !input.enabled, 0.2f)); // the third is aimed at the player
        // The stun ends within 2.1 s, when input is enabled again.
        Simulation.Run(2.1f);
        Assert.True(input.enabled);
    }

    [Fact]
    public void LightningStopsWhenThePlayerLeaves()
    {
        LightningTrigger storm = Storm(out GameObject player, 10);
        // A 10 s lightningDuration keeps every bolt spawned during this fact in place when the
        // bolts are counted.
        storm.lightningDuration = 10f;
        // Counts the bolt clones by name across every transform in the scene.
        int Bolts() => System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Bolt(Clone)").Length;
        player.transform.position = Vector3.zero;
        Simulation.Run(1.5f);
        Assert.Equal(1, Bolts());
        // After the player leaves, 3 more seconds add no new bolt.
        player.transform.position = Far;
        Simulation.Run(3f);
        Assert.Equal(1, Bolts());
    }

    // A wall of two bricks and the camera that shakes when it breaks.
    static CrackedCollision Wall(out CinemachineBasicMultiChannelPerlin noise)
    {
        CrackedCollision wall = null;
        CinemachineBasicMultiChannelPerlin n = null;
        Simulation.Build(() =>
        {
            var vcam = Add<CinemachineVirtualCamera>("VCam");
            n = vcam.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            // The noise amplitude starts at 0, so any positive value later shows that a shake
            // happened.
            n.m_AmplitudeGain = 0f;
            var cam = Add<Camera>("Camera", "MainCamera");
            cam.gameObject.AddComponent<ScreenShake>().virtualCamera = vcam;
            wall = Add<CrackedCollision>("Wall");
            // The bricks are children of the wall, and the facts inspect the first child.
            Kit.Box("Brick1", new Vector3(0, 0, 0)).transform.SetParent(wall.transform);
            Kit.Box("Brick2", new Vector3(0, 1, 0)).transform.SetParent(wall.transform);
        });
        noise = n;
        return wall;
    }

    static void Throw(string tag, float speed)
    {
        GameObject stone = null;
        Simulation.Build(() => stone = Kit.Box("Stone", new Vector3(-3, 0, 0), tag, body: true, kinematic: false));
        var body = stone.GetComponent<Rigidbody>();
        // With gravity off, the stone flies level along x from three units away toward the wall at
        // the origin.
        body.useGravity = false;
        body.velocity = new Vector3(speed, 0, 0);
    }

    [Fact]
    public void CrackedWallBreaksOnAHardStoneHit()
    {
        CrackedCollision wall = Wall(out CinemachineBasicMultiChannelPerlin noise);
        Throw("Stone", 20f);
        Simulation.Run(0.3f);
        // Within 0.3 s of a hit at 20 units per second, the camera shakes and the first brick gets
        // a non-kinematic Rigidbody.
        Assert.True(noise.m_AmplitudeGain > 0f);
        Transform brick = wall.transform.GetChild(0);
        Assert.False(brick.GetComponent<Rigidbody>().isKinematic);
        // By 5.3 s the brick has lost its collider, and by 7.3 s the wall object itself has been
        // destroyed.
        Simulation.Run(5f);
        Assert.Null(brick.GetComponent<Collider>());
        Simulation.Run(2f);
        Assert.True(wall == null);
    }

    [Fact]
    public void CrackedWallHoldsUnderSoftOrNonStoneHits()
    {
        CrackedCollision wall = Wall(out _);
        // A slow stone at 2 units per second and a fast stone without the Stone tag must both
        // leave the wall whole, and the brick never gets a Rigidbody.
        Throw("Stone", 2f);
        Simulation.Run(2f);
        Throw("Untagged", 20f);
        Simulation.Run(8f);
        Assert.False(wall == null);
        Assert.Null(wall.transform.GetChild(0).GetComponent<Rigidbody>());
    }

    [Fact]
    public void BridgeBendsAwayFromThePlayerAndSpringsBack()
    {
        Transform segment = null, player = null;
        Simulation.Build(() =>
        {
            var bridge = Add<BridgeBendingController>();
            segment = new GameObject("Plank").transform;
            segment.SetParent(bridge.transform);
            bridge.playerTransform = player = new GameObject("Player").transform;
            // The player stands just to the left of the plank's origin.
            player.position = new Vector3(-0.5f, 0, 0);
        });
        Simulation.Run(0.05f);
        // The plank moves right, away from the player, while the bridge stays at x 0, so only the
        // child segment bends.
        Assert.True(segment.position.x > 0.1f);
        Assert.Equal(0f, segment.parent.position.x);
        // With the player far away, the plank springs back to x 0 within 2 s.
        player.position = Far;
        Simulation.Run(2f);
        Assert.Equal(0f, segment.position.x, 2);
    }

    [Fact]
    public void ScreenShakeDiesDownOverItsDuration()
    {
        ScreenShake shake = null;
        CinemachineBasicMultiChannelPerlin noise = null;
        Simulation.Build(() =>
        {
            var vcam = Add<CinemachineVirtualCamera>();
            noise = vcam.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            (shake = Add<ScreenShake>()).virtualCamera = vcam;
        });
        Simulation.Step();
        Assert.Equal(0f, noise.m_AmplitudeGain);
        // The gain jumps to 3 at once, is about 1.5 after 0.5 s and is 0 by 1.1 s, which fits a
        // fall to zero over about 1 s.
        shake.Shake(1f, 3f, 1f);
        Assert.Equal(3f, noise.m_AmplitudeGain);
        Simulation.Run(0.5f);
        Assert.InRange(noise.m_AmplitudeGain, 1.3f, 1.7f);
        Simulation.Run(0.6f);
        Assert.Equal(0f, noise.m_AmplitudeGain);
    }

    [Fact]
    public void ScreenShakeWithoutCameraLogsAnError()
    {
        Simulation.Build(() => Add<ScreenShake>());
        // The error must already be logged after Build, with no Step in between.
        Assert.True(Kit.Logged("Cinemachine Virtual Camera is not assigned."));
    }

    [Fact]
    public void TotemWithIcosphereCoreLightsTheCoreAtStart()
    {
        Renderer core = null;
        Simulation.Build(() =>
        {
            var totem = Add<Totem>();
            totem.isRenderingIcosphereCore = true;
            totem.gameObject1 = Add<MeshRenderer>().gameObject;
            totem.gameObject2 = Add<MeshRenderer>().gameObject;
            totem.core = (core = Add<MeshRenderer>()).gameObject;
            foreach (var g in new[] { totem.gameObject1, totem.gameObject2, totem.core })
            {
                // Each part gets a new material that has _Gradient and _Emission properties.
                g.GetComponent<Renderer>().sharedMaterial = new Material("Totem", "_Gradient", "_Emission");
            }
        });
        Simulation.Run(1.1f);
        // After 1.1 s both of the core's properties have reached 100.
        Assert.Equal(100f, core.material.GetFloat("_Gradient"), 2);
        Assert.Equal(100f, core.material.GetFloat("_Emission"), 2);
    }

    [Fact]
    public void SurfaceInputDissolvesTransitionsAndStartsTheTotem()
    {
        SurfaceInputModifier surface = null;
        Renderer ground = null, grow = null;
        // The transition materials are checked through these references directly, not through a
        // renderer.
        Material value = new Material("Value", "_Value", "_Emission"), gradient = new Material("Gradient", "_Gradient", "_Emission");
        ParticleSystem sparks = null;
        GameObject block = null, core = null;
        Collider wall = null;
        Simulation.Build(() =>
        {
            surface = Add<SurfaceInputModifier>();
            sparks = Add<ParticleSystem>("Sparks");
            sparks.transform.SetParent(surface.transform);
            ground = Add<MeshRenderer>("Ground");
            ground.sharedMaterial = new Material("Ground", "_Dissolve");
            surface.renderers = new[] { ground };
            var transition = Add<ShaderPropertyTransition>();
            transition.materialForValue = value;
            transition.materialForGradient = gradient;
            surface.shaderPropertyTransition = transition;
            wall = Kit.Box("Wall", Far).GetComponent<Collider>();
            // The wall collider starts disabled, and SurfaceInput must enable it immediately.
            wall.enabled = false;
            surface.ColliderActive = wall.gameObject;
            surface.targetRenderer = grow = Add<MeshRenderer>("Grow");
            grow.sharedMaterial = new Material("Grow", "_Scale");
            // _Scale starts at 1, so a later 0 shows that it was driven down.
            grow.sharedMaterial.SetFloat("_Scale", 1f);
            var totem = surface.totem = Add<Totem>();
            totem.gameObject1 = block = Add<MeshRenderer>("Part1").gameObject;
            totem.gameObject2 = Add<MeshRenderer>("Part2").gameObject;
            totem.core = core = Add<MeshRenderer>("Core").gameObject;
            foreach (var part in new[] { block, totem.gameObject2, core })
            {
                part.GetComponent<Renderer>().sharedMaterial = new Material("Totem", "_Gradient", "_Emission");
            }
        });
        Simulation.Step();
        Assert.False(sparks.isPlaying);
        surface.SurfaceInput();
        Assert.True(wall.enabled);
        Simulation.Run(1.05f);
        // One second in, the ground has fully dissolved to 0, the first totem part has risen to y
        // 2 and the core's gradient is at 0.5.
        Assert.Equal(0f, ground.material.GetFloat("_Dissolve"), 3);
        Assert.Equal(2f, block.transform.position.y, 2);
        Assert.Equal(0.5f, core.GetComponent<Renderer>().material.GetFloat("_Gradient"), 3);
        surface.totem.StartMovementAndRotation(); // a second call starts nothing more
        // The part must not pass y 3.01 in the next 1.1 s, so the extra call must not add a second
        // movement.
        Assert.False(Simulation.RunUntil(() => block.transform.position.y > 3.01f, 1.1f));
        Assert.Equal(1f, gradient.GetFloat("_Gradient"));
        Assert.Equal(0f, grow.material.GetFloat("_Scale"), 3);
        // At this point the gradient is at 1 and the scale at 0, but the sparks have not started.
        // They start within the next second, while _Value is at 1.
        Assert.False(sparks.isPlaying);
        Simulation.Run(1f);
        Assert.True(sparks.isPlaying);
        Assert.Equal(1f, value.GetFloat("_Value"));
        Simulation.Run(2.1f);
        // After another 2.1 s, _Value and the gradient material's _Emission are back at 0.
        Assert.Equal(0f, value.GetFloat("_Value"));
        Assert.Equal(0f, gradient.GetFloat("_Emission"));
    }

    [Fact]
    public void ShaderTransitionWithoutRevertStaysLit()
    {
        var value = new Material("Value", "_Value", "_Emission");
        ShaderPropertyTransition transition = null;
        Simulation.Build(() =>
        {
            transition = Add<ShaderPropertyTransition>();
            transition.materialForValue = value;
            transition.materialForGradient = new Material("Gradient", "_Gradient", "_Emission");
        });
        Simulation.Step();
        transition.StartTransitionsWithoutRevert();
        Simulation.Run(6f);
        // Without the revert, _Value is still 1 and _Emission is still 0.5 after 6 s.
        Assert.Equal(1f, value.GetFloat("_Value"));
        Assert.Equal(0.5f, value.GetFloat("_Emission"));
    }
}
