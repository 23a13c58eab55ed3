/*
 * Drives the scene-flow scripts through the simulated engine. Each test registers scenes whose
 * build callbacks create the objects under test, loads one, advances time with Step, Run or
 * RunUntil, and then checks object state, saved PlayerPrefs and the active build index. Scenes
 * take build indices in the order they are registered, and Active reads that index back. Tests
 * about saved progress call Simulation.Reset twice with the same temp file, so the second run
 * starts from what the first one saved. The helpers keep the objects they build in fields or
 * return values, so the asserts can reach them after the callbacks have run.
 */
using System.IO;
using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenusKit;

public class SceneTests : EngineTest
{
    /// <summary>
    /// Gives the build index of the active scene. Because indices follow registration order, 0 is
    /// the first scene registered; in S1 that is Menu.
    /// </summary>
    static int Active => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Registers scenes with empty builders. They exist only as load targets and take the next
    /// build indices without creating any objects.
    /// </summary>
    static void Scenes(params string[] names)
    {
        foreach (string n in names)
        {
            Simulation.RegisterScene(n, () => { });
        }
    }

    // PlayerMovement only as the data these scripts read; its object stays inactive so it does not run.
    static PlayerMovement PlayerData(Rigidbody body)
    {
        var pm = Add<PlayerMovement>("PlayerData");
        pm.gameObject.SetActive(false);
        // The rigidbody goes into the private _rigidbody field by name, and S3 later reads it back
        // from there to check whether it is kinematic.
        Set(pm, "_rigidbody", body);
        return pm;
    }

    [Fact]
    public void S1_NextSceneLoadsTheNextInBuildOrder()
    {
        NextScene next = null;
        // Menu is registered first and Intro second, so Menu is index 0. The expected index 1
        // after LoadNextScene is therefore Intro. The builder captures the NextScene so the test
        // can call it after loading.
        Simulation.RegisterScene("Menu", () => next = Add<NextScene>());
        Scenes("Intro");
        Simulation.LoadScene("Menu");
        next.LoadNextScene();
        Simulation.Step();
        Assert.Equal(1, Active);
    }

    Transform player;
    GameObject shrine;

    /// <summary>
    /// Builds a gate level: a kinematic, tagged player with a box collider, and a NextLevel trigger
    /// that holds the player, the player's inactive movement data, a target point at z 5 and an
    /// inactive shrine. Gunung 3, 4 and 5 get indices 0, 1 and 2. The helper then runs the level
    /// for 2.1 s.
    /// </summary>
    void Gunung3(bool seedLifted)
    {
        Simulation.RegisterScene("Gunung 3", () =>
        {
            var body = Add<Rigidbody>("Player", "Player");
            body.isKinematic = true;
            body.gameObject.AddComponent<BoxCollider>();
            player = body.transform;
            player.position = new Vector3(0f, 0f, -10f);
            player.rotation = Quaternion.Euler(0f, 90f, 0f);
            var gate = Add<NextLevel>();
            gate.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            (gate.playerTransform, gate.playerMovement, gate.targetPosition) = (player, PlayerData(body), new Vector3(0f, 0f, 5f));
            // The gate reads isSeedLifted from the player data; passing false makes the second S2
            // test expect nothing to happen.
            gate.playerMovement.isSeedLifted = seedLifted;
            gate.objectToActivate = shrine = new GameObject("Shrine");
            shrine.SetActive(false);
        });
        Scenes("Gunung 4", "Gunung 5");
        Simulation.LoadScene("Gunung 3");
        Simulation.Step();
        // The player starts at z -10, away from the trigger, and is moved onto it only after the
        // first step. The overlap therefore begins during the run rather than at load.
        player.position = Vector3.zero;
        Simulation.Run(2.1f);
    }

