using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game state shared by the scenes: the current world, level and mode, and the level list read from
/// Resources/Levels.
/// </summary>
public static class GameMgr
{
    #region FIELDS
    public enum Mode
    {
        kInGame,
        kLevelSelect,
    }

    public static Mode          sMode           = Mode.kInGame;
    public static int           theWorld;
    public static int           theLvl;
    public static bool          theLvlIsSet;
    public static int           sLvlLastPlayed;
    public static bool          sIsPaused;

    public static int           sNWorlds        = 7;
    public static LevelData[]   sLevelData;

    public static Player        thePlayer;
    public static TriGrid       theGrid;
    #endregion

    #region UNITY
    /// <summary>
    /// Runs before the BeforeSceneLoad methods, so the level list is there before the first save
    /// is loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterAssembliesLoaded)]
    static void LoadLevelList()
    {
        // One level a line: its world, a space, then its name.
        var levels = new List<LevelData>();
        foreach (string line in (Resources.Load("Levels") as TextAsset).text.Split('\n'))
        {
            if (line.Trim().Length == 0)
                continue;

            var data        = new LevelData();
            data.mWorld     = int.Parse(line.Substring(0, line.IndexOf(' ')));
            data.mLevel     = levels.FindAll(l => l.mWorld == data.mWorld).Count;
            data.mLevelName = line.Substring(line.IndexOf(' ') + 1).Trim();
            data.mSaveData  = new LevelSaveData(data.mWorld, data.mLevel);
            levels.Add(data);
        }
        sLevelData = levels.ToArray();
    }
    #endregion

    #region PUBLIC
    public static int GetNumLevels(int world)
    {
        return System.Array.FindAll(sLevelData, l => l.mWorld == world).Length;
    }

    public static LevelData GetLevelData(int world, int lvl)
    {
        return System.Array.Find(sLevelData, l => l.mWorld == world && l.mLevel == lvl);
    }

    /// <summary>
    /// The level a save record belongs to.
    /// </summary>
    public static LevelData GetLevelData(LevelSaveData saveData)
    {
        return GetLevelData(saveData.mWorld, saveData.mLvl);
    }

    public static LevelData GetCurLevelData()
    {
        return GetLevelData(theWorld, theLvl);
    }

    public static bool CanDoMetaActions()
    {
        return AnimMgr.theSpecialState == AnimMgr.SpecialState.kNone;
    }

    public static void RestartLevel()
    {
        thePlayer.Restart();
        AnalyticsMgr.LogRestart();
    }
    #endregion
}
