public static class DebugMgr
{
    /// <summary>
    /// Hides the touch controls, for recording.
    /// </summary>
    public static bool sIsHidingUI;

    /// <summary>
    /// Runs the game as on a phone.
    /// </summary>
    public static bool sForceMobile;
}
