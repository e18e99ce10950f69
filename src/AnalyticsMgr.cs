/*
 * Records each level attempt as counters plus an optional run-length-encoded action string, sends
 * them as Unity Analytics custom events, and can replay such a string as player input. The static
 * Log methods bump counters and, when sLogHistory is set, append one action char through LogChar,
 * which writes a repeat as a numeric suffix on the previous char. GetLastActionChar and
 * GetNumberSuffix read that suffix back. Awake resets the counters, Update adds frame time and
 * drives replay, and the Send methods build events from the shared statics.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsMgr : MonoBehaviour
{
    // +---- Input consts ---+
    public const char kCharActionUp = 'n';
    public const char kCharActionRight = 'e';
    public const char kCharActionDown = 's';
    public const char kCharActionLeft = 'w';
    public const char kCharActionAnchorUp = 'i';
    public const char kCharActionAnchorRight = 'l';
    public const char kCharActionAnchorDown = 'k';
    public const char kCharActionAnchorLeft = 'j';
    public const char kCharActionBreak = 'b';
    public const char kCharActionRestart = 'r';
    public const char kCharActionUndo = 'u';

    // +---- Analytics consts ---+
    public const string kStrVersion = "v";
    public const string kStrLvl = "lvl";
    public const string kStrDuration = "dur";
    public const string kStrNumMoves = "m";
    public const string kStrNumAnchors = "a";
    public const string kStrNumAnchorBreaks = "b";
    public const string kStrNumUndos = "u";
    public const string kStrNumRestarts = "r";
    public const string kStrActions = "hist";
    /// <summary>
    /// The action history is cut to this many chars in GetAnalyticsString; the counters are sent
    /// whole.
    /// </summary>
    public const int kMaxActionStrSize = 450;

    // +---- Singleton ---+
    public static AnalyticsMgr theMgr;

    /// <summary>
    /// Encoded history, e.g. "n2e" means three up moves then one right move: a suffix N stands for
    /// N repeats after the first.
    /// </summary>
    public static string sActionStr = string.Empty;
    public static float sCurTime = 0f;
    public static int sNumMoves = 0;
    public static int sNumAnchors = 0;
    public static int sNumAnchorBreaks = 0;
    public static int sNumUndos = 0;
    public static int sNumRestarts = 0;
    public static bool sIsActive = true;
    /// <summary>
    /// Copy of sActionStr taken each active frame in Update.
    /// </summary>
    public string mActionStr = null;

    /// <summary>
    /// Replay cursor into mInputActions; mInputSuffix counts how many times the action at the
    /// cursor has run.
    /// </summary>
    public int mInputStep = 0;
    public int mInputSuffix = 0;
    public string mInputActions = string.Empty;

    public static bool sLogHistory;

    // Use this for initialization
    void Awake()
    {
        // The counters are static, so each new instance clears the previous attempt's stats.
        theMgr = this;
        sCurTime = 0f;
        sNumMoves = 0;
        sNumAnchors = 0;
        sNumAnchorBreaks = 0;
        sNumUndos = 0;
        sNumRestarts = 0;
        sActionStr = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        // Time runs only while unpaused, so sCurTime measures active play time, not wall time.
        if (!GameMgr.sIsPaused)
        {
            sCurTime += Time.deltaTime;
        }
        if (!sIsActive)
        {
            return;
        }
        mActionStr = sActionStr;

        // GetKey is true on every frame the key is held, so holding Slash replays one action per
        // frame whenever the previous one has finished.
        if (Input.GetKey(KeyCode.Slash))
        {
            DoNextInputStep();
        }
    }

    /// <summary>
    /// Runs one action from mInputActions, using the same suffix rule as LogChar. For "n3e", four
    /// calls run the up move: mInputSuffix climbs to 4, exceeds 3, and the cursor jumps by 1 + 1 to
    /// 'e'.
    /// </summary>
    public void DoNextInputStep()
    {
        // Wait until the previous step has finished
        if (mInputStep >= mInputActions.Length 
            || GameMgr.thePlayer.mGridObj.IsMoving() 
            || GameMgr.theGrid.mMovingGridObjs.Count > 0)
        {
            // Also returns once the string is used up, so extra calls do nothing.
            return;
        }

        char chCur = mInputActions[mInputStep];
        int step = mInputStep + 1;

        // See if we have numbers
        if (step < mInputActions.Length)
        {
            char chNum = mInputActions[step];
            string digits = string.Empty;
            // Gathers the whole digit run after the action char; the break stops at the end of the
            // string.
            while (chNum >= '0' && chNum <= '9')
            {
                digits += chNum;
                step++;
                if (step < mInputActions.Length)
                {
                    chNum = mInputActions[step];
                }
                else
                {
                    break;
                }
            }
            if (digits != string.Empty)
            {
                int dig = int.Parse(digits);
                mInputSuffix++;
                // The action runs dig + 1 times in all before the cursor moves past it and its
                // digits.
                if (mInputSuffix > dig)
                {
                    mInputStep += 1 + digits.Length;
                    mInputSuffix = 0;
                }
            }
            else
            {
                mInputStep++;
            }
        }
        else
        {
            mInputStep++;
        }

        // chCur was read before the cursor moved, so the action still runs on the call that
        // advances past it.
        switch(chCur)
        {
            case kCharActionUp:
                GameMgr.thePlayer.DoMove(Direction.kUp);
                break;
            case kCharActionRight:
                GameMgr.thePlayer.DoMove(Direction.kRight);
                break;
            case kCharActionDown:
                GameMgr.thePlayer.DoMove(Direction.kDown);
                break;
            case kCharActionLeft:
                GameMgr.thePlayer.DoMove(Direction.kLeft);
                break;
            case kCharActionAnchorUp:
                GameMgr.thePlayer.SetAnchor(Direction.kUp);
                break;
            case kCharActionAnchorRight:
                GameMgr.thePlayer.SetAnchor(Direction.kRight);
                break;
            case kCharActionAnchorDown:
                GameMgr.thePlayer.SetAnchor(Direction.kDown);
                break;
            case kCharActionAnchorLeft:
                GameMgr.thePlayer.SetAnchor(Direction.kLeft);
                break;
            case kCharActionBreak:
                GameMgr.thePlayer.BreakAnchor(Direction.kInvalid);
                break;
            case kCharActionRestart:
                GameMgr.RestartLevel();
                break;
            case kCharActionUndo:
                GameMgr.thePlayer.DoUndo();
                break;
            default:
                break;
        }
    }

    public static bool ShouldLog()
    {
        // Counts and history are recorded only during gameplay while analytics is active.
        return GameMgr.sMode == GameMgr.Mode.kInGame && sIsActive;
    }
    public static bool ShouldSendEvent()
    {
        // Events are never sent from the editor, though counts still build up there.
        return !Application.isEditor && sIsActive;
    }

    public static void LogMove(Direction dir)
    {
        if (!ShouldLog())
        {
            return;
        }
        // The counter goes up even when dir has no action char and LogChar then rejects it.
        sNumMoves++;

        if (sLogHistory)
        {
            // Stays '\0' for any direction other than the four listed, which LogChar refuses.
            char ch = '\0';
            switch(dir)
            {
                case Direction.kUp: ch = kCharActionUp; break;
                case Direction.kRight: ch = kCharActionRight; break;
                case Direction.kDown: ch = kCharActionDown; break;
                case Direction.kLeft: ch = kCharActionLeft; break;
            }
            LogChar(ch);
        }
    }

    public static void LogAnchor(Direction dir)
    {
        if (!ShouldLog())
        {
            return;
        }
        sNumAnchors++;

        if (sLogHistory)
        {
            char ch = '\0';
            switch (dir)
            {
                case Direction.kUp: ch = kCharActionAnchorUp; break;
                case Direction.kRight: ch = kCharActionAnchorRight; break;
                case Direction.kDown: ch = kCharActionAnchorDown; break;
                case Direction.kLeft: ch = kCharActionAnchorLeft; break;
            }
            LogChar(ch);
        }
    }

    public static void LogAnchorBreak()
    {
        if (!ShouldLog())
        {
            return;
        }
        sNumAnchorBreaks++;

        if (sLogHistory)
        {
            LogChar(kCharActionBreak);
        }
    }

    public static void LogUndo()
    {
        if (!ShouldLog())
        {
            return;
        }
        sNumUndos++;

        if (sLogHistory)
        {
            LogChar(kCharActionUndo);
        }
    }
    public static void LogRestart()
    {
        if (!ShouldLog())
        {
            return;
        }
        sNumRestarts++;

        if (sLogHistory)
        {
            LogChar(kCharActionRestart);
        }
    }
    public static void LogChar(char c)
    {
        if (!sLogHistory)
        {
            return;
        }

        // '\0' doubles as the no-char result of GetLastActionChar, so it can never be stored.
        if (c == '\0')
        {
            Debug.Log("Attempting to log invalid char");
            return;
        }
        char last = GetLastActionChar();

        // A repeat of the last action raises the suffix: "n" becomes "n1", then "n1" becomes "n2"
        // by removing the old digits and appending the new count.
        if (last == c)
        {
            int suffix = GetNumberSuffix();
            if (suffix == 0)
            {
                sActionStr += '1';
            }
            else
            {
                string sSuffix = string.Empty + suffix;
                sActionStr = sActionStr.Substring(0, sActionStr.Length - sSuffix.Length);
                // Appending an int adds its decimal text, so a suffix can grow to several digits
                // such as "n10".
                sActionStr += (suffix + 1);
            }
        }
        else
        {
            sActionStr += c;
        }
    }

    public static char GetLastActionChar()
    {
        return GetLastActionChar(sActionStr);
    }
    /// <summary>
    /// Skips trailing suffix digits to find the action char they belong to, e.g. "e12" gives 'e'.
    /// </summary>
    public static char GetLastActionChar(string str)
    {
        if (str.Length == 0)
        {
            return '\0';
        }
        int i = str.Length - 1;
        char c = str[i];

        // don't go too far backwards
        while (c >= '0' && c <= '9')
        {
            if (i == 0)
            {
                // A string made only of digits has no action char, so '\0' is returned.
                return '\0';
            }
            i--;
            c = str[i];
        }
        return c;
    }

    public static int GetNumberSuffix()
    {
        return GetNumberSuffix(sActionStr);
    }
    /// <summary>
    /// Reads the trailing digits as a count, e.g. "e12" gives 12 and "e" gives 0.
    /// </summary>
    public static int GetNumberSuffix(string str)
    {
        if (str.Length == 0)
        {
            return 0;
        }
        string digits = string.Empty;
        int i = str.Length - 1;
        char c = str[i];
        while (c >= '0' && c <= '9')
        {
            if (i == 0)
            {
                // The loop stops at index 0 before adding it, so the first char of the string is
                // never part of the suffix.
                break;
            }
            digits = c + digits;
            i--;
            c = str[i];
        }
        if (digits == string.Empty)
        {
            return 0;
        }
        return int.Parse(digits);
    }

    public static void SendLevelQuit()
    {
        // Both checks must pass: in game, active, and not running in the editor.
        if (!ShouldLog() || !ShouldSendEvent())
        {
            return;
        }

        // With history on, only the combined string is sent; otherwise the counters go as separate
        // fields.
        if (sLogHistory)
        {
            AnalyticsResult ar = Analytics.CustomEvent("levelQuitStr", new Dictionary<string, object>() 
            { 
                { "string", GetAnalyticsString() },
            });
            if (ar != AnalyticsResult.Ok)
            {
                Debug.Log("Analytics log failed: " + ar);
            }
        }
        else
        {
            AnalyticsResult ar = Analytics.CustomEvent("lvlQuit", new Dictionary<string, object>() 
            { 
                { kStrLvl, GameMgr.theWorld + "-" + GameMgr.theLvl },
                { "sec", sCurTime },
                { "nMoves", sNumMoves },
                { "nUndos", sNumUndos },
                { "nRestarts", sNumRestarts },
            });
            if (ar != AnalyticsResult.Ok)
            {
                Debug.Log("Analytics log failed: " + ar);
            }
        }
    }

    public static void SendLevelCompletion()
    {
        if (!sIsActive)
        {
            return;
        }
        
        // The completion string is logged to the console before the send checks, so it also shows
        // in the editor.
        if (sLogHistory)
        {
            string s = GetAnalyticsString();
            Debug.Log("Completed: " + s);

            if (!ShouldLog() || !ShouldSendEvent())
            {
                return;
            }

            AnalyticsResult ar = Analytics.CustomEvent("levelCompleteStr", new Dictionary<string, object>() 
            { 
                { "string", s },
            });
            if (ar != AnalyticsResult.Ok)
            {
                Debug.Log("Analytics log failed: " + ar);
            }
        }
        else
        {
            if (!ShouldLog() || !ShouldSendEvent())
            {
                return;
            }

            AnalyticsResult ar = Analytics.CustomEvent("lvlComplete", new Dictionary<string, object>() 
            { 
                { kStrLvl, GameMgr.theWorld + "-" + GameMgr.theLvl },
                { "sec", sCurTime },
                { "nMoves", sNumMoves },
                { "nUndos", sNumUndos },
                { "nRestarts", sNumRestarts },
            });
            if (ar != AnalyticsResult.Ok)
            {
                Debug.Log("Analytics log failed: " + ar);
            }
        }
    }

    public static string GetAnalyticsString()
    {
        // E.g. version, world 2, level 5 gives version + "-2-5 (" + duration + "): " + history,
        // with the history cut to its first 450 chars.
        return PlatformMgr.GetVersion() + "-" 
            + GameMgr.theWorld + "-" + GameMgr.theLvl + " (" + new Duration(sCurTime) + "): "
            + sActionStr.Substring(0, Mathf.Min(kMaxActionStrSize, sActionStr.Length));
    }
}