    [Fact]
    public void S2_NextLevelWalksPlayerOnActivatesLoadsNextLevel()
    {
        // A fresh file for PlayerPrefs. The same file is passed to the second Reset below, so the
        // prefs saved in the first run carry over.
        string file = Path.GetTempFileName();
        Simulation.Reset(file);
        Gunung3(true);
        // Within 2.1 s the player must stand at the target and be turned from yaw 90 to face -180.
        // eulerAngles.y reports 180, and DeltaAngle(180, -180) is 0, so the check passes.
        Assert.Equal(new Vector3(0f, 0f, 5f), player.position);
        Assert.Equal(0f, Mathf.DeltaAngle(player.eulerAngles.y, -180f), 2);
        Assert.True(shrine.activeSelf);
        // Three more seconds bring in Gunung 4 (index 1), with the Activated flag saved as 1.
        Simulation.Run(3f);
        Assert.Equal((1, 1), (Active, PlayerPrefs.GetInt("Activated")));

        // The second run uses the same prefs. With Activated already saved, the same walk onto the
        // trigger is expected to end in Gunung 5 instead.
        Simulation.Reset(file);
        Gunung3(true);
        Assert.Equal("Gunung 5", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void S2_WithoutTheSeedNothingHappens()
    {
        Gunung3(false);
        // Without the seed, even 4 s after stepping onto the trigger the level stays at index 0.
        // The shrine stays off, the player is not moved and no Activated key is written.
        Simulation.Run(4f);
        Assert.Equal((0, false), (Active, shrine.activeSelf));
        Assert.Equal(Vector3.zero, player.position);
        Assert.False(PlayerPrefs.HasKey("Activated"));
    }

    /// <summary>
    /// Builds a CutsceneManager with a 1 s duration, inactive cutscene and camera objects, a
    /// kinematic player and three door transforms on layer 8. It then steps once, so the manager
    /// has acted before the caller asserts. Starting the doors on layer 8 lets S3 see them reset to
    /// 0.
    /// </summary>
    CutsceneManager Cutscene()
    {
        CutsceneManager cm = null;
        Simulation.Build(() =>
        {
            cm = Add<CutsceneManager>();
            cm.cutsceneDuration = 1f;
            cm.cutsceneObject = new GameObject("Cutscene");
            cm.camVcam = new GameObject("Vcam");
            cm.cutsceneObject.SetActive(false);
            cm.camVcam.SetActive(false);
            cm.playerMovement = PlayerData(Add<Rigidbody>("Player"));
            // Made kinematic here so S3 can check that the cutscene ends with the body no longer
            // kinematic.
            cm.playerMovement.SetKinematic(true);
            Transform Door(string n) => new GameObject(n) { layer = 8 }.transform;
            (cm.framePintu, cm.Pintu, cm.Quad) = (Door("Frame"), Door("Door"), Door("Quad"));
        });
        Simulation.Step();
        return cm;
    }

    [Fact]
    public void S3_CutsceneBlocksInputLowersDoorsSavesIsSkippedLater()
    {
        // Same temp-file pattern as S2: the second Cutscene call below sees the prefs written by
        // the first.
        string file = Path.GetTempFileName();
        Simulation.Reset(file);
        CutsceneManager cm = Cutscene();
        Assert.True(cm.playerMovement.isUsingInput);
        Assert.True(cm.cutsceneObject.activeSelf);
        // 1.1 s covers the 1 s cutsceneDuration. Afterwards the input flag is cleared, the
        // cutscene object is hidden, the vcam is shown, the body is freed, every door is on layer
        // 0 and CutscenePlayed is saved.
        Simulation.Run(1.1f);
        Assert.Equal((false, false, true), (cm.playerMovement.isUsingInput, cm.cutsceneObject.activeSelf, cm.camVcam.activeSelf));
        Assert.False(Get<Rigidbody>(cm.playerMovement, "_rigidbody").isKinematic);
        Assert.Equal((0, 0, 0), (cm.framePintu.gameObject.layer, cm.Pintu.gameObject.layer, cm.Quad.gameObject.layer));
        Assert.Equal(1, PlayerPrefs.GetInt("CutscenePlayed"));
        // Three more seconds bring the frame to y -10, where it is switched off, and the door
        // height is saved as Pintu_y.
        Simulation.Run(3f);
        Assert.Equal((-10f, false), (cm.framePintu.position.y, cm.framePintu.gameObject.activeSelf));
        Assert.Equal(-10f, PlayerPrefs.GetFloat("Pintu_y"));

        // With CutscenePlayed saved, the rebuilt scene jumps to the end state after one step. The
        // door sits at the saved -10, all three door objects are off, the vcam is on, the cutscene
        // is off and the input flag is false.
        Simulation.Reset(file);
        cm = Cutscene();
        Assert.Equal(-10f, cm.Pintu.position.y);
        Assert.Equal((false, false, false), (cm.framePintu.gameObject.activeSelf, cm.Pintu.gameObject.activeSelf, cm.Quad.gameObject.activeSelf));
        Assert.Equal((true, false, false), (cm.camVcam.activeSelf, cm.cutsceneObject.activeSelf, cm.playerMovement.isUsingInput));
    }

    [Fact]
    public void S4_CameraCinematicMovesAlongZForItsDurationThenStops()
    {
        CameraCinematic cinematic = null;
        Simulation.Build(() => cinematic = Add<CameraCinematic>());
        cinematic.moveDuration = 2f;
        // After 1 s at speed 2, z is near 2; the window allows for frame timing.
        Simulation.Run(1f);
        Assert.InRange(cinematic.transform.position.z, 1.9f, 2.1f); // moveSpeed 2
        // After 3 s more, well past moveDuration 2, z has stopped near 2 × 2 = 4 instead of
        // reaching 8, and x has not moved.
        Simulation.Run(3f);
        Assert.InRange(cinematic.transform.position.z, 3.95f, 4.05f);
        Assert.Equal(0f, cinematic.transform.position.x);
    }

    [Fact]
    public void S5_IntroSlidesGrowsFillsThenLoadsSceneOne()
    {
        AudioSource aud = null;
        Image back = null, front = null, fill = null;
        CanvasGroup group = null;
        // Three 5 s clips go to aud_1, aud_2 and aud_3. a1 playing at 0.3 s and a3 at the end show
        // that the script switches through them.
        var clips = new[] { Clip("a1", 5f), Clip("a2", 5f), Clip("a3", 5f) };
        Simulation.RegisterScene("Intro", () =>
        {
            // The audio source sits on the MainCamera-tagged camera, and the intro is expected to
            // play through it.
            aud = Add<Camera>("Camera", "MainCamera").gameObject.AddComponent<AudioSource>();
            var intro = Add<AnimationScript>();
            (back, front, fill, group) = (Ui<Image>("Back"), Ui<Image>("Front"), Ui<Image>("Fill"), Ui<CanvasGroup>("Group"));
            back.transform.localPosition = new Vector3(-50f, 0f, 0f);
            front.transform.localPosition = new Vector3(50f, 0f, 0f);
            // Private fields are set by name. Each tuple pairs a field name with its value, boxed
            // as object.
            foreach (var (f, v) in new (string, object)[] { ("back", back), ("front", front), ("additionalImage", fill), ("canvasGroup", group),
                ("width", 100f), ("ease", Ease.Linear), ("aud_1", clips[0]), ("aud_2", clips[1]), ("aud_3", clips[2]) })
            {
                Set(intro, f, v);
            }
        });
        Scenes("Menu");
        Simulation.LoadScene("Intro");
        // At 0.3 s the two images have moved away from their starts at -50 and 50, each between 1
        // and 99 units further out.
        Simulation.Run(0.3f);
        Assert.InRange(back.transform.localPosition.x, -149f, -51f);
        Assert.InRange(front.transform.localPosition.x, 51f, 149f);
        Assert.Equal((clips[0], true), (aud.clip, aud.isPlaying));
        // By 0.5 s back is home at -50 and both images are fully opaque, while fill and group are
        // still at 0.
        Simulation.Run(0.2f);
        Assert.Equal((-50f, 1f, 1f), (back.transform.localPosition.x, back.color.a, front.color.a));
        Assert.Equal((0f, 0f), (fill.fillAmount, group.alpha));

        // the rest waits on real time (Task.Delay)
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // Steps every 3 ms of wall time until Menu (index 1) is active. It gives up after 20 s, so
        // a stuck intro fails the assert below instead of hanging.
        while (Active != 1 && clock.Elapsed.TotalSeconds < 20)
        {
            Simulation.Step();
            Thread.Sleep(3);
        }
        Assert.Equal(1, Active);
        Assert.Same(clips[2], aud.clip);
        // In the end state both images are scaled to the width value 100, front has moved to the
        // asserted point, and group and fill are at 1.
        Assert.Equal((100f, 100f), (back.transform.localScale.x, front.transform.localScale.x));
        Assert.Equal(new Vector3(3591f, -60f, 0f), front.transform.localPosition);
        Assert.Equal((1f, 1f), (group.alpha, fill.fillAmount));
    }

    [Fact]
    public void S6_CreditsClearSaveSlideEachCreditShowFinalImageLoadMenu()
    {
        // Set before the scene loads, so the test can see the credits scene delete the key on its
        // first step.
        PlayerPrefs.SetInt("Activated", 1);
        RectTransform[] credits = null;
        Image final = null;
        Scenes("Menu");
        Simulation.RegisterScene("Credit Screen", () =>
        {
            var cs = Add<CreditScene>();
            credits = new[] { Ui<RectTransform>("C1"), Ui<RectTransform>("C2") };
            final = Ui<Image>("Final");
            final.gameObject.SetActive(false);
            Set(cs, "creditItems", credits);
            Set(cs, "finalImage", final);
        });
        Simulation.LoadScene("Credit Screen");
        Simulation.Step();
        Assert.False(PlayerPrefs.HasKey("Activated"));
        // At 2.5 s the first credit sits at y 0 at full alpha. By 7.5 s it is at y -1080 and faded
        // out, while the second is mid-slide, strictly between 1 and 1079.
        Simulation.Run(2.5f);
        Assert.Equal((0f, 1f), (credits[0].anchoredPosition.y, credits[0].GetComponent<CanvasGroup>().alpha));
        Simulation.Run(5f);
        Assert.Equal((-1080f, 0f), (credits[0].anchoredPosition.y, credits[0].GetComponent<CanvasGroup>().alpha));
        Assert.InRange(credits[1].anchoredPosition.y, 1f, 1079f);
        // RunUntil's result is asserted, so the final image must appear within 7.5 s.
        Assert.True(Simulation.RunUntil(() => final.gameObject.activeSelf, 7.5f));
        Simulation.Run(1.1f);
        // The final image fades fully in within 1.1 s while the credits scene (index 1) is still
        // active. Menu (index 0) then loads within 2.5 s.
        Assert.Equal((1, 1f), (Active, final.GetComponent<CanvasGroup>().alpha));
        Assert.True(Simulation.RunUntil(() => Active == 0, 2.5f));
    }

    [Fact]
    public void S7_BigTreeDissolvesInTurnPlaysParticlesLoadsCredits()
    {
        BigTrees tree = null;
        Material[] m = null;
        ParticleSystem sparks = null;
        Simulation.RegisterScene("Gunung 5", () =>
        {
            tree = Add<BigTrees>();
            // Six separate materials, each with _Scale and _Dissolve; the first asserts show both
            // starting at 1.
            m = System.Array.ConvertAll(new int[6], _ => new Material("Tree", "_Scale", "_Dissolve"));
            (tree.material1, tree.material2, tree.material3, tree.material4, tree.material5, tree.material6) = (m[0], m[1], m[2], m[3], m[4], m[5]);
            tree.particleSystems = new[] { sparks = Add<ParticleSystem>() };
        });
        Scenes("Credit Screen");
        Simulation.LoadScene("Gunung 5");
        Simulation.Step();
        Assert.False(sparks.isPlaying);
        Assert.Equal((1f, 1f), (m[0].GetFloat("_Scale"), m[5].GetFloat("_Dissolve")));
        // The parts go one at a time: 2.1 s after DissolveBigTree, m[0] has scaled to 0 while m[1]
        // is still at 1.
        tree.DissolveBigTree();
        Simulation.Run(2.1f);
        Assert.Equal((0f, 1f), (m[0].GetFloat("_Scale"), m[1].GetFloat("_Scale")));
        // By the time the particles start, m[1] to m[3] are at 0 and m[5]'s _Dissolve is 0, while
        // m[4] still rounds to 1 at one decimal place.
        Assert.True(Simulation.RunUntil(() => sparks.isPlaying, 9.5f));
        Assert.Equal((0f, 0f, 0f, 0f), (m[1].GetFloat("_Scale"), m[2].GetFloat("_Scale"), m[3].GetFloat("_Scale"), m[5].GetFloat("_Dissolve")));
        Assert.Equal(1f, m[4].GetFloat("_Scale"), 1);
        // m[4] reaches 0 within 1.1 s more while Gunung 5 stays active. Credit Screen (index 1)
        // then loads within 8.5 s.
        Simulation.Run(1.1f);
        Assert.Equal(0f, m[4].GetFloat("_Scale"));
        Assert.Equal(0, Active);
        Assert.True(Simulation.RunUntil(() => Active == 1, 8.5f));
    }
}
