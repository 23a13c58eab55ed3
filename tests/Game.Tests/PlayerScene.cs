/*
 * Builds the level that the play tests drive. The constructor sets the cutscene flag and the
 * physics layer names, then fills a Simulation.Build builder. That builder creates a GameManager
 * with sounds, save and checkpoint managers, a camera with shake, HUD panels, a key-prompt prefab,
 * ground, a fully wired player, the seed box and the navigator arrow, and it binds input actions
 * to PlayerMovement handlers. Box and Checkpoint read Prompt, Canvas, Move and Arrow, so callers
 * use them from the `more` callback, which runs after those are set, or later. Plays and Hold let
 * a test check sounds and hold keys.
 */
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static EngineTest;

// The level as its scene holds it: GameManager, camera, HUD, arrow, ground and the wired player.
public sealed class PlayerScene
{
    /// <summary>
    /// Handles the tests assert on. Each is assigned inside the builder passed to Simulation.Build,
    /// not directly by the constructor body.
    /// </summary>
    public PlayerMovement Move;
    public Rigidbody Body;
    public Animator Anim;
    public SoundManager Sound;
    public HUD Hud;
    public NavigatorArrowLocator Arrow;
    /// <summary>
    /// Prompt is the key-prompt prefab handed to every box trigger and checkpoint. HitMarker is the
    /// TrajectoryPredictor's landing marker, which the tests read as the aim point.
    /// </summary>
    public GameObject Seed, Prompt, HitMarker;
    public Canvas Canvas;

