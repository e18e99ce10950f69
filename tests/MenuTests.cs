/*
 * Tests the main menu, its settings panel and the menu's button scripts. Loaded scenes are empty,
 * so each piece is built by hand on bare GameObjects and its fields are wired up. Frames are then
 * stepped so fades and coroutines run. The checks read colours, alphas, written prefs, screen and
 * VFX settings, the selected object, and the clips recorded on the audio manager's sources.
 * AddComponent runs Awake and OnEnable at once on an active object, so the helpers fill in fields
 * before the scripts that read them are added.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static AudioMgr;
using static GameMgr;
using static MainMenu.State;

public class MenuTests : GameTest
{
    MainMenu mMenu;

    /// <summary>
    /// Each call puts the component on its own fresh, active GameObject.
    /// </summary>
    static T New<T>() where T : Component => new GameObject().AddComponent<T>();

    // Clips played so far, sorted.
    static string Played() => string.Join(" ", theMgr.mSource.SelectMany(s => s.oneShots).Select(p => p.Key.name).Order());

    // Boots to the main menu (a save exists) and builds its MainMenu, title and settings panels.
    MainMenuSettings Menu()
    {
        SaveMgr.SerializeSaveData(1, new SaveData()); BootScene(); Step(2);
        // Kept inactive so that AddComponent does not run Awake and OnEnable on MainMenuSettings
        // before its fields are wired below.
        var go = new GameObject(); go.SetActive(false);
        var s = go.AddComponent<MainMenuSettings>();
        (s.mDropdownResolution = New<TMP_Dropdown>()).captionText = New<TextMeshProUGUI>();
        // Fills every public Toggle field found by reflection, so a new toggle field needs no
        // change here.
        foreach (var f in s.GetType().GetFields().Where(f => f.FieldType == typeof(Toggle))) f.SetValue(s, New<Toggle>());
        s.mSliderVolSound = New<Slider>(); s.mSliderVolMusic = New<Slider>();
        // The settings panel starts fully transparent.
        go.AddComponent<CanvasGroup>().alpha = 0;
        (mMenu = New<MainMenu>()).mBlockBackground = new GameObject().transform;
        // Panel 0 is the title and panel 1 is the settings; the settings panel shares the inactive
        // object and its CanvasGroup.
        mMenu.mPanels = new[] { New<CanvasGroup>().gameObject.AddComponent<MainMenuPanel>(), go.AddComponent<MainMenuPanel>() };
        return s;
    }

    // A button under the title panel.
    T Button<T>(params Graphic[] more) where T : Selectable
    {
        var b = New<T>(); b.transform.parent = mMenu.mPanels[0].transform; b.targetGraphic = b.gameObject.AddComponent<Image>();
        // Only a MultiTargetButton takes the extra graphics.
        if (b is MultiTargetButton m) m.additionalTargets = more.ToList();
        // Added last, so its Awake and OnEnable, which run inside AddComponent on this active
        // object, already find the target graphic and the extra targets.
        b.gameObject.AddComponent<ColoredButton>();
        return b;
    }

    [Fact]
    public void SettingsConfirmWritesAndAppliesPrefs()
    {
        // Blur is stored as off before boot, so the blur toggle reading false below shows the
        // panel reads the saved prefs.
        PlayerPrefs.SetInt(PlatformMgr.kPrefBlur, 0);
        var s = Menu(); var d = s.mDropdownResolution;
        mMenu.ChangeState(kSettings); Step(20);
        // The four listed resolutions, which include a repeat and are out of order, appear as
        // three sorted entries, with the current 1920 x 1080 as the caption.
        Assert.Equal(("1280 x 720,1600 x 900,1920 x 1080", "1920 x 1080", false), (string.Join(",", d.options), d.captionText.text, s.mToggleHaptics.gameObject.activeSelf));
        Assert.Equal((true, true, false, true, .7f), (s.mToggleFullScreen.isOn, s.mToggleParticles.isOn, s.mToggleBlur.isOn, s.mToggleSwipeControls.isOn, s.mSliderVolSound.value));
        d.value = 0; s.mToggleFullScreen.isOn = s.mToggleParticles.isOn = s.mToggleFilmGrain.isOn = false; s.mToggleBlur.isOn = s.mToggleAlwaysShowUI.isOn = true;
        s.mSliderVolSound.value = .2f; s.mSliderVolMusic.value = .3f; s.ConfirmSettings();
        // The file's lines are sorted before comparing, so the order in which the prefs were
        // written does not matter; dropdown entry 0 is 1280 x 720.
        Assert.Equal("isBlur=1 isFilmGrain=0 isFullscreen=0 isHaptics=0 isParticles=0 isSwipe=0 isUIAlwaysOn=1 resHeight=720 resWidth=1280 volMusic=0.3 volSound=0.2",
            string.Join(" ", File.ReadAllLines(mDataPath + "/PlayerPrefs.txt").Order(System.StringComparer.Ordinal)));
        // The screen change shows at once, because SetResolution here sets the fields directly.
        Assert.Equal((1280, 720, false, .2f, .3f), (Screen.width, Screen.height, Screen.fullScreen, sVolSound, sVolMusic));
        Assert.Equal((false, true, false), (VFXMgr.sIsParticlesOn, VFXMgr.sIsBlurOn, VFXMgr.sIsFilmGrainOn));
        // The position is -5 times the aspect ratio: 1280 x 720 is still 16:9, giving about -8.89.
        // Confirming also returns to the title.
        Assert.Equal((-5 * 16 / 9f, kTitle), (mMenu.mBlockBackground.localPosition.x, mMenu.mState));
    }

    [Fact]
    public void SlidersDiscardAndClearSaveStartAfreshEachVisit()
    {
        var s = Menu(); var snd = s.mSliderVolSound; var t = New<TextMeshProUGUI>(); var file = mDataPath + "/save1.yankai"; SaveMgr.sCurrentSaveSlot = 1;
        mMenu.ChangeState(kSettings); snd.value = 0; s.OnSliderValueChanged(snd); // still faded
        // A change made while the panel is still fading in is ignored: the volume stays at .7 and
        // nothing plays.
        Step(20); Assert.Equal((.7f, ""), (sVolSound, Played()));
        // Five changes in one frame, from .66 down to .50, yield only two slide sounds, as checked
        // below.
        for (int i = 1; i < 6; ++i) { snd.value = .7f - .04f * i; s.OnSliderValueChanged(snd); }
        s.mSliderVolMusic.value = .5f; s.OnSliderValueChanged(s.mSliderVolMusic); s.ClearSave(t.gameObject);
        // The music slider applies live to the ambience, and the first ClearSave only changes the
        // text to a prompt.
        Assert.Equal(("slide slide", .5f, "Really Clear Data?"), (Played(), theMgr.mSourceAmbience.volume, t.text));
        s.DiscardSettings(); mMenu.GoBack(); Step(20); mMenu.ChangeState(kSettings); Step(20);
        // Discarding and revisiting brings back the stored .7 everywhere and resets the prompt
        // text.
        Assert.Equal((.7f, .7f, .7f, "Clear Data"), (sVolSound, theMgr.mSourceAmbience.volume, snd.value, t.text));
        // The first click after the revisit only asks again, so the save file is still there.
        s.ClearSave(t.gameObject); Assert.True(File.Exists(file));
        s.ClearSave(t.gameObject);
        // The second click deletes slot 1's file and returns the menu to the title.
        Assert.Equal((false, kTitle), (File.Exists(file), mMenu.mState));
    }

    [Fact]
    public void MenuFadesPanelsAndGoesBack()
    {
        Menu();
        MainMenuPanel t = mMenu.mPanels[0], s = mMenu.mPanels[1];
        // Each panel appends its letter and whether it is fading in, so ev records the order of
        // the fades.
        string ev = ""; t.OnFadeStarted += i => ev += "t" + i; s.OnFadeStarted += i => ev += "s" + i;
        mMenu.ChangeState(kSettings); Step(8);
        // After 8 frames the settings panel is partway through its fade.
        Assert.InRange(s.mCanvasGroup.alpha, .1f, .9f); Step(10);
        // After 18 frames in all, the title is faded out and deactivated, and the settings panel
        // is fully shown.
        Assert.Equal((0f, false, 1f), (t.mCanvasGroup.alpha, t.gameObject.activeSelf, s.mCanvasGroup.alpha));
        mMenu.GoBack(); Step(18);
        Assert.Equal((kTitle, 1f, 0f, "tFalsesTruesFalsetTrue"), (mMenu.mState, t.mCanvasGroup.alpha, s.mCanvasGroup.alpha, ev));
        // -5 times 4/3 is -20/3, about -6.667, checked to four decimals.
        mMenu.SetBlockBackgroundPosition(4 / 3f); Assert.Equal(-20 / 3f, mMenu.mBlockBackground.localPosition.x, 4);
    }

    [Fact]
    public void ColoredButtonTintsPressesSelects()
    {
        Menu(); var b = Button<Selectable>(); var g = b.targetGraphic; var c = b.GetComponent<ColoredButton>(); var cs = MatMgr.sColorSchemes;
        var txt = cs[0].mTextColor;
        // At rest the button and its graphic use scheme 0's text colour; the highlighted and
        // pressed colours come from its mColors.
        Assert.Equal((txt, cs[0].mColors[1], cs[0].mColors[2], txt), (b.colors.normalColor, b.colors.highlightedColor, b.colors.pressedColor, g.color));
        c.OnPointerEnter(null);
        // Entering the button selects it in the EventSystem and turns its graphic white.
        Assert.Equal((b.gameObject, Color.white), (EventSystem.current.currentSelectedGameObject, g.color));
        c.OnPointerDown(null); var sc = b.transform.localScale.x;
        c.OnPointerClick(null); c.OnSubmit(null);
        // Pressing scales the button to .95, and the click brings it back to 1.
        Assert.Equal((.95f, 1f), (sc, b.transform.localScale.x));
        // The enter, press, click and submit above produce two anchors and one step sound, with
        // the names sorted.
        Assert.Matches("^anchor anchor step[1-4]$", Played());
        MatMgr.theMgr.SetColorScheme(4);
        g.color = Color.white; mMenu.ChangeState(kSettings); mMenu.GoBack(); // the title fades in
        // Scheme 4 shows as entry 3, and the button picks it up only when its panel fades in
        // again.
        Assert.Equal((cs[3].mTextColor, cs[3].mTextColor), (b.colors.normalColor, g.color));
    }

    [Fact]
    public void SelectResetsOnceAtFullAlphaNotOnMobile()
    {
        Menu(); var b = Button<Selectable>(); var c = b.GetComponent<ColoredButton>(); var a = mMenu.mPanels[0].mCanvasGroup;
        a.alpha = .5f; c.OnSelect(null);
        // At half alpha, selecting does nothing: no sound plays and the graphic does not go white.
        Assert.Equal("", Played()); Assert.NotEqual(Color.white, b.targetGraphic.color);
        a.alpha = 1; c.OnSelect(null); b.targetGraphic.color = default; c.OnSelect(null);
        // At full alpha the reset happens only once, so the colour written after the first select
        // stays.
        Assert.Equal(default(Color), b.targetGraphic.color);
        PlatformMgr.sIsMobile = true; var x = New<Image>(); var m = Button<MultiTargetButton>(x); var mc = m.GetComponent<ColoredButton>();
        // On mobile, highlighted equals normal, and the extra target takes the same colour as the
        // main graphic.
        Assert.Equal((m.colors.normalColor, m.targetGraphic.color), (m.colors.highlightedColor, x.color));
        mc.OnPointerEnter(null); mc.OnSelect(null);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        // On mobile, neither enter nor select picks a GameObject or turns the graphic white, yet
        // both play a step sound.
        Assert.Matches("^step[1-4] step[1-4]$", Played()); Assert.NotEqual(Color.white, m.targetGraphic.color);
    }

    [Fact]
    public void MultiTargetButtonPressesAndTweens()
    {
        var b = New<MultiTargetButton>(); var x = New<Image>(); x.color = default;
        b.targetGraphic = b.gameObject.AddComponent<Image>(); b.additionalTargets = new() { x };
        int n = 0; b.onClick.AddListener(() => n++); var e = new PointerEventData();
        b.OnPointerClick(e); b.OnSubmit(null); Step(20);
        // Both the click and the submit invoke onClick, and after 20 frames both graphics have
        // tweened back to white, including x, which started at default.
        Assert.Equal((2, Color.white, Color.white), (n, b.targetGraphic.color, x.color)); // pressed, then back
        b.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Right });
        b.interactable = false; b.OnPointerClick(e); b.OnSubmit(null);
        b.interactable = true; b.gameObject.SetActive(false); b.OnPointerClick(e); b.OnSubmit(null);
        // A right click, a non-interactable button and an inactive object add no further clicks.
        Assert.Equal(2, n);
    }

    [Fact]
    public void MobileButtonsFadeWithInteraction()
    {
        RunStartup();
        Selectable Mobile<T>() where T : MobileButton { var b = New<Selectable>(); b.targetGraphic = b.gameObject.AddComponent<Image>(); b.gameObject.AddComponent<T>(); return b; }
        var bs = new[] { Mobile<MobileUndoButton>(), Mobile<MobilePauseButton>(), Mobile<MobileRestartButton>() };
        bs[0].GetComponent<MobileButton>().StartAlpha = .5f; // the first fade-in only
        string State() => string.Join(" ", bs.Select(b => b.interactable + ":" + b.targetGraphic.color.a));
        // Only the undo button uses the .5 start; the others fade in to full.
        Step(20); Assert.Equal("True:0.5 True:1 True:1", State());
        // In level select the restart button is disabled and faded to 0.
        sMode = Mode.kLevelSelect; Step(20); Assert.Equal("True:0.5 True:1 False:0", State());
        // While paused, all three are disabled and invisible.
        sIsPaused = true; Step(20); Assert.Equal("False:0 False:0 False:0", State());
        // After unpausing, undo rises to 1 because StartAlpha applied only to the first fade-in;
        // restart stays off in level select.
        sIsPaused = false; Step(20); Assert.Equal("True:1 True:1 False:0", State());
    }

    [Fact]
    public void LevelTextsAndTogglesFollowTheGame()
    {
        RunStartup(); theWorld = 2; theLvl = 1;
        var go = new GameObject(); var tx = go.AddComponent<Text>(); var tm = go.AddComponent<TextMeshProUGUI>();
        go.AddComponent<LevelNameText>(); go.AddComponent<HideOnLvlSelect>();
        var p = New<ParticleSystem>(); p.gameObject.AddComponent<PartSystemPrefFollower>();
        // Level 1 of world 2 is shown as 2-2, and the TextMeshPro text matches the plain Text.
        Step(); Assert.Equal((tx.text, "LEVEL 2-2<size=50%>.</size>"), (tm.text, tx.text));
        // After a frame in game mode, the texts, the particle system and its follower are all
        // still there.
        Assert.True(go && p && p.GetComponent<PartSystemPrefFollower>());
        sMode = Mode.kLevelSelect; go.SetActive(false); go.SetActive(true); theWorld = 0; sMode = Mode.kInGame;
        var b = New<Text>(); b.gameObject.AddComponent<LevelNameText>(); b.gameObject.AddComponent<HideOnLvlSelect>();
        // These asserts run without a Step, so the texts were set on enable, while the game was
        // still in level select with world 2; world 0 and game mode were set only afterwards, and
        // b shows an empty text.
        Assert.Equal(("PART II", ""), (tx.text, b.text));
        VFXMgr.SetParticlesOn(false); var q = New<ParticleSystem>(); var f = q.gameObject.AddComponent<PartSystemPrefFollower>();
        // Destroy takes effect only at the end of the frame, hence the Step; the particle system
        // and its follower are gone while their GameObject stays.
        Step(); Assert.False(go || b || q || f);
        Assert.True(q.gameObject);
    }
}
