/// <summary>
/// A space of the grid. A negative mGoalId means the space is no goal.
/// </summary>
[System.Serializable]
public class TriGridSpace
{
    public enum Special
    {
        kNone,
        kIcy,
        kColor,
        kElevator,
    }

    public Special  mSpecial;
    public int      mSpecialId;
    public int      mGoalId = -1;
}