    /// <summary>
    /// A fixed block: a BoxCollider of the given size and no Rigidbody, so it only moves when code
    /// moves it. A null tag leaves the default tag in place.
    /// </summary>
    public static GameObject Solid(string name, Vector3 at, Vector3 size, string tag = null, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        if (tag != null)
        {
            go.tag = tag;
        }
        go.transform.position = at;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>
    /// A bare RectTransform object used for the HUD panels. No CanvasGroup is added here, although
    /// the tests later read a CanvasGroup off these panels.
    /// </summary>
    static RectTransform Panel(string name)
    {
        return (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
    }

    // Builds the scene around more(); the first start (no "CutscenePlayed") lifts the seed for the player.
    public PlayerScene(Vector3 at, bool firstStart = false, System.Action<PlayerScene> more = null)
    {
        if (!firstStart)
        {
            // Only a normal start marks the cutscene as played. A first start leaves whatever the
            // key already holds.
            PlayerPrefs.SetInt("CutscenePlayed", 1);
        }
        // Layer 8 must match the ground block's layer and the 1 << 8 ground mask given to
        // PlayerMovement. Layers 9 to 11 are used by tests for spawn triggers and for stone and
        // wood surfaces.
        Simulation.SetLayer(8, "Ground");
        Simulation.SetLayer(9, "SpawnPoint");
        Simulation.SetLayer(10, "Stone");
        Simulation.SetLayer(11, "Wood");
        Simulation.Build(() =>
        {
            var manager = new GameObject("GameManager") { tag = "GameManager" };
            Sound = manager.AddComponent<SoundManager>();
            // There are 32 slots, so every index from 0 to 31 that a test passes to Plays exists.
            // Each sound effect is 0.5 s long and the music is 600 s long.
            Sound.audioClips = new AudioClip[32];
            for (int i = 0; i < 32; i++)
            {
                Sound.audioClips[i] = Clip("sfx" + i, 0.5f);
            }
            Sound.musicClip = new[] { Clip("music", 600f) };
            manager.AddComponent<SaveManager>();
            manager.AddComponent<CheckpointManager>();

            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            // The virtual camera gets a Perlin noise component and is handed to the ScreenShake on
            // the main camera.
            var vcam = new GameObject("VCam").AddComponent<CinemachineVirtualCamera>();
            vcam.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            cam.AddComponent<ScreenShake>().virtualCamera = vcam;

            Hud = new GameObject("HUD").AddComponent<HUD>();
            Hud.ThrowHUD = Panel("ThrowHUD");
            Hud.SlacklineHUD = Panel("SlacklineHUD");
            Hud.SliderHUD = Panel("SliderHUD");
            Hud.failMessageTMP = new GameObject("Fail").AddComponent<TextMeshProUGUI>();
            // Every box and checkpoint gets this canvas for its prompt. The tests look for a
            // KeyInformation under it to see whether a prompt is currently shown.
            Canvas = new GameObject("WorldCanvas").AddComponent<Canvas>();

            // The key prompt: a KeyInformation with its key label and a "Progress" bar
            Prompt = Simulation.Prefab("KeyPrompt");
            // kpad is the key cap (an Image) with the "Key" label under it. The "Progress" image
            // is later found by that exact name, so the child names must stay as they are.
            var info = Prompt.AddComponent<KeyInformation>();
            info.kpad = new GameObject("Kpad", typeof(RectTransform));
            info.kpad.AddComponent<Image>();
            info.kpad.transform.SetParent(Prompt.transform);
            info.keypad = new GameObject("Key").AddComponent<TextMeshProUGUI>();
            info.keypad.transform.SetParent(info.kpad.transform);
            info.textObject = new GameObject("Text").AddComponent<TextMeshProUGUI>();
            info.keypad.text = "E";
            info.textObject.text = "Hold";
            info.textObject.transform.SetParent(Prompt.transform);
            new GameObject("Progress").AddComponent<Image>().transform.SetParent(Prompt.transform);

            // A 200 by 200 slab centred at y -0.5 with height 1, so its top surface is y 0.
            Solid("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), "Ground", 8);

            var player = new GameObject("Player") { tag = "Player" };
            player.transform.position = at;
            Body = player.AddComponent<Rigidbody>();
            player.AddComponent<CapsuleCollider>();
            Anim = player.AddComponent<Animator>();
            var animChar = player.AddComponent<AnimationCharacter>();
            player.AddComponent<LineRenderer>();
            HitMarker = new GameObject("HitMarker");
            // The LineRenderer added just above this is the arc line the tests check during
            // aiming.
            player.AddComponent<TrajectoryPredictor>().hitMarker = HitMarker.transform;
            player.AddComponent<ProjectileThrow>();
            player.AddComponent<SlacklineScript>();
            var shader = player.AddComponent<ShaderPropertyTransition>();
            shader.materialForValue = new Material("Value", "_Value", "_Emission");
            shader.materialForGradient = new Material("Gradient", "_Gradient", "_Emission");
            Move = player.AddComponent<PlayerMovement>();
            animChar.playerMovement = Move;
            Move.shaderPropertyTransition = shader;
            Move.itemPointLook = new GameObject("ItemPointLook").transform;
            // Set fills PlayerMovement members by name. These members are not assigned directly
            // like the public ones above.
            Set(Move, "animationCharacter", animChar);
            // 1 << 8 is 256, a mask that selects layer 8 ("Ground") only.
            Set(Move, "groundLayer", (LayerMask)(1 << 8));
            // The head point is 2.6 above the player's origin. P2 expects a lifted stone to settle
            // there.
            Set(Move, "headPoint", Child(player, "HeadPoint", new Vector3(0, 2.6f, 0)).transform);
            Set(Move, "pushPullPoint", Child(player, "PushPullPoint", new Vector3(0, 0.5f, 1.5f)).transform);
            Set(Move, "particleEffect", Child(player, "Dust", Vector3.zero).AddComponent<ParticleSystem>());
            Set(Move, "vfx", Child(player, "VFX", Vector3.zero));

            // The seed is a Lift box at (5, 0.5, 0). It is built with Box before the Arrow exists,
            // which works because Box never touches Arrow.
            Seed = Box("Seed", "Seed", ItemType.Lift, new Vector3(5, 0.5f, 0));
            Move.seed = Seed;
            Move.seedRb = Seed.GetComponent<Rigidbody>();

            Arrow = new GameObject("Arrow").AddComponent<NavigatorArrowLocator>();
            // ArrowYaw reads this pivot's rotation, not the arrow object's own rotation.
            Arrow.pivot = Child(Arrow.gameObject, "Pivot", Vector3.zero).transform;
            Arrow.seed = Seed.transform;

            // The handler names must match the actions created in Actions(). A name that is not in
            // the map would leave that handler unbound.
            var input = player.AddComponent<PlayerInput>();
            input.actions = Actions();
            input.AddActionHandler("Move", Move.OnMove);
            input.AddActionHandler("Jump", Move.OnJump);
            input.AddActionHandler("Sprint", Move.OnSprint);
            input.AddActionHandler("PickUp", Move.OnPickUp);
            input.AddActionHandler("Grab", Move.OnGrab);
            input.AddActionHandler("Throw", Move.OnThrowingPrepare);
            input.AddActionHandler("CancelThrow", Move.OnCancleThrowingPrepare);
            input.AddActionHandler("Drop", Move.OnDroping);
            input.AddActionHandler("UpStair", Move.OnUpStair);
            input.AddActionHandler("DownStair", Move.OnDownStair);
            // Runs last, once every field and the Arrow are set, so the callback can call Box and
            // Checkpoint safely.
            more?.Invoke(this);
        });
    }

    /// <summary>
    /// Builds a single "Player" map. W and S are bound twice, once in the Move composite and once
    /// as UpStair and DownStair, so one key press can reach both handlers.
    /// </summary>
    static InputActionAsset Actions()
    {
        var asset = ScriptableObject.CreateInstance<InputActionAsset>();
        var map = asset.AddActionMap("Player");
        map.AddAction("Move").AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
            .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
        string[] buttons = { "Jump:space", "Sprint:leftShift", "PickUp:e", "Grab:f", "Drop:q", "UpStair:w", "DownStair:s" };
        foreach (string b in buttons)
        {
            // Each entry is "Action:control". For example "Sprint:leftShift" becomes the action
            // "Sprint" bound to "<Keyboard>/leftShift".
            string[] p = b.Split(':');
            map.AddAction(p[0], InputActionType.Button, "<Keyboard>/" + p[1]);
        }
        map.AddAction("Throw", InputActionType.Button, "<Mouse>/leftButton");
        map.AddAction("CancelThrow", InputActionType.Button, "<Mouse>/rightButton");
        return asset;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 local)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        // The position is local to the parent, so Vector3.zero places the child exactly on the
        // parent.
        go.transform.localPosition = local;
        return go;
    }

    // A box as the level holds it: body, collider, CubeBehavior, and its "TriggerRange" prompt trigger.
    public GameObject Box(string name, string tag, ItemType type, Vector3 at)
    {
        // A 1 m cube with a Rigidbody. The TriggerRange child carries the same tag.
        var box = Solid(name, at, Vector3.one, tag);
        box.AddComponent<Rigidbody>();
        box.AddComponent<CubeBehavior>()._itemType = type;
        var range = Child(box, "TriggerRange", Vector3.zero);
        range.tag = tag;
        var trigger = range.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // A 6 × 3 × 6 trigger reaches 3 m to each side horizontally and 1.5 m up and down from the
        // box centre. This range decides when the prompt appears.
        trigger.size = new Vector3(6, 3, 6);
        var ui = range.AddComponent<BoxInteractionUI>();
        // Prompt and Canvas must already be set when Box is called, otherwise the UI gets null
        // references.
        ui.keyBillboardUIPrefab = Prompt;
        ui.worldSpaceCanvas = Canvas;
        return box;
    }

    // A checkpoint with its trigger, seed material, totem and one surface modifier.
    public CheckpointTrigger Checkpoint(int id, Vector3 at)
    {
        // A 3 m trigger cube with no tag. With its centre at y 1.5 it spans y 0 to 3 above the
        // ground.
        var cp = Solid("Checkpoint" + id, at, new Vector3(3, 3, 3));
        cp.GetComponent<BoxCollider>().isTrigger = true;
        var trigger = cp.AddComponent<CheckpointTrigger>();
        trigger.checkpointID = id;
        trigger.playerMovement = Move;
        trigger.animationChar = Move.GetComponent<AnimationCharacter>();
        trigger.icosphereSeed = new Material("Icosphere", "_Emission");
        trigger.keyBillboardUIPrefab = Prompt;
        trigger.worldSpaceCanvas = Canvas;
        var totem = Child(cp, "Totem", Vector3.zero).AddComponent<Totem>();
        totem.gameObject1 = Part(totem.gameObject, "Stone1");
        totem.gameObject2 = Part(totem.gameObject, "Stone2");
        totem.core = Part(totem.gameObject, "Core");
        trigger.totem = totem;
        var surface = Child(cp, "Surface", Vector3.zero).AddComponent<SurfaceInputModifier>();
        surface.totem = totem;
        trigger.surfaceInputModifiers = new[] { surface };
        // Checkpoints join the arrow's list in the order they are created. P6 expects the first
        // unfinished one in this list to be targeted.
        Arrow.checkpoints.Add(cp.transform);
        return trigger;
    }

    static GameObject Part(GameObject parent, string name)
    {
        var go = Child(parent, name, Vector3.zero);
        // Each part gets its own material instance, so changing one stone's properties leaves the
        // others alone.
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(name, "_Gradient", "_Emission");
        return go;
    }

    // Whether SoundManager plays clip index (SFX source) during act: only that clip is left in the list.
    public bool Plays(int index, System.Action act)
    {
        AudioClip[] clips = Sound.audioClips;
        // Swaps in an array of the same length that holds only the wanted clip, so a request for
        // any other index finds null. The SFX source is stopped first so a sound already playing
        // is not counted. The original array is put back afterwards.
        Sound.audioClips = new AudioClip[clips.Length];
        Sound.audioClips[index] = clips[index];
        Sound.sfxSource.Stop();
        act();
        bool played = Sound.sfxSource.isPlaying;
        Sound.audioClips = clips;
        return played;
    }

    // The arrow's heading in degrees (0 = +z, 90 = +x).
    public float ArrowYaw => Arrow.pivot.rotation.eulerAngles.y;

    public static void Hold(KeyCode key, float seconds)
    {
        Simulation.Press(key);
        Simulation.Run(seconds);
        Simulation.Release(key);
        // One more step after the release lets the game see the key going up before the caller
        // asserts anything.
        Simulation.Step();
    }
}
