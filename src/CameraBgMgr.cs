using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Paints the camera background: a gradient texture, one column for each pair of colours, going
/// from mColor1List at the bottom to mColor2List at the top. It survives scene loads.
/// </summary>
public class CameraBgMgr : MonoBehaviour
{
    public static CameraBgMgr theMgr = null;

    public List<Color>  mColor1List = new List<Color>();
    public List<Color>  mColor2List = new List<Color>();
    public Texture2D    mBgTex;

    void Awake()
    {
        if (theMgr == null)
        {
            theMgr = this;
            MatMgr.OnColorSchemeChanged += OnColorSchemeChanged;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
        MatMgr.OnColorSchemeChanged -= OnColorSchemeChanged;
    }

    void OnColorSchemeChanged(int colorScheme)
    {
        Paint();
    }

    public void Paint()
    {
        mBgTex = new Texture2D(Mathf.Max(1, mColor1List.Count), 2);
        for (int i = 0; i < mColor1List.Count; ++i)
        {
            mBgTex.SetPixel(i, 0, mColor1List[i]);
            mBgTex.SetPixel(i, 1, mColor2List[i]);
        }
        mBgTex.Apply();
    }

    public static void OnGotoScene(MetaMgr.Scene scene)
    {
        if (theMgr == null)
        {
            return;
        }

        theMgr.Paint();
    }
}
