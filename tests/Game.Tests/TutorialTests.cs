/*
 * Exercises the on-screen key hints, world-space key prompts, trigger-driven panels and a custom
 * input composite. The tests press and release simulated keys, move a player collider and advance
 * time. Up and Down are shared sprites compared by reference, so each check shows which sprite a
 * component assigned, and Half is the half-alpha text colour of a pressed key. Prompts builds the
 * prefab and manager that the two prompt tests spawn from.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : EngineTest
{
    static readonly Color Half = new Color(1, 1, 1, 0.5f);
    static readonly Sprite Up = new Sprite { name = "up" }, Down = new Sprite { name = "down" };

    static Image Img(string name) => Add<Image>(name);

    static TextMeshProUGUI Txt(string name) => Add<TextMeshProUGUI>(name);

    [Fact]
    public void TutorialPanelsFollowTheKeysPressed()
    {
        MovementTutorialPanel move = null;
        SpacebarTutorialPanel space = null;
        ShiftStatusKey shift = null;
        EKeyTutorialPanel e = null;
        FKeyTutorial f = null;
        RectTransform q = null;
        Simulation.Build(() =>
        {
            move = Add<MovementTutorialPanel>();
            move.movementKeys = new[] { Txt("A"), Txt("W"), Txt("S"), Txt("D") };
            move.keyImages = new[] { Img("A"), Img("W"), Img("S"), Img("D") };
            // Slots follow A, W, S, D, so index 1 is W, the key pressed below.
            move.defaultSprites = new[] { Up, Up, Up, Up };
            move.pressedSprites = new[] { Down, Down, Down, Down };
            space = Add<SpacebarTutorialPanel>();
            (space.spaceKeyImage, space.defaultSprite, space.pressedSprite) = (Img("Space"), Up, Down);
            shift = Add<ShiftStatusKey>();
            (shift.shiftKeyImage, shift.defaultSprite, shift.pressedSprite) = (Img("Shift"), Up, Down);
            e = Add<EKeyTutorialPanel>();
            (e.eKeyImage, e.eKeyText, e.defaultSprite, e.pressedSprite) = (Img("E"), Txt("E"), Up, Down);
            f = Add<FKeyTutorial>();
            (f.fKeyImage, f.fKeyText, f.defaultSprite, f.pressedSprite) = (Img("F"), Txt("F"), Up, Down);
            var mass = Add<ButtonMassAnimatorEffect>();
            q = new GameObject("Q", typeof(RectTransform)).GetComponent<RectTransform>();
            q.gameObject.AddComponent<Image>();
            mass.keyCodes = new[] { KeyCode.Q };
            mass.rectTransforms = new[] { q };
        });
        Simulation.Step();
        Assert.Same(Up, move.keyImages[1].sprite);
        foreach (var k in new[] { KeyCode.W, KeyCode.Space, KeyCode.LeftShift, KeyCode.E, KeyCode.F, KeyCode.Q })
        {
            // Every hint key is pressed before the same run.
            Simulation.Press(k);
        }
        Simulation.Run(0.3f);
        // Only W's slot switches to the pressed sprite and half-alpha text; A, at index 0, stays
        // up.
        Assert.Same(Down, move.keyImages[1].sprite);
        Assert.Same(Up, move.keyImages[0].sprite);
        Assert.Equal(Half, move.movementKeys[1].color);
        Assert.Same(Down, space.spaceKeyImage.sprite);
        Assert.Same(Down, shift.shiftKeyImage.sprite);
        Assert.Same(Down, e.eKeyImage.sprite);
        Assert.Equal(Half, e.eKeyText.color);
        Assert.Same(Down, f.fKeyImage.sprite);
        Assert.Equal(Half, f.fKeyText.color);
        // Q's cap drops to local y 2.5 and is tinted while held, then returns to 9 and white on
        // release.
        Assert.Equal(2.5f, q.localPosition.y, 3);
        Assert.Equal(new Color(0.702f, 0.702f, 0.702f, 1f), q.GetComponent<Image>().color);
        foreach (var k in new[] { KeyCode.W, KeyCode.Space, KeyCode.LeftShift, KeyCode.E, KeyCode.F, KeyCode.Q })
        {
            Simulation.Release(k);
        }
        Simulation.Run(0.3f);
        Assert.Same(Up, move.keyImages[1].sprite);
        Assert.Equal(Color.white, move.movementKeys[1].color);
        Assert.Same(Up, space.spaceKeyImage.sprite);
        Assert.Same(Up, shift.shiftKeyImage.sprite);
        Assert.Same(Up, e.eKeyImage.sprite);
        Assert.Equal(Color.white, f.fKeyText.color);
        Assert.Equal(9f, q.localPosition.y, 3);
        Assert.Equal(Color.white, q.GetComponent<Image>().color);
        move.SetKeyText(1, "i");
        Assert.Equal("i", move.movementKeys[1].text);
        Simulation.Press(KeyCode.I);
        Simulation.Step();
        Assert.Same(Down, move.keyImages[1].sprite);
    }

    [Fact]
    public void ButtonMassAnimatorWithUnpairedArraysLogsAndAnimatesNothing()
    {
        RectTransform q = null;
        Simulation.Build(() =>
        {
            var mass = Add<ButtonMassAnimatorEffect>();
            q = new GameObject("Q", typeof(RectTransform)).GetComponent<RectTransform>();
            q.gameObject.AddComponent<Image>();
            // Two keys but one rect: the mismatch is logged and Q stays at y 0 even while pressed.
            mass.keyCodes = new[] { KeyCode.Q, KeyCode.R };
            mass.rectTransforms = new[] { q };
        });
        Simulation.Press(KeyCode.Q);
        Simulation.Run(0.5f);
        Assert.True(Kit.Logged("must be of the same length"));
        Assert.Equal(0f, q.localPosition.y);
    }

    // A prompt prefab: key cap, text, progress bar, billboard.
    static BillboardUIManager Prompts(out Camera cam)
    {
        BillboardUIManager manager = null;
        // The camera goes through a local because a lambda can't assign an out parameter; it is
        // copied to cam after Build returns.
        Camera c = null;
        Simulation.Build(() =>
        {
            GameObject prefab = Simulation.Prefab("Prompt");
            var info = prefab.AddComponent<KeyInformation>();
            info.kpad = new GameObject("Pad", typeof(RectTransform));
            info.kpad.AddComponent<Image>();
            info.keypad = new GameObject("Key").AddComponent<TextMeshProUGUI>();
            info.textObject = new GameObject("Text").AddComponent<TextMeshProUGUI>();
            var progress = new GameObject("Progress");
            progress.AddComponent<Image>();
            foreach (var part in new[] { info.kpad, info.keypad.gameObject, info.textObject.gameObject, progress })
            {
                // Parenting every part under the prefab lets the tests find Progress by name and
                // reach the KeyInformation parts in each spawned copy.
                part.transform.SetParent(prefab.transform);
            }
            prefab.AddComponent<BillboardUI>();
            manager = Add<BillboardUIManager>();
            manager.keyBillboardUIPrefab = prefab;
            manager.worldSpaceCanvas = Add<Canvas>();
            c = Add<Camera>("Camera", "MainCamera");
            // Turned 90° so the facing check has a direction other than the default to match.
            c.transform.rotation = Quaternion.Euler(0, 90, 0);
        });
        cam = c;
        return manager;
    }

    [Fact]
    public void BillboardPromptShowsKeyAndTextFillsHidesAndDissolves()
    {
        BillboardUIManager manager = Prompts(out Camera cam);
        // The prompt shows the key's name and the text, and sits 2 units above the spawn point (1,
        // 0, 0).
        manager.SpawnBillboardUI(new Vector3(1, 0, 0), KeyCode.E, "Lift");
        var prompt = manager.worldSpaceCanvas.GetComponentInChildren<KeyInformation>();
        Assert.Equal("E", prompt.keypad.text);
        Assert.Equal("Lift", prompt.textObject.text);
        Kit.Near(new Vector3(1, 2, 0), prompt.transform.position);
        Simulation.Step();
        // After one step the billboard faces along the camera's forward.
        Kit.Near(cam.transform.forward, prompt.transform.forward);
        var bar = prompt.transform.Find("Progress").GetComponent<Image>();
        // Half of a 1 s fill gives about 0.5. ResetProgressBar zeroes it and also stops the fill,
        // since a further second leaves it at 0.
        manager.StartFillProgressBar(1f);
        Simulation.Run(0.5f);
        Assert.InRange(bar.fillAmount, 0.4f, 0.6f);
        manager.ResetProgressBar();
        Simulation.Run(1f);
        Assert.Equal(0f, bar.fillAmount);
        manager.StartFillProgressBar(1f);
        // A completed fill hides the prompt.
        Simulation.Run(1.1f);
        Assert.Equal(1f, bar.fillAmount);
        Assert.False(prompt.gameObject.activeSelf);
        // The dissolve fades the CanvasGroup over about a second and then destroys the prompt; a
        // new spawn afterwards still works.
        manager.DissolveBillboardUI();
        Simulation.Run(0.5f);
        Assert.InRange(prompt.GetComponent<CanvasGroup>().alpha, 0.01f, 0.99f);
        Simulation.Run(0.6f);
        Assert.True(prompt == null);
        manager.SpawnBillboardUI(Vector3.zero, KeyCode.F, "Grab");
        Assert.Equal("F", manager.worldSpaceCanvas.GetComponentInChildren<KeyInformation>().keypad.text);
    }

    [Fact]
    public void KeyCapSinksWhileItsKeyIsPressed()
    {
        BillboardUIManager manager = Prompts(out _);
        manager.SpawnBillboardUI(Vector3.zero, KeyCode.R, "Rotate");
        var prompt = manager.worldSpaceCanvas.GetComponentInChildren<KeyInformation>();
        // Holding R, the prompt's own key, sinks the cap to y -0.0025 with the pressed tint;
        // releasing returns it to 0.1374 and white.
        Simulation.Press(KeyCode.R);
        Simulation.Run(0.6f);
        Assert.Equal(-0.0025f, prompt.kpad.transform.localPosition.y, 4);
        Assert.Equal(new Color(0.702f, 0.702f, 0.702f, 1f), prompt.kpad.GetComponent<Image>().color);
        Simulation.Release(KeyCode.R);
        Simulation.Run(0.6f);
        Assert.Equal(0.1374f, prompt.kpad.transform.localPosition.y, 4);
        Assert.Equal(Color.white, prompt.kpad.GetComponent<Image>().color);
        Assert.False(Kit.Logged("Invalid key code"));
        // The cap takes its key from keypad.text, so a label that isn't a key name is logged as
        // invalid after the next step.
        prompt.keypad.text = "Rotate";
        Simulation.Step();
        Assert.True(Kit.Logged("Invalid key code in keypad.text: Rotate"));
    }

    [Fact]
    public void TriggerPanelsShowWhileThePlayerIsInside()
    {
        GameObject panel = null, popup = null, player = null;
        CanvasGroup fade = null;
        Simulation.Build(() =>
        {
            // One trigger zone at the origin carries all three controllers. The player is a
            // kinematic body 100 units away, so it starts outside.
            var zone = Kit.Box("Zone", Vector3.zero, trigger: true);
            zone.AddComponent<TutorialPanelController>().tutorialPanel = panel = new GameObject("Panel");
            panel.SetActive(false);
            zone.AddComponent<PopUpController>().popupUI = popup = new GameObject("Popup");
            zone.AddComponent<PanelFadeController>().panelCanvasGroup = fade = Add<CanvasGroup>("Fade");
            player = Kit.Box("Player", new Vector3(100, 0, 0), "Player", body: true);
        });
        Simulation.Step();
        // Before any entry the popup is off and parked at y -100, and the fade panel is
        // transparent.
        Assert.False(popup.activeSelf);
        Assert.Equal(-100f, popup.transform.localPosition.y);
        Assert.Equal(0f, fade.alpha);
        player.transform.position = Vector3.zero;
        Simulation.Run(1.1f);
        Assert.True(panel.activeSelf);
        Assert.True(popup.activeSelf);
        Assert.Equal(0f, popup.transform.localPosition.y, 3);
        Assert.Equal(1f, fade.alpha, 3);
        player.transform.position = new Vector3(100, 0, 0);
        // Two steps after leaving, the tutorial panel is off while the popup is still visible as
        // it animates out.
        Simulation.Step();
        Simulation.Step();
        Assert.False(panel.activeSelf);
        Assert.True(popup.activeSelf);
        // After 1.1 s the popup is off and back at -100, and the fade panel is switched off at
        // alpha 0.
        Simulation.Run(1.1f);
        Assert.False(popup.activeSelf);
        Assert.Equal(-100f, popup.transform.localPosition.y, 3);
        Assert.False(fade.gameObject.activeSelf);
        Assert.Equal(0f, fade.alpha, 3);
        player.transform.position = Vector3.zero;
        Simulation.Run(1.1f);
        player.transform.position = new Vector3(100, 0, 0);
        Simulation.Run(0.3f);
        player.transform.position = Vector3.zero; // back before the hide ends
        // Re-entering during the hide must end fully shown, so an unfinished hide can't switch
        // things off afterwards.
        Simulation.Run(1.5f);
        Assert.True(popup.activeSelf && fade.gameObject.activeSelf && fade.alpha > 0.99f);
    }

    [Fact]
    public void CustomCompositeReadsStickTimesMultiplierTimesScale()
    {
        var look = new InputAction("Look");
        // The value is stick × multiplier × scaleFactor. With shift up the result is zero; with
        // shift held, (1, -3) × 1 × 2 = (2, -6).
        look.AddCompositeBinding("Custom(scaleFactor=2)").With("multiplier", "<Keyboard>/leftShift").With("stick", "<Mouse>/delta");
        look.Enable();
        Simulation.SetMouseDelta(new Vector2(1, -3));
        Simulation.Step();
        Assert.Equal(Vector2.zero, look.ReadValue<Vector2>());
        Simulation.Press(KeyCode.LeftShift);
        Simulation.Step();
        Assert.Equal(new Vector2(2, -6), look.ReadValue<Vector2>());
    }
}
