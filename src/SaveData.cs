using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    public int mWorld; // last world we left at
    public int mTopWorld; // the farthest we've been
    public int mLvl; // lvl we've left at
    public int mLvlLastPlayed; // In case we leave a level and don't save the current level, this is what was saved before.
    public float mPlayTime; // for speedrunning lol
    public string mVersion = PlatformMgr.GetVersion();

    public List<LevelSaveData> mCompletedLevelData = new List<LevelSaveData>();

    public SaveData()
    {
    }

    // A deserialized save can have a null list, because the field initializer does not run during
    // binary deserialization; it starts empty instead.
    [System.Runtime.Serialization.OnDeserialized]
    void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
    {
        if (mCompletedLevelData == null)
            mCompletedLevelData = new List<LevelSaveData>();
    }

    public void Reset()
    {
        mWorld = 0;
        mLvl = 0;
        mLvlLastPlayed = 0;

        mPlayTime = 0f;

        mCompletedLevelData.Clear();
    }

    public bool HasData()
    {
        // World 0 is the reset value, so a slot counts as used only once the player has reached a
        // later world.
        return mWorld > 0;
    }

    public void SaveFromCurrentGameState()
    {
        mVersion = PlatformMgr.GetVersion();

        mWorld = GameMgr.theWorld;
        // Keeps the furthest world reached even when the player goes back to an earlier one; Reset
        // leaves it untouched.
        mTopWorld = UnityEngine.Mathf.Max(mWorld, mTopWorld);
        mLvl = GameMgr.theLvl;
        mLvlLastPlayed = GameMgr.sLvlLastPlayed;
    }

    public bool HasCompletedLevel(LevelData data)
    {
        // List.Contains uses the record's own Equals, so this matches only if the level's
        // mSaveData is an object already in the list.
        return mCompletedLevelData.Contains(data.mSaveData);
    }

    // Returns true if it's the first time beating
    public bool SaveCompletedLevel(LevelData data)
    {
        data.mSaveData.mIsBeaten = true;

        // Adds the level's live record object, so later changes to that level's best time show up
        // here without re-adding it.
        if (mCompletedLevelData.Contains(data.mSaveData) == false)
        {
            mCompletedLevelData.Add(data.mSaveData);
            return true;
        }

        return false;
    }

    public void LoadToCurrentGameState()
    {
        if (mVersion != PlatformMgr.GetVersion())
        {
            UnityEngine.Debug.Log("Warning: Version mismatch... Hopefully nothing breaks lol");
        }

        // Values read from an older save may point past the known worlds or levels; each is
        // clamped to the last valid index.
        if (mWorld >= GameMgr.sNWorlds)
        {
            UnityEngine.Debug.Log("Warning: Attempting to load world that we don't know about, forcing to last one");
            mWorld = GameMgr.sNWorlds - 1;
        }

        GameMgr.theWorld = mWorld;

        // Runs after the world is clamped, so the level count comes from a world that exists.
        if (mLvl >= GameMgr.GetNumLevels(mWorld))
        {
            UnityEngine.Debug.Log("Warning: Attempting to load level that we don't know about, forcing to last one");
            mLvl = GameMgr.GetNumLevels(mWorld) - 1;
        }

        GameMgr.theLvl = mLvl;

        if (mLvlLastPlayed >= GameMgr.GetNumLevels(mWorld))
        {
            UnityEngine.Debug.Log("Warning: Attempting to load level last played that we don't know about, forcing to last one");
            mLvlLastPlayed = GameMgr.GetNumLevels(mWorld) - 1;
        }

        GameMgr.sLvlLastPlayed = mLvlLastPlayed;

        // Load save data
        for (int sDataIt = 0; sDataIt < GameMgr.sLevelData.Length; ++sDataIt)
        {
            GameMgr.sLevelData[sDataIt].mSaveData = new LevelSaveData(GameMgr.sLevelData[sDataIt].mWorld, GameMgr.sLevelData[sDataIt].mLevel);
        }

        for (int sgIt = 0; sgIt < mCompletedLevelData.Count; ++sgIt)
        {
            var saveData = mCompletedLevelData[sgIt];
            var ld = GameMgr.GetLevelData(saveData);
            // Relinks each level to the deserialized record, so both the list and the level share
            // one object again.
            ld.mSaveData = saveData;
        }
    }
}
