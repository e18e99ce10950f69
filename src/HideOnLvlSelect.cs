/*
 * Destroys its object when enabled in level select or in world 0.
 */
using UnityEngine;

public class HideOnLvlSelect : MonoBehaviour
{
    void OnEnable()
    {
        if ((GameMgr.sMode == GameMgr.Mode.kLevelSelect) || (GameMgr.theWorld == 0))
        {
            Destroy(this.gameObject);
        }
    }
}
