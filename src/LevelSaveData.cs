/*
 * Holds one level's saved progress, keyed by world and level number, in a serializable form for
 * the binary save files; the constructor sets that key and then calls Reset to fill in the
 * defaults.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[System.Serializable]
public class LevelSaveData
{
    public int mWorld;
    public int mLvl;
    public bool mIsBeaten;
    public SVector3 mLvlSpacePos; // Actual level position of player last after completing level

    // Comparative data
    public float mBestCompletionTime;
    public string mBestCompletionStr;

    public LevelSaveData(int world, int lvl)
    {
        mWorld = world;
        mLvl = lvl;

        Reset();
    }

    /// <summary>
    /// Copies only the progress and best-time fields, so the target keeps its own world and level
    /// key.
    /// </summary>
    public void CopyTo(LevelSaveData data)
    {
        data.mIsBeaten = mIsBeaten;
        data.mLvlSpacePos = mLvlSpacePos;

        data.mBestCompletionTime = mBestCompletionTime;
        data.mBestCompletionStr = mBestCompletionStr;

    }

    public void Reset()
    {
        mIsBeaten = false;
        mLvlSpacePos = SVector3.zero;

        // MaxValue stands for no recorded time, so any real completion time is smaller.
        mBestCompletionTime = float.MaxValue;
        mBestCompletionStr = string.Empty;
    }
}
