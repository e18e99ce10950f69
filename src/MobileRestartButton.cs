/*
 * A mobile button shown only when the base rules allow it and the mode is in-game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MobileRestartButton : MobileButton
{
    public override bool AllowInteraction()
    {
        return base.AllowInteraction() && GameMgr.sMode == GameMgr.Mode.kInGame;
    }
}
