/*
 * Tests of the menu scripts, driven by the simulated engine. Each test builds a scene inside
 * Simulation.Build and advances time with Step or Run. It injects clicks, hovers and key taps,
 * then checks panel activity, CanvasGroup alpha, scales, texts, mixer values and Time.timeScale.
 * MenusKit and the Menu and Keybinds helpers assign the script fields the way the scene would.
 * Every test starts from the engine reset in EngineTest's constructor. Only M2 carries state from
 * one reset to the next, through the file it passes to Simulation.Reset.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;
using static EngineTest;
using static MenusKit;

// Helpers shared by the menu, scene and sound tests.
static class MenusKit
{
    /// <summary>
    /// Every object gets a RectTransform first. Ui&lt;RectTransform&gt; therefore returns that one
    /// instead of adding a second, and any other T is added next to it.
    /// </summary>
    public static T Ui<T>(string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Builds a SoundManager on an object named and tagged "GameManager", with four sound clips and
    /// one clip per music name. Clip makes seconds × 1000 samples at 1000 Hz, so "click" is 200
    /// samples and each music clip is 1000.
    /// </summary>
    public static SoundManager Sounds(params string[] music)
    {
        var sm = new GameObject("GameManager") { tag = "GameManager" }.AddComponent<SoundManager>();
        sm.audioClips = new[] { Clip("s0", 0.5f), Clip("s1", 0.5f), Clip("s2", 1f), Clip("click", 0.2f) };
        sm.musicClip = System.Array.ConvertAll(music, m => Clip(m, 1f));
        return sm;
    }
}

public class MenuTests : EngineTest
{
    SoundManager sounds;

    static CanvasGroup Group(GameObject panel) => panel.GetComponent<CanvasGroup>();

    /// <summary>
    /// A shown panel starts active at alpha 1 and a hidden one inactive at alpha 0, so the tests
    /// can see both the activation and the fade.
    /// </summary>
    static GameObject Panel(string name, bool shown)
    {
        var g = Ui<CanvasGroup>(name);
        g.alpha = shown ? 1f : 0f;
        g.gameObject.SetActive(shown);
        return g.gameObject;
    }

    /// <summary>
    /// Creates the PanelController with four panels (Main shown; Settings, Controls and Music
    /// hidden) and five buttons, and stores the SoundManager in the sounds field for M1. The
    /// fadeDuration of 0.3 s sets the waits used below: 0.35 s is just past one transition.
    /// </summary>
    PanelController Menu()
    {
        PanelController pc = null;
        Simulation.Build(() =>
        {
            sounds = Sounds("m");
            pc = Add<PanelController>();
            pc.fadeDuration = 0.3f;
            (pc.overlay, pc.title) = (Ui<Image>("Overlay"), Ui<Image>("Title"));
            (pc.panel1, pc.panel2, pc.panel3, pc.panel4) = (Panel("Main", true), Panel("Settings", false), Panel("Controls", false), Panel("Music", false));
            (pc.settingsButton, pc.controlButton, pc.backButton, pc.musicButton, pc.exitButton) =
                (Ui<Button>("Settings"), Ui<Button>("Control"), Ui<Button>("Back"), Ui<Button>("Music"), Ui<Button>("Exit"));
            (pc.sfxMixer, pc.musicMixer) = (new AudioMixer(), new AudioMixer());
            (pc.sfxVolumeSlider, pc.musicVolumeSlider) = (Ui<Slider>("SfxSlider"), Ui<Slider>("MusicSlider"));
            // Without these listeners, moving a slider would never reach the controller, and M2's
            // mixer and PlayerPrefs checks would fail.
            pc.sfxVolumeSlider.onValueChanged.AddListener(pc.SetSFXVolume); // as the scene wires them
            pc.musicVolumeSlider.onValueChanged.AddListener(pc.SetMusicVolume);
        });
        return pc;
    }

    /// <summary>
    /// Goes through Simulation.Click, so the Button only runs onClick if it is active, enabled and
    /// interactable.
    /// </summary>
    static void Click(Button b) => Simulation.Click(b.gameObject);

    [Fact]
    public void M1_MainMenuFadesInPanelsFollowButtonsExitQuits()
    {
        PanelController pc = Menu();
        // After 3.1 s the opening fade leaves the overlay at alpha 0.666 and the title at 0.
        Simulation.Run(3.1f);
        Assert.Equal(0.666f, pc.overlay.color.a, 3);
        Assert.Equal(0f, pc.title.color.a, 3);

        Click(pc.settingsButton);
        Assert.True(sounds.sfxSource.isPlaying);
        Simulation.Run(0.1f);
        // About 0.1 s after a click the button has shrunk to 0.9. By 0.35 s it is back at 1 and
        // the Main-to-Settings swap is over, because 0.35 exceeds fadeDuration 0.3.
        Assert.Equal(0.9f, pc.settingsButton.transform.localScale.x, 2);
        Simulation.Run(0.25f);
        Assert.Equal(1f, pc.settingsButton.transform.localScale.x, 3);
        Assert.False(pc.panel1.activeSelf);
        Assert.True(pc.panel2.activeSelf);
        Assert.Equal(1f, Group(pc.panel2).alpha);

        Click(pc.musicButton);
        Simulation.Run(0.35f);
        Assert.Equal(1f, Group(pc.panel4).alpha);
        Click(pc.controlButton);
        // Leaving the Music panel for Controls gets 0.7 s, twice the single-transition wait.
        Simulation.Run(0.7f);
        Assert.False(pc.panel4.activeSelf);
        Assert.True(pc.panel3.activeSelf);
        Assert.Equal(1f, Group(pc.panel3).alpha);

        Click(pc.backButton);
        Simulation.Run(0.35f);
        Assert.True(pc.panel1.activeSelf);
        // Back returns to Main at full alpha, and Settings ends both faded out and inactive.
        Assert.Equal((1f, 0f), (Group(pc.panel1).alpha, Group(pc.panel2).alpha));
        Assert.False(pc.panel2.activeSelf);

        Click(pc.exitButton);
        Assert.True(Simulation.QuitRequested);
    }

    [Fact]
    public void M1_ClicksDuringATransitionAreIgnored()
    {
        // Two clicks in a row, with no time between them. The second must be dropped because the
        // first transition is still running, so the menu ends on Settings, not Main.
        PanelController pc = Menu();
        Simulation.Step();
        Click(pc.settingsButton);
        Click(pc.backButton);
        Simulation.Run(0.4f);
        Assert.False(pc.panel1.activeSelf);
        Assert.True(pc.panel2.activeSelf);

        Click(pc.musicButton);
        Simulation.Run(0.35f);
        // Same check from the Music panel: Control is taken and the Music click right after it is
        // ignored.
        Click(pc.controlButton);
        Click(pc.musicButton);
        Simulation.Run(0.7f);
        Assert.True(pc.panel3.activeSelf);
        Assert.False(pc.panel4.activeSelf);
    }

    [Fact]
    public void M2_VolumeIsSetSavedAndRestoredAtTheNextStart()
    {
        // Both resets get the same file, so the PlayerPrefs written in the first run can be read
        // in the second.
        string file = Path.GetTempFileName();
        Simulation.Reset(file);
        PanelController pc = Menu();
        Simulation.Step();
        // Before the slider moves, the SFX mixer has no "Volume" value, so nothing is written to
        // it at start-up.
        Assert.False(pc.sfxMixer.GetFloat("Volume", out _));
        pc.sfxVolumeSlider.value = 0.2f;
        pc.musicVolumeSlider.value = 0.35f;
        // The slider value reaches the mixer unchanged (0.2 in, 0.2 out), and the music value is
        // also saved under the PlayerPrefs key "MusicVolume".
        Assert.True(pc.sfxMixer.GetFloat("Volume", out float sfx) && sfx == 0.2f);
        Assert.Equal(0.35f, PlayerPrefs.GetFloat("MusicVolume"));

        Simulation.Reset(file);
        pc = Menu();
        Simulation.Step();
        // In the second run, the saved 0.2 and 0.35 are read back into both sliders and both
        // mixers.
        Assert.Equal(0.2f, pc.sfxVolumeSlider.value);
        Assert.Equal(0.35f, pc.musicVolumeSlider.value);
        pc.sfxMixer.GetFloat("Volume", out sfx);
        pc.musicMixer.GetFloat("Volume", out float music);
        Assert.Equal((0.2f, 0.35f), (sfx, music));
    }

    [Fact]
    public void M3_SettingsTabsCrossfadeWhilePausedSwapSprites()
    {
        MainPanelController main = null;
        ButtonImageController tabs = null;
        TextMeshProUGUI audioText = null, controlText = null;
        Image keyArt = null, glow = null;
        // Four separate Sprite objects, so Assert.Equal can tell them apart by reference. Index 0
        // is audio default, 1 audio selected, 2 control default and 3 control selected.
        Sprite[] sprites = System.Array.ConvertAll(new int[4], _ => new Sprite());
        Simulation.Build(() =>
        {
            main = Add<MainPanelController>();
            (main.panelAudio, main.panelControl) = (Ui<CanvasGroup>("AudioPanel"), Ui<CanvasGroup>("ControlPanel"));
            var audio = Add<AudioPanelAnimation>();
            audio.audioTexts = new[] { audioText = Ui<TextMeshProUGUI>("AudioText") };
            var control = Add<ControlPanelAnimation>();
            control.controlTexts = new[] { controlText = Ui<TextMeshProUGUI>("ControlText") };
            control.controlImages = new[] { keyArt = Ui<Image>("KeyArt") };
            // The control text and key art start transparent, so their fade-in to alpha 1 can be
            // checked at the end.
            controlText.color = keyArt.color = new Color(1f, 1f, 1f, 0f);
            (main.audioPanelAnimation, main.controlPanelAnimation) = (audio, control);
            tabs = Add<ButtonImageController>();
            tabs.audioButton = Ui<Image>("AudioTab").gameObject.AddComponent<Button>();
            tabs.controlButton = Ui<Image>("ControlTab").gameObject.AddComponent<Button>();
            (tabs.audioDefaultImage, tabs.audioSelectedImage, tabs.controlDefaultImage, tabs.controlSelectedImage) = (sprites[0], sprites[1], sprites[2], sprites[3]);
            var nav = Add<NavbarButtonHandler>();
            (nav.backButton, nav.audioButton, nav.controlButton) = (Ui<Button>("Back"), tabs.audioButton, tabs.controlButton);
            // Each tab button has two listeners: one switches the panel and one swaps the tab
            // sprites.
            tabs.controlButton.onClick.AddListener(main.ShowControlPanel);
            tabs.controlButton.onClick.AddListener(tabs.SelectControlButton);
            tabs.audioButton.onClick.AddListener(main.ShowAudioPanel);
            tabs.audioButton.onClick.AddListener(tabs.SelectAudioButton);
            // The Glow image belongs to the control tab's HoverEffect. Hovering that tab shows it
            // and hovering nothing hides it.
            tabs.controlButton.gameObject.AddComponent<HoverEffect>().targetImage = glow = Ui<Image>("Glow");
        });
        Simulation.Step();
        Image audioTab = tabs.audioButton.GetComponent<Image>(), controlTab = tabs.controlButton.GetComponent<Image>();
        Assert.Equal((sprites[0], sprites[2]), (audioTab.sprite, controlTab.sprite));
        Assert.False(glow.gameObject.activeSelf);
        Simulation.Hover(tabs.controlButton.gameObject);
        Assert.True(glow.gameObject.activeSelf);

        // The panel crossfade below finishes within 0.6 s while timeScale is 0, so it must run on
        // unscaled time. The sprite swap happens even while paused.
        Time.timeScale = 0f;
        Simulation.Click(tabs.controlButton.gameObject);
        Simulation.Run(0.6f);
        Assert.Equal((0f, false, false), (main.panelAudio.alpha, main.panelAudio.interactable, main.panelAudio.blocksRaycasts));
        Assert.Equal((1f, true, true), (main.panelControl.alpha, main.panelControl.interactable, main.panelControl.blocksRaycasts));
        Assert.Equal((sprites[0], sprites[3]), (audioTab.sprite, controlTab.sprite));
        // the element fades and the bounce run on scaled time: they wait while paused
        Assert.Equal(0f, controlText.color.a);
        Assert.Equal(1f, tabs.controlButton.transform.localScale.x);

        Time.timeScale = 1f;
        Simulation.Run(0.1f);
        // With time running again, the control tab shows the same 0.9 press scale after 0.1 s as
        // the menu buttons in M1.
        Assert.Equal(0.9f, tabs.controlButton.transform.localScale.x, 2);
        Simulation.Run(0.5f);
        Assert.Equal((1f, 1f, 0f), (controlText.color.a, keyArt.color.a, audioText.color.a));

        Simulation.Hover(null);
        Assert.False(glow.gameObject.activeSelf);
        Simulation.Click(tabs.audioButton.gameObject);
        // Switching back gets 1.2 s, enough for the panel crossfade and the element fades. Audio
        // is then fully shown, control hidden, and the sprites reversed.
        Simulation.Run(1.2f);
        Assert.Equal((1f, 0f), (main.panelAudio.alpha, main.panelControl.alpha));
        Assert.Equal((1f, 0f), (audioText.color.a, controlText.color.a));
        Assert.Equal((sprites[1], sprites[2]), (audioTab.sprite, controlTab.sprite));
    }

    /// <summary>
    /// Builds one key row: a button at height y that holds a KeybindInformation, with its own
    /// texts, pad and three key-shape RectTransforms. The highlighter is shared between rows, so
    /// hovering a row moves it to that row's y (120 for Jump).
    /// </summary>
    static KeybindInformation Keybind(InputActionAsset asset, string action, float y, RectTransform highlighter)
    {
        var button = Ui<Button>(action + "Key");
        button.transform.position = new Vector3(0f, y, 0f);
        var kb = button.gameObject.AddComponent<KeybindInformation>();
        (kb.inputActions, kb.rebindButton, kb.inputActionName, kb.text, kb.highlighter) = (asset, button, action, action + " info", highlighter);
        (kb.bindText, kb.bindText2, kb.infoText) = (Ui<TextMeshProUGUI>("Bind"), Ui<TextMeshProUGUI>("Bind2"), Ui<TextMeshProUGUI>("Info"));
        kb.kpadRectTransform = Ui<Image>("Pad").rectTransform;
        (kb.normalKeyRectTransform, kb.enterKeyRectTransform, kb.longKeyRectTransform) = (Ui<RectTransform>("N"), Ui<RectTransform>("E"), Ui<RectTransform>("L"));
        return kb;
    }

    (KeybindInformation jump, KeybindInformation move, DefaultKeyBind reset) Keybinds()
    {
        (KeybindInformation, KeybindInformation, DefaultKeyBind) r = default;
        // Jump is bound to Space, and Move is a 2DVector composite on W, S, A and D. The Step
        // after Build lets the rows fill in their texts before the test reads them.
        Simulation.Build(() =>
        {
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            var map = asset.AddActionMap("Player");
            map.AddAction("Jump", InputActionType.Button, "<Keyboard>/space");
            map.AddAction("Move").AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            var highlighter = Ui<RectTransform>("Highlighter");
            var jump = Keybind(asset, "Jump", 120f, highlighter);
            var move = Keybind(asset, "Move", 40f, highlighter);
            var reset = Add<DefaultKeyBind>();
            // keybindList is a private field, so it is set through reflection, as the scene file
            // would fill it.
            Set(reset, "keybindList", new List<KeybindInformation> { jump, move });
            r = (jump, move, reset);
        });
        Simulation.Step();
        return r;
    }

    /// <summary>
    /// Reports which of the normal, enter and long key shapes is active. Space gives the long
    /// shape, Enter the enter shape, and a letter such as B the normal one.
    /// </summary>
    static bool[] Shapes(KeybindInformation kb) => System.Array.ConvertAll(
        new[] { kb.normalKeyRectTransform, kb.enterKeyRectTransform, kb.longKeyRectTransform }, t => t.gameObject.activeSelf);

    [Fact]
    public void M4_KeysAreShownRebindByClickAndResetToDefaults()
    {
        var (jump, move, reset) = Keybinds();
        Assert.Equal(("Space", "Space", "Jump info"), (jump.bindText.text, jump.bindText2.text, jump.infoText.text));
        Assert.Equal(new[] { false, false, true }, Shapes(jump));
        // A composite action lists one "Part: Key [Keyboard]" line per part, each ending in a
        // newline.
        Assert.Equal("Up: W [Keyboard]\nDown: S [Keyboard]\nLeft: A [Keyboard]\nRight: D [Keyboard]\n", move.bindText.text);

        Simulation.Hover(jump.gameObject);
        Simulation.Run(0.4f);
        Assert.Equal(120f, jump.highlighter.position.y, 2);

        // A rebind is a click on the row followed by one key press. Tap presses and releases the
        // key across two steps.
        Simulation.Click(jump.gameObject);
        Tap(KeyCode.Return);
        Assert.Equal("Enter", jump.bindText.text);
        Assert.Equal(new[] { false, true, false }, Shapes(jump));
        Simulation.Click(jump.gameObject);
        Tap(KeyCode.B);
        Assert.Equal(("B", false), (jump.bindText.text, jump.isRebinding));
        Assert.Equal(new[] { true, false, false }, Shapes(jump));
        Simulation.Click(move.gameObject);
        // On the Move composite, the first key pressed replaces the Up part (W becomes I) and Down
        // stays S.
        Tap(KeyCode.I);
        Assert.StartsWith("Up: I [Keyboard]\nDown: S", move.bindText.text);

        // DefaultBtn puts Jump back on Space after the two rebinds.
        reset.DefaultBtn();
        Assert.Equal("Space", jump.bindText.text);
    }

    [Fact]
    public void M4_DuringARebindHoverIsIgnoredAndEscapeCancels()
    {
        var (jump, _, _) = Keybinds();
        RectTransform pad = jump.kpadRectTransform;
        Simulation.Click(jump.gameObject);
        Simulation.Run(0.35f);
        Assert.True(jump.isRebinding);
        // While waiting for a key, after 0.35 s the pad is scaled to 0.95 at local y 1.5 with red
        // 0.702.
        Assert.Equal((0.95f, 1.5f), (pad.localScale.x, pad.localPosition.y));
        Assert.Equal(0.702f, pad.GetComponent<Image>().color.r, 3);
        Simulation.Hover(jump.gameObject);
        Simulation.Run(0.4f);
        // The highlighter stays at its start height 0, because the hover during a rebind is
        // ignored.
        Assert.Equal(0f, jump.highlighter.position.y);

        Tap(KeyCode.Escape);
        Simulation.Run(0.35f);
        Assert.Equal(("Space", false), (jump.bindText.text, jump.isRebinding));
        // Escape keeps the old binding and brings the pad back to scale 1, y 2.5959 and full red.
        Assert.Equal((1f, 2.5959f, 1f), (pad.localScale.x, pad.localPosition.y, pad.GetComponent<Image>().color.r));
        Simulation.Click(jump.gameObject);
        jump.enabled = false; // the menu closes mid-rebind
        // Disabling the row mid-rebind must end the rebind and leave the Jump action enabled.
        Assert.False(jump.isRebinding || !jump.inputActions.FindAction("Jump").enabled);
    }

    [Fact]
    public void M5_PauseMenuStartsPausesAndResumes()
    {
        GeneralManager gm = null;
        Canvas canvas = null;
        Rigidbody player = null;
        Volume volume = null;
        // The scene needs three things set through private fields: the main canvas, a Volume whose
        // profile has a DepthOfField, and a Rigidbody tagged "Player".
        Simulation.Build(() =>
        {
            gm = Add<GeneralManager>();
            canvas = Add<Canvas>();
            volume = Add<Volume>();
            volume.sharedProfile = new VolumeProfile();
            volume.sharedProfile.Add<DepthOfField>();
            player = Add<Rigidbody>("Player", "Player");
            Set(gm, "MainCanvas", canvas);
            Set(gm, "volume", volume);
            Set(gm, "player", player.gameObject);
        });
        Simulation.Run(0.5f);
        // At start the game is paused: time stops, the canvas shows, and depth of field focuses at
        // 0.1.
        Assert.Equal((0f, true), (Time.timeScale, canvas.enabled));
        volume.profile.TryGet(out DepthOfField d);
        Assert.Equal(0.1f, d.focusDistance.value, 3);

        Tap(KeyCode.Escape);
        Simulation.Run(1.5f);
        // The first Escape resumes. Time runs at 1, the canvas hides, the player is active with
        // only its rotation frozen, and focus moves out to 5.
        Assert.Equal((1f, false, true), (Time.timeScale, canvas.enabled, player.gameObject.activeSelf));
        Assert.Equal(RigidbodyConstraints.FreezeRotation, player.constraints);
        Assert.Equal(5f, d.focusDistance.value, 2);

        Tap(KeyCode.Escape);
        Simulation.Run(1f);
        // The second Escape pauses again. One second later the time scale reads 0.4, the player is
        // hidden with its position frozen, and focus is back at 0.1.
        Assert.Equal(0.4f, Time.timeScale, 4);
        Assert.Equal((true, false), (canvas.enabled, player.gameObject.activeSelf));
        Assert.Equal(RigidbodyConstraints.FreezePosition, player.constraints);
        Assert.Equal(0.1f, d.focusDistance.value, 2);

        // The third Escape resumes exactly as the first did.
        Tap(KeyCode.Escape);
        Simulation.Run(1.5f);
        Assert.Equal((1f, false, true), (Time.timeScale, canvas.enabled, player.gameObject.activeSelf));
        Assert.Equal(5f, d.focusDistance.value, 2);
    }

    [Fact]
    public void M6_QuitEndsTheGame()
    {
        QuitGame quit = null;
        Simulation.Build(() => quit = Add<QuitGame>());
        // Quit is called directly rather than through a button, and the request shows up as
        // Simulation.QuitRequested.
        quit.Quit();
        Assert.True(Simulation.QuitRequested);
    }
}
