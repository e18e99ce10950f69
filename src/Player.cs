using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's block. Every action is counted through AnalyticsMgr, and moves and anchors can be
/// undone.
/// </summary>
public class Player : MonoBehaviour
{
    #region FIELDS
    public TriGridObj   mGridObj;
    public Direction    mAnchorDir  = Direction.kInvalid;
    public IntVector3   mStartPos;

    struct State
    {
        public IntVector3   mPos;
        public Direction    mAnchorDir;
    }

    Stack<State>        mUndoHistory = new Stack<State>();
    #endregion

    #region UNITY
    void Awake()
    {
        GameMgr.thePlayer = this;
    }

    void Start()
    {
        mStartPos = mGridObj.mPos;
    }
    #endregion

    #region PUBLIC
    public void DoMove(Direction dir)
    {
        PushUndo();
        mGridObj.MoveTo(mGridObj.mPos + TriGridUtl.GetOffset(dir));
        AnalyticsMgr.LogMove(dir);
    }

    public void SetAnchor(Direction dir)
    {
        PushUndo();
        mAnchorDir = dir;
        AnalyticsMgr.LogAnchor(dir);
    }

    public void BreakAnchor(Direction dir)
    {
        PushUndo();
        mAnchorDir = Direction.kInvalid;
        AnalyticsMgr.LogAnchorBreak();
    }

    public void DoUndo()
    {
        // With nothing to undo, nothing happens and nothing is counted.
        if (mUndoHistory.Count == 0)
        {
            return;
        }

        State state = mUndoHistory.Pop();
        mGridObj.mPos = state.mPos;
        mAnchorDir = state.mAnchorDir;
        AnalyticsMgr.LogUndo();
    }

    /// <summary>
    /// Back to the level's start, with the undo history cleared.
    /// </summary>
    public void Restart()
    {
        mGridObj.mPos = mStartPos;
        mAnchorDir = Direction.kInvalid;
        mUndoHistory.Clear();
    }
    #endregion

    void PushUndo()
    {
        State state;
        state.mPos = mGridObj.mPos;
        state.mAnchorDir = mAnchorDir;
        mUndoHistory.Push(state);
    }
}
