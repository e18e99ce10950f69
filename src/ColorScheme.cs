using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One palette: the player and block colours (mColors, MatMgr.kNumColors of them), the text colour,
/// the background gradient and the textures built from them. The textures are plain fills of the
/// palette's colours, one for each block colour and one for each space key MatMgr asks for.
/// </summary>
public class ColorScheme
{
    #region FIELDS
    public enum Type
    {
        kText,
    }

    public int          mIndex;
    public Color        mSpaceBaseColor;
    public Color        mSpaceHighlightColor;
    public Color        mTextColor;
    public Color[]      mColors;

    public List<Color>  mGradientColors1;
    public List<Color>  mGradientColors2;

    Texture2D[]                     mBlockTex;
    Dictionary<string, Texture2D>   mSpaceTex;
    #endregion

    public ColorScheme(int index, Color cSpaceBase, Color cSpaceHighlight, Color cPlayer, Color c1, Color c2, Color c3)
    {
        mIndex = index;
        mSpaceBaseColor = cSpaceBase;
        mSpaceHighlightColor = cSpaceHighlight;
        mTextColor = cPlayer;
        mColors = new Color[] { cPlayer, c1, c2, c3 };

        // The background goes from the space base colour at the bottom to the highlight at the top.
        mGradientColors1 = new List<Color> { cSpaceBase };
        mGradientColors2 = new List<Color> { cSpaceHighlight };

        Rebuild();
    }

    #region PUBLIC
    public Color GetColor(Type type)
    {
        return mTextColor;
    }

    public Texture2D GetBlockTex(int index)
    {
        return mBlockTex[index];
    }

    /// <summary>
    /// "blank" takes the space base colour; every other key takes the highlight.
    /// </summary>
    public Texture2D GetSpaceTex(string key)
    {
        Texture2D tex;
        if (!mSpaceTex.TryGetValue(key, out tex))
        {
            tex = MakeTex(key, key == "blank" ? mSpaceBaseColor : mSpaceHighlightColor);
            mSpaceTex[key] = tex;
        }
        return tex;
    }

    /// <summary>
    /// Builds the textures anew from the current colours.
    /// </summary>
    public void Rebuild()
    {
        mBlockTex = new Texture2D[MatMgr.kNumColors];
        for (int i = 0; i < MatMgr.kNumColors; ++i)
        {
            mBlockTex[i] = MakeTex("block_" + i, mColors[i]);
        }
        mSpaceTex = new Dictionary<string, Texture2D>();
    }
    #endregion

    static Texture2D MakeTex(string name, Color color)
    {
        Texture2D tex = new Texture2D(1, 1);
        tex.name = name;
        tex.SetPixel(0, 0, color);
        tex.Apply();
        return tex;
    }
}
