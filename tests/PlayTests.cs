/*
 * Drives the player through moves, anchors, undo, restart and replayed input, and checks the
 * counters, the action history string and the analytics events that record them. Scene() sets up a
 * grid, a player on a grid object at (1, 2, 0) and the analytics manager after startup, and each
 * test reads GameMgr statics afterwards. Further tests check which achievement indices are valid
 * and that slide actions compare, hash and print as expected, and end with a wrapper that shows
 * and hides a GameObject and a hide-flags helper reached through reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static AchMgr;
using static AnalyticsMgr;
using static Direction;
using static GameMgr;

public class PlayTests : GameTest
{
    // The game scene: grid, player on its grid object at (1, 2, 0), analytics.
    static Player Scene()
    {
        RunStartup();
        new GameObject().AddComponent<TriGrid>();
        var p = new GameObject().AddComponent<Player>();
        (p.mGridObj = new GameObject().AddComponent<TriGridObj>()).mPos = new IntVector3(1, 2, 0);
        new GameObject().AddComponent<AnalyticsMgr>();
        Step();
        return p;
    }

    /// <summary>
    /// Order: moves, anchors, anchor breaks, undos, restarts.
    /// </summary>
    static int[] Counts() => new[] { sNumMoves, sNumAnchors, sNumAnchorBreaks, sNumUndos, sNumRestarts };

    [Fact]
    public void PlayerActionsChangeTheGameAndAreCountedAndLoggedRunLength()
    {
        sLogHistory = true;
        theWorld = 2; theLvl = 3;
        var p = Scene(); var o = p.mGridObj;
        // Three moves right take x from 1 to 4; the object stays moving until a 0.25 second step
        // completes it.
        for (int i = 0; i < 3; ++i) p.DoMove(kRight);
        Assert.Equal(new IntVector3(4, 2, 0), o.mPos);
        Assert.True(o.IsMoving()); Assert.Contains(o, theGrid.mMovingGridObjs);
        Step(1, 0.25f);
        Assert.False(o.IsMoving()); Assert.Empty(theGrid.mMovingGridObjs);
        p.SetAnchor(kUp);
        p.BreakAnchor(kUp);
        Assert.Equal(kInvalid, p.mAnchorDir);
        // The first undo restores the broken anchor, and the next two step the position back one
        // move, to (3, 2, 0).
        p.DoUndo();
        Assert.Equal(kUp, p.mAnchorDir);
        p.DoUndo(); p.DoUndo();
        Assert.Equal(new IntVector3(3, 2, 0), o.mPos);
        RestartLevel();
        Assert.Equal(new IntVector3(1, 2, 0), o.mPos);
        p.DoUndo(); // history cleared: nothing undone, nothing counted
        // Three moves, one anchor, one break, one restart, and three undos, because the fourth
        // came after the restart emptied the history.
        Assert.Equal(new[] { 3, 1, 1, 3, 1 }, Counts());
        // The string starts with the version, world 2 and level 3, then the elapsed time, then the
        // recorded actions.
        string s = "0.04-2-3 (0:00.27): e2ibu2r";
        Assert.Equal(s, GetAnalyticsString());
        Assert.Contains("event levelQuitStr: string=" + s, Log(SendLevelQuit));
        Assert.Contains("event levelCompleteStr: string=" + s, Log(SendLevelCompletion));
    }

    [Fact]
    public void CountsAndEventsKeepToGameModeHistoryAndPause()
    {
        var p = Scene();
        // Without sLogHistory the counters still rise but no action string is kept.
        p.DoMove(kUp); p.SetAnchor(kUp); p.BreakAnchor(kUp); p.DoUndo(); RestartLevel();
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Counts());
        Assert.Equal("", sActionStr);
        // In game mode the quit and complete events carry the level and counters.
        Assert.Matches("event lvlQuit: lvl=0-0, sec=.+, nMoves=1, nUndos=1, nRestarts=1", Log(SendLevelQuit));
        Assert.Matches("event lvlComplete: lvl=0-0, sec=.+, nMoves=1", Log(SendLevelCompletion));

        float t = sCurTime;
        // While paused a 1 second step leaves sCurTime unchanged; unpaused it adds the full
        // second.
        sIsPaused = true; Step(1, 1f);
        Assert.Equal(t, sCurTime);
        sIsPaused = false; Step(1, 1f);
        Assert.Equal(t + 1, sCurTime);

        // In level select a move is still counted but nothing is logged to the history or sent as
        // a level quit event, even with logging on.
        sMode = Mode.kLevelSelect; sLogHistory = true;
        p.DoMove(kUp);
        Assert.Equal(1, sNumMoves); Assert.Equal("", sActionStr);
        Assert.Equal("", Log(SendLevelQuit));
        Assert.DoesNotContain("event", Log(SendLevelCompletion));
    }

    [Fact]
    public void HoldingSlashReplaysAHistoryThatLogsBackTheSame()
    {
        sLogHistory = true;
        var p = Scene();
        theMgr.mInputActions = "e2ni";
        // Holding Slash replays mInputActions over the following steps.
        Host.HoldKey(KeyCode.Slash, true);
        Step(8, 0.25f);
        Assert.Equal(new IntVector3(4, 3, 0), p.mGridObj.mPos);
        Assert.Equal(kUp, p.mAnchorDir);
        // The replay logs back exactly the input it was given.
        Assert.Equal("e2ni", sActionStr);
    }

    [Fact]
    public void ReplayTakesOneActionACallAndWaitsWhileAnythingMoves()
    {
        sLogHistory = true;
        var o = Scene().mGridObj;
        theMgr.mInputActions = "n11x";
        // One action runs per call: after two calls the object has moved once, from y 2 to 3.
        theMgr.DoNextInputStep();
        theMgr.DoNextInputStep();
        Assert.Equal(new IntVector3(1, 3, 0), o.mPos);
        Step(1, 0.1f);
        // A second object starts moving; while any object moves, DoNextInputStep does nothing.
        new GameObject().AddComponent<TriGridObj>().MoveTo(default);
        Step(1, 0.15f); // the player's move ends, the other still runs
        theMgr.DoNextInputStep();
        Assert.Equal(new IntVector3(1, 3, 0), o.mPos);
        // Thirteen more frames of 0.25 seconds end at y 14, and the logged history lacks the
        // input's last character.
        for (int i = 0; i < 13; ++i) { Step(1, 0.25f); theMgr.DoNextInputStep(); }
        Assert.Equal(new IntVector3(1, 14, 0), o.mPos);
        Assert.Equal("n11", sActionStr);
    }

    [Fact]
    public void SignedInBeforeTheFirstSceneAnAchievementIsEarnedAndShown()
    {
        RunStartup();
        Assert.True(Social.localUser.authenticated);
        // Bridge 1 is expected to be earned in full at 100 percent under its platform id.
        Earn(GetBridgeAch(1));
        Assert.Equal(100, PlayGamesPlatform.Instance.mProgress["YOUR_ACHIEVEMENT_ID_00"]);
        Assert.Contains("Achievements: YOUR_ACHIEVEMENT_ID_00 100%", Log(ShowAchievements));
    }

    [Fact]
    public void AchievementIndicesAndTheSentinel()
    {
        RunStartup();
        // Worlds 1 and 6 map to real achievements; worlds 0 and 7 fall outside and give the
        // kNumAch sentinel.
        Assert.Equal(new[] { Ach.kBridge1, Ach.kPart1, Ach.kBridge6, Ach.kPart6, Ach.kNumAch, Ach.kNumAch, Ach.kNumAch, Ach.kNumAch },
            new[] { GetBridgeAch(1), GetPartAch(1), GetBridgeAch(6), GetPartAch(6), GetBridgeAch(0), GetPartAch(0), GetBridgeAch(7), GetPartAch(7) });
        // Earning the sentinel or a negative index records nothing, so only kBeatGame appears in
        // the progress map.
        Earn(Ach.kNumAch); Earn((Ach)(-1)); Earn(Ach.kBeatGame);
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_12" }, PlayGamesPlatform.Instance.mProgress.Keys);
    }

    /// <summary>
    /// s is the origin; e and n are unit steps along x and y.
    /// </summary>
    static IntVector3 s, e = new IntVector3(1, 0, 0), n = new IntVector3(0, 1, 0);
    static SlideAction A(IntVector3 end, IntVector3 anchor, Direction d = kRight, int step = 1) => new SlideAction(s, end, anchor, d, PushType.kNone, step, null);

    [Fact]
    public void SlideActionsEqualHashPrintAndQueue()
    {
        var a = A(e, n);
        var b = A(e, n, kRight, 2);
        // The step count differs, yet the two are equal and hash alike, so step is left out of the
        // comparison.
        Assert.True(a == b && a.Equals(b) && a.GetHashCode() == b.GetHashCode());
        Assert.Equal("Action 1: (0, 0, 0) -> (1, 0, 0)(kRight / Anchor (0, 1, 0))", a.ToString());
        Assert.True(a.IsQueuedAction());
        // An action whose end equals its start is not queued.
        Assert.False(A(s, n).IsQueuedAction());
    }

    [Fact]
    public void SlideActionsDifferOnEachComparedField()
    {
        var a = A(e, n);
        // Each of start, end, direction and anchor is changed in turn; each change alone must
        // break equality.
        var c = A(e, n); c.mStartPos = n;
        foreach (var d in new[] { c, A(n, n), A(e, n, kLeft), A(e, e) })
            Assert.True(a != d && !a.Equals(d));
        // Comparing with null on either side is false, and null equals null.
        Assert.True(a != null && null != a && (SlideAction)null == null);
    }

    [Fact]
    public void WrapperActivatesAndHideFlagsAreSetAndCleared()
    {
        var go = new GameObject();
        var w = new PrefabEvolution.GameObjectWrapper(go);
        w.m_IsActive = false;
        Assert.False(go.activeSelf || w.m_IsActive);
        w.m_IsActive = true;
        Assert.True(go.activeSelf && w.m_IsActive);
        // HideFlagsSet is static and non-public, so the test reaches it through reflection.
        var set = typeof(Player).Assembly.GetType("PrefabEvolution.PEHideFlagsUtility").GetMethod("HideFlagsSet", BindingFlags.Static | BindingFlags.NonPublic);
        go.hideFlags = HideFlags.NotEditable;
        // Setting adds the given flag to those already present, and clearing removes only that
        // flag.
        set.Invoke(null, new object[] { go, HideFlags.HideInHierarchy, true });
        Assert.Equal(HideFlags.NotEditable | HideFlags.HideInHierarchy, go.hideFlags);
        set.Invoke(null, new object[] { go, HideFlags.NotEditable, false });
        Assert.Equal(HideFlags.HideInHierarchy, go.hideFlags);
    }
}
