/*
 * Describes one slide on the grid: start and end positions, direction, anchor, push type, step
 * number and the positions being pushed, plus the objects doing and receiving the push. Two
 * actions are equal when start, end and direction match and TriGridUtl.IsSameAnchor accepts their
 * anchors; pusher, pushee, step and push list are ignored.
 */
using System.Collections.Generic;

#region SlideAction Definition

[System.Serializable]
public class SlideAction
{
    public IntVector3 mStartPos;
    public IntVector3 mEndPos;

    public TriGridObj mPusher;
    public TriGridObj mPushee; // same as getting posAtP grid (mStartPos)'s grid.obj

    public IntVector3 mAnchorPos;
    public Direction mDir;
    public PushType mPushType;

    public int mIcyStep;
    public List<IntVector3> mPushList;

    public bool mCanBeStacked = true;

    public SlideAction(IntVector3 start, IntVector3 end, IntVector3 anchor, Direction dir, PushType pType, int step, List<IntVector3> pushList)
    {
        mStartPos = start;
        mEndPos = end;
        mAnchorPos = anchor;
        mDir = dir;
        mPushType = pType;
        mIcyStep = step;
        mPushList = pushList;
    }

    public void SetPusher(TriGridObj pusher, TriGridObj pushee)
    {
        mPusher = pusher;
        mPushee = pushee;
    }

    // Hack to get around the pushing one process null action
    // LATER NOTE: This is for standing stones
    public bool IsQueuedAction()
    {
        // A start equal to the end means no movement, which marks the action as not queued.
        return mStartPos != mEndPos;
    }

    public override bool Equals(object obj)
    {
        SlideAction newObj = (SlideAction)obj;

        return (this == newObj);
    }

    public override int GetHashCode()
    {
        // Hashes only start and end, which equal actions share, so the hash agrees with equality.
        return mStartPos.GetHashCode() + mEndPos.GetHashCode();
    }

    public override string ToString()
    {
        return "Action " + mIcyStep + ": " + mStartPos + " -> " + mEndPos + "(" + mDir + " / Anchor " + mAnchorPos + ")";
    }

    public static bool operator ==(SlideAction a1, SlideAction a2)
    {
        // Checking references first handles the both-null case. The casts to object on the next
        // line stop the null test from calling this operator again.
        if (System.Object.ReferenceEquals(a1, a2))
            return true;

        if (((object)a1 == null) || ((object)a2 == null))
            return false;

        return a1.mStartPos == a2.mStartPos &&
            a1.mEndPos == a2.mEndPos &&
            a1.mDir == a2.mDir &&
            TriGridUtl.IsSameAnchor(a1.mAnchorPos, a2.mAnchorPos);
    }

    public static bool operator !=(SlideAction a1, SlideAction a2)
    {
        return !(a1 == a2);
    }
}

#endregion
