/// <summary>
/// While a special animation state plays, meta actions (pause, undo, restart) wait.
/// </summary>
public static class AnimMgr
{
    public enum SpecialState
    {
        kNone,
    }

    public static SpecialState theSpecialState = SpecialState.kNone;
}
