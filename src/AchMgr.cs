using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
/// <summary>
/// Static manager for achievements
/// </summary>
public static class AchMgr
{
    /// <summary>
    /// Indexed by (int)Ach and sized to kNumAch, so every id below the sentinel has a slot.
    /// </summary>
    public static string[] sAchIds;

    /// <summary>
    /// BeforeSceneLoad runs once, before the first scene, so the ids and the platform are set up
    /// before any Earn call.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void OnBeforeSceneLoadRuntimeMethod()
    {
        //Set up Id strings
        sAchIds = new string[(int)Ach.kNumAch];
        sAchIds[0] = "YOUR_ACHIEVEMENT_ID_00";
        sAchIds[1] = "YOUR_ACHIEVEMENT_ID_01";
        sAchIds[2] = "YOUR_ACHIEVEMENT_ID_02";
        sAchIds[3] = "YOUR_ACHIEVEMENT_ID_03";
        sAchIds[4] = "YOUR_ACHIEVEMENT_ID_04";
        sAchIds[5] = "YOUR_ACHIEVEMENT_ID_05";
        sAchIds[6] = "YOUR_ACHIEVEMENT_ID_06";
        sAchIds[7] = "YOUR_ACHIEVEMENT_ID_07";
        sAchIds[8] = "YOUR_ACHIEVEMENT_ID_08";
        sAchIds[9] = "YOUR_ACHIEVEMENT_ID_09";
        sAchIds[10] = "YOUR_ACHIEVEMENT_ID_10";
        sAchIds[11] = "YOUR_ACHIEVEMENT_ID_11";
        sAchIds[12] = "YOUR_ACHIEVEMENT_ID_12";

        //Set up mgr
        PlayGamesClientConfiguration config = new 
            PlayGamesClientConfiguration.Builder().Build();
        // Enable debug logs
        PlayGamesPlatform.DebugLogEnabled = true;
        // Initialize and activate the platform
        PlayGamesPlatform.InitializeInstance(config);
        // Activate makes Play Games the Social.Active platform, which the Social calls below
        // depend on.
        PlayGamesPlatform.Activate();
        // Authenticate and register a ProcessAuthentication callback
        // This will prompt the user for permission to access achievements and scores
        PlayGamesPlatform.Instance.Authenticate(ProcessAuthentication);
    }

    // This function gets called when Authenticate completes
    // Note that if the operation is successful, Social.localUser will contain data from the server. 
    static void ProcessAuthentication(bool success)
    { 
        if (success) 
        {
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
    }
    
    static void ProcessLoadedAchievements(IAchievement[] achievements)
    { 
    }
    public static void Earn(Ach ach)
    {
        if (ach >= Ach.kNumAch || (int)ach < 0)
        {
            return;
        }

        // Reports made while signed out are dropped, not queued.
        if (Social.localUser.authenticated)
        {
            // 100 marks the achievement as fully complete.
            PlayGamesPlatform.Instance.ReportProgress(sAchIds[(int)ach], 100f, OnReportProgress);
        }
    }

    static void OnReportProgress(bool success)
    {
    }
    public static void ClearAch()
    {
    }
    static void OnClearAch(bool success)
    {
    }

    public static void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// Bridge achievements use even indices: world 1 gives 0 and world 6 gives 10. Worlds outside 1
    /// to 6 get the kNumAch sentinel, which Earn ignores.
    /// </summary>
    public static Ach GetBridgeAch(int world)
    {
        if (world >= 1 && world <= 6)
        {
            int ach = (world - 1) * 2;
            return (Ach)ach;
        }
        return Ach.kNumAch;
    }
    /// <summary>
    /// Part achievements take the odd index after their world's bridge: world 1 gives 1 and world 6
    /// gives 11.
    /// </summary>
    public static Ach GetPartAch(int world)
    {
        if (world >= 1 && world <= 6)
        {
            int ach = 1 + (world - 1) * 2;
            return (Ach)ach;
        }
        return Ach.kNumAch;
    }
}
