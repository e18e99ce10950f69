using UnityEngine;

/// <summary>
/// A block on the grid. A move takes kMoveTime seconds, during which the object is moving.
/// </summary>
public class TriGridObj : MonoBehaviour
{
    public const float  kMoveTime   = 0.2f;

    public BlockType    mBlockType;
    public GameObject   mModel;
    public IntVector3   mPos;

    float               mMoveTimeLeft;

    void Update()
    {
        if (mMoveTimeLeft > 0f)
        {
            mMoveTimeLeft -= Time.deltaTime;

            if (mMoveTimeLeft <= 0f)
            {
                GameMgr.theGrid.mMovingGridObjs.Remove(this);
            }
        }
    }

    public bool IsMoving()
    {
        return mMoveTimeLeft > 0f;
    }

    public void MoveTo(IntVector3 pos)
    {
        // A move started during another stands in mMovingGridObjs once.
        if (!IsMoving())
        {
            GameMgr.theGrid.mMovingGridObjs.Add(this);
        }
        mPos = pos;
        mMoveTimeLeft = kMoveTime;
    }
}
