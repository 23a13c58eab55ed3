// The start: does the engine's part for a slice of the first level (builds it as its scene holds it,
// then presses keys and runs frames) and prints what the scripts do. The save is PlayerPrefs.txt in
// the folder it runs from, so a second start goes on from it; delete that file to start over.
using System;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Holds the scene objects that BuildLevel creates in static fields. Main and the query helpers
/// (Prompt, ArrowTarget, Saved) read them between frames, so BuildLevel must have run through
/// Simulation.Build before any of them is used.
/// </summary>
static class Program
{
    const int GroundLayer = 8;
    static PlayerMovement player;
    static GameObject seed;
    static Material seedMaterial;
    static Transform pivot, checkpoint, door, worldCanvas;

    static void Main()
    {
        // This runs before any PlayerPrefs call and is given the save file's name, so the HasKey
        // test below can see an earlier run's save.
        Simulation.Reset("PlayerPrefs.txt");
        Simulation.SetLayer(GroundLayer, "Ground");
        bool resumed = PlayerPrefs.HasKey("1");
        Say(resumed ? "Starting from the save in PlayerPrefs.txt." : "Starting a new game (no save yet).");
        Simulation.Build(BuildLevel);
        // One frame runs before anything is read, so the scripts' start code has run when the
        // player's position is printed.
        Simulation.Step();
        if (resumed)
        {
            Say($"Player starts at {player.transform.position}, the saved position is {Saved("Position")}");
        }

        // The player starts at (0,1,0) and the seed at (1.5,0.25,0), about 1.68 apart, which is
        // inside the seed's radius-2 trigger range, so a prompt can appear without moving.
        Simulation.Run(0.1f);
        Say($"Prompt over the seed: {Prompt()?.GetComponent<KeyInformation>().keypad.text ?? "none"}");
        Say($"Arrow points at {ArrowTarget()}");
        // RunUntil's result is used as "the condition came true within the limit", so this block
        // is skipped if no lift happens.
        if (Simulation.RunUntil(() => player.isLifting, 3))
        {
            Say($"Seed lifted onto the player's head (isSeedLifted {player.isSeedLifted}, outline {seed.GetComponent<Outline>() != null})");
            Simulation.Run(0.2f);
            Say($"Arrow points at {ArrowTarget()}");
        }
        Simulation.RunUntil(() => Prompt() == null, 3);

        // A resumed run stops here and does not walk or plant again.
        if (resumed)
        {
            Say($"Checkpoint 1 stays activated (PlayerPrefs \"1\" = {PlayerPrefs.GetInt("1")}, latest checkpoint "
                + $"\"{UnityEngine.Object.FindObjectOfType<CheckpointManager>().GetLatestCheckpoint()}\"); standing in it shows "
                + (Prompt() == null ? "no prompt." : "a prompt."));
            Say("Delete PlayerPrefs.txt to start over.");
            return;
        }

        Say("W held: the player walks towards checkpoint 1");
        Simulation.Press(KeyCode.W);
        // The checkpoint's trigger box spans z 8 to 12 in the world, so W is held until the player
        // enters it and its prompt shows.
        Simulation.RunUntil(() => Prompt() != null, 10);
        Simulation.Release(KeyCode.W);
        Simulation.Run(0.1f);
        Say($"Prompt shown at checkpoint 1, {Prompt()?.transform.position}; player at {player.transform.position}");

        Say("E held: planting the seed");
        Simulation.Press(KeyCode.E);
        // The bar is looked up once by its name under the current prompt. If there is no prompt,
        // bar stays null and the wait below ends at once.
        Image bar = Prompt()?.transform.Find("Progress").GetComponent<Image>();
        // This waits until the hold is at least half way, so the glow can be read mid-plant.
        Simulation.RunUntil(() => bar == null || bar.fillAmount >= 0.5f, 5);
        Say($"Progress bar {bar?.fillAmount:0.00}, the seed glows (_Emission {seedMaterial.GetFloat("_Emission"):0.0})");
        Animator animator = player.GetComponent<Animator>();
        // The plant is detected by counting the "Nanem" trigger on the Animator, not by the
        // prompt.
        if (Simulation.RunUntil(() => animator.TriggerCount("Nanem") > 0, 5))
        {
            Say($"Seed planted (plant animation), prompt {(Prompt() == null ? "hidden" : "still up")}; E released");
        }
        // E is let go only after the plant animation was triggered, or after the wait runs out.
        Simulation.Release(KeyCode.E);
        if (Simulation.RunUntil(() => PlayerPrefs.GetInt("1") == 1, 5))
        {
            Say($"Checkpoint 1 activated and saved (CheckpointList \"{PlayerPrefs.GetString("CheckpointList")}\")");
        }
        Simulation.Run(0.5f);
        Say($"Arrow points at {ArrowTarget()}");
        Say($"Saved position {Saved("Position")}, checkpoint {Saved("Checkpoint")}, "
            + $"lifting {PlayerPrefs.GetInt("IsLifting")} \"{PlayerPrefs.GetString("NameObject")}\"");
        Say("Run it again to go on from this save.");
    }

