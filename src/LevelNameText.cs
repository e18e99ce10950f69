/*
 * On each enable, fills a Text and/or TextMeshProUGUI on the same object with a label for the
 * current mode and world.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNameText : MonoBehaviour
{
    void OnEnable()
    {
        string t = string.Empty;
        // At world 0 or below, or in any other mode, the label is set to empty.
        if (GameMgr.theWorld > 0)
        {
            if (GameMgr.sMode == GameMgr.Mode.kInGame)
            {
                t = GameMgr.GetCurLevelData().mLevelName.ToUpper() + "<size=50%>.</size>";
            }
            else if (GameMgr.sMode == GameMgr.Mode.kLevelSelect)
            {
                t = "PART " + Mathk.ToRoman(GameMgr.theWorld);
            }
        }
        if (GetComponent<Text>() != null)
        {
            GetComponent<Text>().text = t;
        }
        if (GetComponent<TMPro.TextMeshProUGUI>() != null)
        {
            GetComponent<TMPro.TextMeshProUGUI>().text = t;
        }
    }
}
