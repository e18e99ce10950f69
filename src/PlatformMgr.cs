/*
 * Holds platform-wide flags and the PlayerPrefs keys that the settings menu also writes, and fills
 * those flags before the first scene loads. Mobile detection picks the target frame rate, and
 * swipe controls and haptics are enabled only on mobile, whatever value is stored. GetVersion
 * formats the version constants for display.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class PlatformMgr : MonoBehaviour
{
    #region CONSTANTS
    public const int         kVersionMajor                 = 0;
    public const int         kVersionMinor                 = 4;

    public const string     kPrefResWidth                 = "resWidth";
    public const string     kPrefResHeight                = "resHeight";
    public const string     kPrefFullScreen               = "isFullscreen";
    public const string     kPrefColorblind               = "isColorblind";
    public const string     kPrefBlur                     = "isBlur";
    public const string     kPrefFilmGrain                = "isFilmGrain";
    public const string     kPrefParticles	              = "isParticles";
    public const string     kPrefSwipeControls            = "isSwipe";
    public const string     kPrefHaptics                  = "isHaptics";
    public const string     kPrefIsUIAlwaysOn             = "isUIAlwaysOn";
    public const string     kPrefVolSound                 = "volSound";
    public const string     kPrefVolMusic                 = "volMusic";
    #endregion

    #region FIELDS
    public static bool      sIsMobile;
    public static bool      sIsRetina;

    public static bool      sUseSwipeControls;

    public static bool      sUseHaptics;

    public static bool      sIsUIAlwaysOn;
    #endregion

    #region UNITY
    /// <summary>
    /// Unity calls this once before the first scene loads, so these flags are set before any
    /// scene's Start reads them.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
        SetIsMobile(Application.isMobilePlatform || DebugMgr.sForceMobile);

        // Screens above 200 dots per inch count as high density. Screen.dpi is 0 when the density
        // is unknown, which counts as not high density.
        sIsRetina   = Screen.dpi > 200f;

        LoadPrefs();
        // With vSync off, the Application.targetFrameRate set in SetIsMobile takes effect.
        QualitySettings.vSyncCount  = 0;

        // Swipe controls and haptics default to on (1) when no key is stored, but are forced off
        // on non-mobile platforms. The always-on UI defaults to off.
        sUseSwipeControls   = PlayerPrefs.GetInt(kPrefSwipeControls, 1) == 1 && sIsMobile;

        sUseHaptics         = PlayerPrefs.GetInt(kPrefHaptics      , 1) == 1 && sIsMobile;

        sIsUIAlwaysOn       = PlayerPrefs.GetInt(kPrefIsUIAlwaysOn , 0) == 1;
    }

    public static void LoadPrefs()
    {
        // Missing keys fall back to the current screen width, height and mode.
        int resWidth    = PlayerPrefs.GetInt(kPrefResWidth  , Screen.width);
        int resHeight   = PlayerPrefs.GetInt(kPrefResHeight , Screen.height);
        bool isFullscreen = PlayerPrefs.GetInt(kPrefFullScreen, Screen.fullScreen ? 1 : 0) == 1;
    }

    public static void SetIsMobile(bool isMobile)
    {
        sIsMobile   = isMobile;

        if (sIsMobile)
        {
            // The target is 30 frames per second on mobile and 60 elsewhere.
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
    }
    #endregion

    #region PUBLIC
    public static string GetVersion()
    {
        // D2 pads the minor number to two digits, so a minor of 4 prints as 04.
        return string.Format("{0}.{1:D2}", kVersionMajor, kVersionMinor);
    }
    #endregion
}
