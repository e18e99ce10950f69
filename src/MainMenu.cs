using UnityEngine;

/// <summary>
/// The main menu's states, one MainMenuPanel each, in State order in mPanels.
/// </summary>
public class MainMenu : MonoBehaviour
{
    #region FIELDS
    public enum State
    {
        kTitle,
        kSettings,
    }

    /// <summary>
    /// Half the height of the menu's view, in world units.
    /// </summary>
    const float             kViewHalfHeight = 5f;

    public static MainMenu  s;

    public MainMenuPanel[]  mPanels;
    public Transform        mBlockBackground;
    public State            mState          = State.kTitle;
    public State            mPrevState      = State.kTitle;
    #endregion

    #region UNITY
    void Awake()
    {
        s = this;
    }
    #endregion

    #region PUBLIC
    /// <summary>
    /// Fades the current state's panel out and the new state's panel in.
    /// </summary>
    public void ChangeState(State state)
    {
        mPanels[(int)mState].Fade(false);

        mPrevState = mState;
        mState = state;

        mPanels[(int)mState].Fade(true);
    }

    public void GoBack()
    {
        ChangeState(mPrevState);
    }

    /// <summary>
    /// Keeps the block background at the left edge of the view for a width/height aspect.
    /// </summary>
    public void SetBlockBackgroundPosition(float aspect)
    {
        Vector3 pos = mBlockBackground.localPosition;
        pos.x = -kViewHalfHeight * aspect;
        mBlockBackground.localPosition = pos;
    }
    #endregion
}
