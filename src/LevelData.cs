/// <summary>
/// A level's world, its index within that world, its name and its save record.
/// </summary>
public class LevelData
{
    public int              mWorld;
    public int              mLevel;
    public string           mLevelName;
    public LevelSaveData    mSaveData;
}
