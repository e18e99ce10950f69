// Stand-in for the outside services the game talks to: the analytics service (UnityEngine.Analytics),
// the sign-in and achievements service (GooglePlayGames over UnityEngine.Social) and the haptics
// plugin (TapticPlugin). Nothing leaves the machine: events go to the log, the player signs in
// locally and achievement progress is kept in memory; this machine has no haptics.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized }

    public static class Analytics
    {
        /// <summary>Logs the event with its fields.</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } }
    public interface IAchievement { string id { get; } double percentCompleted { get; } }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Null until PlayGamesPlatform.Activate sets it, so Social's calls throw before then,
        /// unlike Unity, which supplies a default platform.
        /// </summary>
        public static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser { public bool authenticated { get; set; } }
        class Achievement : IAchievement { public string id { get; set; } public double percentCompleted { get; set; } }

        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance;
        LocalUser mUser = new LocalUser();
        /// <summary>Reported progress, per achievement id.</summary>
        public Dictionary<string, double> mProgress = new Dictionary<string, double>();

        public ILocalUser localUser { get { return mUser; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>Signs in a local player.</summary>
        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds, and the callback runs before Authenticate returns, unlike
            // the real plugin, which can fail and reports its result later.
            mUser.authenticated = true;
            callback(true);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            mProgress[achievementId] = progress;
            callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(mProgress.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
        }

        public void ShowAchievementsUI() { Debug.Log("Achievements: " + string.Join(", ", mProgress.Select(p => p.Key + " " + p.Value + "%"))); }
    }
}

namespace TapticPlugin
{
    public static class TapticManager
    {
        public static bool IsSupport() { return false; }
        public static void Selection() { }
    }
}
