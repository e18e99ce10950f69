/*
 * Drives a settings panel. Each time the panel is enabled, OnEnable copies the current audio,
 * visual and platform settings into its controls and records the starting volumes. Volume sliders
 * apply their changes live through OnSliderValueChanged, so DiscardSettings must restore the
 * recorded volumes on cancel. ConfirmSettings applies every control, writes each setting to
 * PlayerPrefs and leaves the menu. Clearing save data takes two presses of the same button, and
 * OnEnable disarms that confirmation whenever the panel is shown again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class MainMenuSettings : MonoBehaviour
{
    #region FIELDS
    public TMP_Dropdown				mDropdownResolution;
    public RectTransform            mDropdownContent;
    public RectTransform            mDropdownScrollRect;

    public Toggle                   mToggleFullScreen;
    public Toggle					mToggleParticles;
    public Toggle					mToggleBlur;
    public Toggle					mToggleFilmGrain;
    public Toggle                   mToggleSwipeControls;
    public Toggle                   mToggleHaptics;
    public Toggle                   mToggleAlwaysShowUI;

    public Slider					mSliderVolSound;
    public Slider					mSliderVolMusic;

    /// <summary>
    /// Volumes in effect when the panel was enabled. DiscardSettings puts them back because slider
    /// moves change the live volumes straight away.
    /// </summary>
    public float					mOldVolSound;
    public float					mOldVolMusic;

    public TextMeshProUGUI          mTxtClearSave;
    /// <summary>
    /// True after the first press of the clear-data button, so that the next press really clears
    /// the data.
    /// </summary>
    public bool                     mDidSelectClearSave;

    /// <summary>
    /// Slider travel summed since the last feedback sound. While dragging, the slide sound plays
    /// about once per kVolumeChangedThreshold of movement instead of on every small change.
    /// </summary>
    float							mDeltaVolSound;
    float							mDeltaVolMusic;

    const float						kVolumeChangedThreshold = 0.1f;
    #endregion

    #region UNITY
    void Start()
    {
        if (mDropdownResolution != null)
        {
            mDropdownResolution.ClearOptions();
            // Sorting is by width only, so entries of equal width keep the order in which
            // Screen.resolutions lists them.
            var resolutions = Screen.resolutions.OrderBy(res => res.width);
            List<string> resolutionStringList = new List<string>();
            // This is built in the same "W x H" form as the options so it can be compared as a
            // string. ConfirmSettings later splits the chosen caption on " x ".
            string currentResolution            = Screen.width + " x " + Screen.height;
            int currentResolutionIndex          = 0;

            foreach (var res in resolutions)
            {
                string resString = res.width + " x " + res.height;

                // Several entries can share a size at different refresh rates; this check keeps
                // one string per size.
                if (!resolutionStringList.Contains(resString))
                {
                    if (resString == currentResolution)
                    {
                        // The index is the count before Add, which is the position this string is
                        // about to take. Example: sizes 800 x 600 (listed twice, at two refresh
                        // rates) and 1024 x 768, with the screen at 1024 x 768, give the list [800
                        // x 600, 1024 x 768] and index 1. If the current size is not listed, the
                        // index stays 0.
                        currentResolutionIndex = resolutionStringList.Count;
                    }

                    resolutionStringList.Add(resString);
                }
            }
            mDropdownResolution.AddOptions(resolutionStringList);
            mDropdownResolution.value = currentResolutionIndex;
        }

        // Hide the haptics toggle when the taptic plugin reports no support on this device.
        if (mToggleHaptics != null && !TapticPlugin.TapticManager.IsSupport())
        {
            mToggleHaptics.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // This snapshot is taken before the sliders below are set, so DiscardSettings restores the
        // volumes from before any slider change.
        mOldVolSound = AudioMgr.sVolSound;
        mOldVolMusic = AudioMgr.sVolMusic;

        if (mToggleFullScreen != null)
        {
            mToggleFullScreen.isOn = Screen.fullScreen;
        }
        mToggleBlur.isOn        = VFXMgr.sIsBlurOn;
        mToggleFilmGrain.isOn   = VFXMgr.sIsFilmGrainOn;
        mToggleParticles.isOn   = VFXMgr.sIsParticlesOn;

        if (mToggleSwipeControls != null)
        {
            // The toggle is shown inverted: on means swipe controls are off. ConfirmSettings
            // inverts it back.
            mToggleSwipeControls.isOn = !PlatformMgr.sUseSwipeControls;
        }

        mSliderVolSound.value   = AudioMgr.sVolSound;
        mSliderVolMusic.value   = AudioMgr.sVolMusic;

        if (mToggleHaptics != null)
        {
            mToggleHaptics.isOn = PlatformMgr.sUseHaptics;
        }

        if (mToggleAlwaysShowUI != null)
        {
            mToggleAlwaysShowUI.isOn = PlatformMgr.sIsUIAlwaysOn;
        }

        // Disarm a clear-data confirmation left armed from an earlier opening.
        ResetClearSave();
    }

    void Update()
    {
    }
    #endregion

    #region PUBLIC
    /// <summary>
    /// Only the live volume preview needs undoing here; toggles and the dropdown change nothing
    /// until ConfirmSettings runs.
    /// </summary>
    public void DiscardSettings()
    {
        AudioMgr.sVolSound      = mOldVolSound;
        AudioMgr.SetMusicVolume(mOldVolMusic);
    }

    public void OnSliderValueChanged(Slider slider)
    {
        // Ignore changes while the panel's CanvasGroup alpha is below 1, so nothing is applied or
        // sounded then.
        if (GetComponent<CanvasGroup>().alpha < 1.0f)
        {
            return;
        }

        if (slider == mSliderVolSound)
        {
            // The delta is measured against the old volume before the new value is stored.
            // Example: moving from 0.5 to 0.45 and then to 0.38 adds 0.05 and then 0.07. The sum
            // reaches 0.12, past 0.1, so the sound plays and the sum resets to 0.
            mDeltaVolSound += Mathf.Abs(AudioMgr.sVolSound - slider.value);
            AudioMgr.sVolSound  = slider.value;

            if (mDeltaVolSound >= kVolumeChangedThreshold)
            {
                mDeltaVolSound = 0f;
                AudioMgr.PlaySound(AudioMgr.kSndSlide);
            }
        }
        else if (slider == mSliderVolMusic)
        {
            mDeltaVolMusic += Mathf.Abs(AudioMgr.sVolMusic - slider.value);
            // Music volume goes through SetMusicVolume, while sound volume is a plain field write.
            AudioMgr.SetMusicVolume(slider.value);

            if (mDeltaVolMusic >= kVolumeChangedThreshold)
            {
                mDeltaVolMusic = 0f;
                AudioMgr.PlaySound(AudioMgr.kSndSlide);
            }
        }
    }

    /// <summary>
    /// The label is restored only when the button was armed. mTxtClearSave comes from ClearSave, so
    /// it may still be null here.
    /// </summary>
    void ResetClearSave()
    {
        if (mDidSelectClearSave)
        {
            mDidSelectClearSave = false;

            if (mTxtClearSave != null)
            {
                mTxtClearSave.text = "Clear Data";
            }
        }
    }

    /// <summary>
    /// The first press arms the confirmation and relabels the pressed button, caching its
    /// TextMeshProUGUI for ResetClearSave. The second press wipes the current save slot and the
    /// achievements, then sends the menu to the title state.
    /// </summary>
    public void ClearSave(GameObject btn)
    {
        if (!mDidSelectClearSave)
        {
            mDidSelectClearSave = true;

            mTxtClearSave           = btn.GetComponent<TextMeshProUGUI>();
            mTxtClearSave.lineSpacing = 0;
            mTxtClearSave.text      = "Really Clear Data?";
        }
        else
        {
            SaveMgr.ClearSaveData(SaveMgr.sCurrentSaveSlot);
            AchMgr.ClearAch();

            MainMenu.s.ChangeState(MainMenu.State.kTitle);
        }
    }

    public void ConfirmSettings()
    {
        if (mDropdownResolution != null)
        {
            // This parses the caption built in Start; for example, "1280 x 720" splits into "1280"
            // and "720". The separator must match the " x " used there.
            string[] resCfg = mDropdownResolution.captionText.text.Split(new string[] { " x " }, System.StringSplitOptions.None);
            int resWidth    = int.Parse(resCfg[0]);
            int resHeight   = int.Parse(resCfg[1]);
            bool isFullscreen = mToggleFullScreen.isOn;

            PlayerPrefs.SetInt(PlatformMgr.kPrefResWidth     , resWidth);
            PlayerPrefs.SetInt(PlatformMgr.kPrefResHeight    , resHeight);
            PlayerPrefs.SetInt(PlatformMgr.kPrefFullScreen   , isFullscreen ? 1 : 0);

            Screen.SetResolution(resWidth, resHeight, isFullscreen);

            // The aspect ratio is passed as a float, about 1.78 for 1280 x 720.
            MainMenu.s.SetBlockBackgroundPosition(resWidth / (float)resHeight);
        }

		bool particlesStateOn = mToggleParticles.isOn;
		VFXMgr.SetParticlesOn(particlesStateOn);

		bool blurStateOn = mToggleBlur.isOn;
		VFXMgr.SetBlurOn(blurStateOn);

		bool filmStateOn = mToggleFilmGrain.isOn;
		VFXMgr.SetFilmGrainOn(filmStateOn);

        if (mToggleSwipeControls != null)
        {
            // Inverted again, matching OnEnable.
            PlatformMgr.sUseSwipeControls = !mToggleSwipeControls.isOn;
            PlayerPrefs.SetInt(PlatformMgr.kPrefSwipeControls, PlatformMgr.sUseSwipeControls ? 1 : 0);
        }

        if (mToggleHaptics != null)
        {
            PlatformMgr.sUseHaptics       = mToggleHaptics.isOn;
            PlayerPrefs.SetInt(PlatformMgr.kPrefHaptics, PlatformMgr.sUseHaptics ? 1 : 0);
        }

        if (mToggleAlwaysShowUI != null)
        {
            PlatformMgr.sIsUIAlwaysOn = mToggleAlwaysShowUI.isOn;
            PlayerPrefs.SetInt(PlatformMgr.kPrefIsUIAlwaysOn, PlatformMgr.sIsUIAlwaysOn ? 1 : 0);
        }

        PlayerPrefs.SetInt(PlatformMgr.kPrefParticles, particlesStateOn ? 1 : 0);
        PlayerPrefs.SetInt(PlatformMgr.kPrefBlur     , blurStateOn      ? 1 : 0);
        PlayerPrefs.SetInt(PlatformMgr.kPrefFilmGrain, filmStateOn      ? 1 : 0);

        // The volumes are set from the sliders again, which also covers slider moves made while
        // changes were being ignored.
        AudioMgr.sVolSound  = mSliderVolSound.value;
        AudioMgr.SetMusicVolume(mSliderVolMusic.value);
        PlayerPrefs.SetFloat(PlatformMgr.kPrefVolSound, mSliderVolSound.value);
        PlayerPrefs.SetFloat(PlatformMgr.kPrefVolMusic, mSliderVolMusic.value);

        // Write all the keys set above to storage before leaving the menu.
        PlayerPrefs.Save();

        MainMenu.s.GoBack();
    }
    #endregion
}
