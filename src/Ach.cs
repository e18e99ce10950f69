/// <summary>
/// Bridge and part achievements of worlds 1 to 6 take the even and odd indices; kNumAch is the
/// sentinel.
/// </summary>
public enum Ach
{
    kBridge1,
    kPart1,
    kBridge2,
    kPart2,
    kBridge3,
    kPart3,
    kBridge4,
    kPart4,
    kBridge5,
    kPart5,
    kBridge6,
    kPart6,
    kBeatGame,

    kNumAch,
}
