/*
 * Effect switches, loaded from PlayerPrefs before the first scene loads.
 */
using UnityEngine;

/// <summary>
/// The visual effect switches. They start from the prefs that the settings panel writes.
/// </summary>
public static class VFXMgr
{
    public static bool sIsParticlesOn = true;
    public static bool sIsBlurOn = true;
    public static bool sIsFilmGrainOn = true;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
        // A missing pref counts as 1, so effects start on; any stored value other than 1 turns the
        // effect off.
        SetParticlesOn(PlayerPrefs.GetInt(PlatformMgr.kPrefParticles, 1) == 1);
        SetBlurOn(PlayerPrefs.GetInt(PlatformMgr.kPrefBlur, 1) == 1);
        SetFilmGrainOn(PlayerPrefs.GetInt(PlatformMgr.kPrefFilmGrain, 1) == 1);
    }

    public static void SetParticlesOn(bool isOn)
    {
        sIsParticlesOn = isOn;
    }

    public static void SetBlurOn(bool isOn)
    {
        sIsBlurOn = isOn;
    }

    public static void SetFilmGrainOn(bool isOn)
    {
        sIsFilmGrainOn = isOn;
    }
}