    static void BuildLevel()
    {
        GameObject gm = Obj("GameManager", Vector3.zero, null, "GameManager");
        var sound = gm.AddComponent<SoundManager>();
        // Each clip is 0.4 s of silence; its index in the array is the number the scripts pass to
        // play it.
        sound.audioClips = new[] { Clip("Step 1", 0.4f), Clip("Step 2", 0.4f), Clip("Step 3", 0.4f) };
        sound.musicClip = new[] { Clip("Mountain Wind", 90), Clip("Valley", 120) };
        gm.AddComponent<SaveManager>();
        gm.AddComponent<CheckpointManager>();

        var vcam = Obj("CM vcam1", new Vector3(0, 4, -8)).AddComponent<CinemachineVirtualCamera>();
        vcam.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        GameObject cam = Obj("Main Camera", new Vector3(0, 4, -8), null, "MainCamera");
        cam.transform.rotation = Quaternion.Euler(20, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<ScreenShake>().virtualCamera = vcam;

        Transform canvas = Obj("HUD", Vector3.zero).AddComponent<Canvas>().transform;
        var hud = canvas.gameObject.AddComponent<HUD>();
        hud.ThrowHUD = Rect("ThrowHUD", canvas);
        hud.SlacklineHUD = Rect("SlacklineHUD", canvas);
        hud.SliderHUD = Rect("SliderHUD", canvas);
        hud.failMessageTMP = Rect("FailMessage", canvas).gameObject.AddComponent<TextMeshProUGUI>();
        // Prompt() looks for key prompts among this canvas's direct children.
        worldCanvas = Obj("WorldSpaceCanvas", Vector3.zero).AddComponent<Canvas>().transform;

        // The key prompt: a key cap with its letter, a label and a progress bar.
        GameObject prompt = Simulation.Prefab("KeyBillboardUI");
        prompt.AddComponent<RectTransform>();
        var info = prompt.AddComponent<KeyInformation>();
        info.kpad = Rect("Kpad", prompt.transform).gameObject;
        info.kpad.AddComponent<Image>();
        info.keypad = Rect("Key", info.kpad.transform).gameObject.AddComponent<TextMeshProUGUI>();
        info.textObject = Rect("Text", prompt.transform).gameObject.AddComponent<TextMeshProUGUI>();
        info.keypad.text = "E";
        info.textObject.text = "Hold";
        Rect("Progress", prompt.transform).gameObject.AddComponent<Image>();

        GameObject ground = Obj("Ground", new Vector3(0, -0.5f, 10), null, "Ground");
        ground.layer = GroundLayer;
        // Centred at y -0.5 with height 1, the ground's top is at y 0, and it spans x -15 to 15
        // and z -15 to 35. The door at (-15,0,30) sits on its edge.
        ground.AddComponent<BoxCollider>().size = new Vector3(30, 1, 50);

        seedMaterial = new Material("Seed", "_Emission");
        seed = Obj("Seed", new Vector3(1.5f, 0.25f, 0), null, "Seed");
        seed.AddComponent<MeshRenderer>().sharedMaterial = seedMaterial;
        seed.AddComponent<SphereCollider>().radius = 0.25f;
        var seedRb = seed.AddComponent<Rigidbody>();
        // The seed is a Lift item, which the player lifts over the head.
        seed.AddComponent<CubeBehavior>()._itemType = ItemType.Lift;
        // The trigger range is a child placed at the seed's origin and carries the "Seed" tag too.
        GameObject range = Obj("TriggerRange", Vector3.zero, seed.transform, "Seed");
        var rangeCollider = range.AddComponent<SphereCollider>();
        (rangeCollider.isTrigger, rangeCollider.radius) = (true, 2);
        var boxUI = range.AddComponent<BoxInteractionUI>();
        (boxUI.keyBillboardUIPrefab, boxUI.worldSpaceCanvas) = (prompt, worldCanvas.GetComponent<Canvas>());

        GameObject p = Obj("Player", new Vector3(0, 1, 0), null, "Player");
        p.AddComponent<Rigidbody>();
        p.AddComponent<CapsuleCollider>();
        p.AddComponent<Animator>();
        var anim = p.AddComponent<AnimationCharacter>();
        player = p.AddComponent<PlayerMovement>();
        anim.playerMovement = player;
        p.AddComponent<ProjectileThrow>();
        // TrajectoryPredictor is not added by hand here. It comes with ProjectileThrow through its
        // RequireComponent, which in turn brings the LineRenderer.
        p.GetComponent<TrajectoryPredictor>().hitMarker = Obj("HitMarker", Vector3.zero).transform;
        p.AddComponent<SlacklineScript>();
        var glow = player.shaderPropertyTransition = p.AddComponent<ShaderPropertyTransition>();
        (glow.materialForValue, glow.materialForGradient) = (new Material("Player Value"), new Material("Player Gradient"));
        (player.SaveKey, player.seed, player.seedRb) = ("Gunung 1", seed, seedRb);
        player.itemPointLook = Obj("ItemPointLook", Vector3.zero).transform;
        // These fields are not public, so they are filled by reflection, the way a scene file
        // would fill serialized fields.
        Set(player, "headPoint", Obj("HeadPoint", new Vector3(0, 1.5f, 0), p.transform).transform);
        Set(player, "pushPullPoint", Obj("PushPullPoint", new Vector3(0, 0.5f, 1), p.transform).transform);
        Set(player, "particleEffect", Obj("Dust", Vector3.zero, p.transform).AddComponent<ParticleSystem>());
        Set(player, "animationCharacter", anim);
        Set(player, "groundLayer", (LayerMask)(1 << GroundLayer));

        var actions = ScriptableObject.CreateInstance<InputActionAsset>();
        InputActionMap map = actions.AddActionMap("Player");
        map.AddAction("Move").AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
            .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
        var input = p.AddComponent<PlayerInput>();
        input.actions = actions;
        input.AddActionHandler("Move", player.OnMove);
        // Each button action gets one key or mouse binding and its PlayerMovement handler; Move,
        // above, is the only composite.
        foreach (var (name, path, handler) in new (string, string, Action<InputAction.CallbackContext>)[]
        {
            ("Jump", "<Keyboard>/space", player.OnJump), ("Sprint", "<Keyboard>/leftShift", player.OnSprint),
            ("PickUp", "<Keyboard>/e", player.OnPickUp), ("Grab", "<Keyboard>/f", player.OnGrab),
            ("Throw", "<Mouse>/leftButton", player.OnThrowingPrepare), ("CancelThrow", "<Mouse>/rightButton", player.OnCancleThrowingPrepare),
            ("Drop", "<Keyboard>/q", player.OnDroping),
        })
        {
            map.AddAction(name, InputActionType.Button, path);
            input.AddActionHandler(name, handler);
        }

        checkpoint = Obj("Checkpoint 1", new Vector3(0, 0, 10)).transform;
        var trigger = checkpoint.gameObject.AddComponent<BoxCollider>();
        (trigger.isTrigger, trigger.center, trigger.size) = (true, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4));
        var totem = Obj("Totem", new Vector3(2, 0, 0), checkpoint).AddComponent<Totem>();
        totem.gameObject1 = Part("Ring Top", totem.transform);
        totem.gameObject2 = Part("Ring Bottom", totem.transform);
        totem.core = Part("Core", totem.transform);
        var cp = checkpoint.gameObject.AddComponent<CheckpointTrigger>();
        (cp.checkpointID, cp.playerMovement, cp.animationChar, cp.icosphereSeed) = (1, player, anim, seedMaterial);
        (cp.keyBillboardUIPrefab, cp.worldSpaceCanvas, cp.totem) = (prompt, worldCanvas.GetComponent<Canvas>(), totem);
        cp.surfaceInputModifiers = new[] { Obj("Surface", Vector3.zero, checkpoint).AddComponent<SurfaceInputModifier>() };
        door = Obj("Universe Door", new Vector3(-15, 0, 30)).transform;

        // The arrow rides on the player, 1.2 up and 0.8 ahead, and it is its own pivot.
        GameObject arrow = Obj("NavigatorArrow", new Vector3(0, 1.2f, 0.8f), p.transform);
        var locator = arrow.AddComponent<NavigatorArrowLocator>();
        (locator.pivot, locator.seed, locator.universeDoor) = (pivot = arrow.transform, seed.transform, door);
        locator.checkpoints.Add(checkpoint);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the local values, so localPosition is relative
    /// to the parent. With a null parent the object sits at the root and localPosition is its world
    /// position.
    /// </summary>
    static GameObject Obj(string name, Vector3 localPosition, Transform parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static RectTransform Rect(string name, Transform parent)
    {
        // Creating the object with a RectTransform makes its transform that type, which is why the
        // cast below works.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return (RectTransform)go.transform;
    }

    // A piece of art with a blank material.
    static GameObject Part(string name, Transform parent)
    {
        GameObject go = Obj(name, Vector3.zero, parent);
        // Each part gets its own new material named after it, so changing one part's material
        // leaves the others alone.
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
        return go;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // The clips are mono at 44100 Hz, and the sample count is the length truncated: 0.4 s
        // gives 17640 samples and 90 s gives 3,969,000.
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    // A private serialized field, as the scene file fills it.
    static void Set(object target, string field, object value)
    {
        // The field is looked up on the target's runtime type, public or not. A misspelled name
        // gives null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // The key prompt the scripts have put on the world-space canvas, if any.
    static GameObject Prompt()
    {
        // Only direct children of the world canvas are checked. The last active one is taken,
        // which is the most recently added, or null when none is active.
        return worldCanvas.Cast<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.activeInHierarchy);
    }

    // The candidate nearest to where the arrow's pivot faces.
    static string ArrowTarget()
    {
        float yaw = pivot.eulerAngles.y;
        // Atan2(dx, dz) gives each candidate's bearing in degrees clockwise from +z, the same
        // convention as yaw. DeltaAngle folds the gap into -180..180, and the smallest absolute
        // gap wins. Example from the pivot at (0,2.2,0.8): the checkpoint is at 0°, the door at
        // about -27° and the seed at about 118°, so a yaw of 0 picks the checkpoint.
        Transform target = new[] { seed.transform, checkpoint, door }
            .OrderBy(t => Mathf.Abs(Mathf.DeltaAngle(yaw, Mathf.Atan2(t.position.x - pivot.position.x, t.position.z - pivot.position.z) * Mathf.Rad2Deg)))
            .First();
        return $"{target.name} (yaw {yaw:0}°)";
    }

    static Vector3 Saved(string key)
    {
        // Each key holds three floats under _X, _Y and _Z. Missing keys read as 0, so a position
        // that was never saved prints as (0,0,0).
        return new Vector3(PlayerPrefs.GetFloat(key + "_X"), PlayerPrefs.GetFloat(key + "_Y"), PlayerPrefs.GetFloat(key + "_Z"));
    }

    static void Say(string line)
    {
        // The time is padded to five characters with two decimals, so 1.5 s prints as " 1.50s".
        Console.WriteLine($"[{Time.time,5:0.00}s] {line}");
    }
}
