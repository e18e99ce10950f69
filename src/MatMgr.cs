using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds the game's color schemes and the shared materials and meshes that use them. The first
/// instance becomes the persistent singleton theMgr, builds the static scheme list once and applies
/// the scheme for the current world; later instances destroy themselves. SetColorScheme maps a
/// world to a scheme index and pushes that scheme's block texture into the anchor, anchor-trail and
/// motion-trail materials. It then gives its gradient colors to CameraBgMgr and raises
/// OnColorSchemeChanged, which the Colored* components handle. Other helpers look up textures,
/// colors and meshes for the current or a given scheme.
/// </summary>
public class MatMgr : MonoBehaviour
{
    public static MatMgr theMgr = null;

    public const int kNumColors = 4;

    public Material mMatPlayerMotionTrail;
    public Material mMatAnchor;
    public Material mMatAnchorTrail;

	/// <summary>
	/// Indexed by GetTetraMesh (0), GetOctaMesh (1) and GetSpaceMesh (2); ApplyRandomMesh picks
	/// from all entries.
	/// </summary>
	public Mesh[] mMesh;

	/// <summary>
	/// Index into sColorSchemes set by SetColorScheme; it is static so components can read it
	/// without a manager reference.
	/// </summary>
	public static int sCurrentColorScheme;
	public static List<ColorScheme> sColorSchemes;
	/// <summary>
	/// Lets SetupColors build the list only while the flag is unset, even though OnGotoScene calls
	/// it on every scene change.
	/// </summary>
	public static bool sTexturesSet = false;

    public delegate void ColorSchemeEvent(int colorScheme);
    public static event ColorSchemeEvent OnColorSchemeChanged;

    void Awake()
    {
        if (theMgr == null)
        {
            theMgr = this;

			// The list must exist before SetColorScheme indexes into it.
			SetupColors();
			SetColorScheme();

            // Surviving scene loads keeps theMgr valid; a copy placed in a later scene takes the
            // else branch and is destroyed.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void SetupColors()
    {
		if (!sTexturesSet)
		{
            sTexturesSet = true;
            sColorSchemes = new List<ColorScheme>();

            // Seven schemes, each in the argument order: space base, space highlight, player, then
            // three more colors. Each scheme's index equals its position in the list.
            AddColorScheme(RGB(255,255,255), RGB(225,225,225), RGB(0,93,183), RGB(184,19,35), RGB(103,148,54), RGB(255,201,20));
			AddColorScheme(RGB(10,34,57), RGB(24,63,103), RGB(45,125,210), RGB(244,93,1), RGB(3,71,50), RGB(151,204,4));
			AddColorScheme(RGB(40,48,68), RGB(20,28,28), RGB(120,161,187), RGB(235,245,238), RGB(85,73,113), RGB(185,49,75));
			AddColorScheme(RGB(6,17,34), RGB(26,27,44), RGB(65,164,222), RGB(131,42,64), RGB(50,142,115), RGB(167,145,130));
			AddColorScheme(RGB(86,65,56), RGB(106,85,76), RGB(46,134,171), RGB(242,66,52), RGB(45,247,74), RGB(237,174,65));
			AddColorScheme(RGB(244,216,205), RGB(184,156,145), RGB(30,85,92), RGB(241,81,82), RGB(137,177,131), RGB(58,46,57));
			AddColorScheme(RGB(0,0,0), RGB(35,35,35), RGB(184,19,35), RGB(0,93,183), RGB(255,201,20), RGB(243,97,50));
		}
    }

    public void SetColorScheme(int world = -1)
	{
        // -1 means use GameMgr.theWorld.
        if (world == -1)
		{
			world = GameMgr.theWorld;
		}

		sCurrentColorScheme = GetColorSchemeIndexFromWorld(world);

		mMatAnchor.SetTexture("_MainTex", sColorSchemes[sCurrentColorScheme].GetBlockTex(1));
		mMatAnchorTrail.SetTexture("_MainTex", sColorSchemes[sCurrentColorScheme].GetBlockTex(1));
		mMatPlayerMotionTrail.SetTexture("_MainTex", sColorSchemes[sCurrentColorScheme].GetBlockTex(1));

		// The background gets this scheme's gradient colors before any listener runs.
		CameraBgMgr.theMgr.mColor1List = sColorSchemes[sCurrentColorScheme].mGradientColors1;
		CameraBgMgr.theMgr.mColor2List = sColorSchemes[sCurrentColorScheme].mGradientColors2;

		// The event is null when nothing has subscribed, and invoking it then would throw.
		if (OnColorSchemeChanged != null)
		{
			OnColorSchemeChanged(sCurrentColorScheme);
		}
    }

	public static int GetColorSchemeIndexFromWorld(int world)
	{
		// Worlds are 1-based and clamped to the list: with 7 schemes, world 0 gives 0, world 3
		// gives 2 and world 12 gives 6.
		return Mathf.Clamp(world - 1, 0, sColorSchemes.Count - 1);
	}

	public static int GetWorldFromColorSchemeIndex(int colorScheme)
	{
		// Reverses the mapping only for in-range worlds; clamped worlds do not round-trip.
		return colorScheme + 1;
	}

	public static ColorScheme GetColorSchemeFromWorld(int world)
	{
		return sColorSchemes[Mathf.Clamp(world - 1, 0, sColorSchemes.Count - 1)];
	}

	/// <summary>
	/// Calls Rebuild on the clamped scheme for the world; other schemes are left untouched.
	/// </summary>
	public static void RebuildColorScheme(int world)
	{
		GetColorSchemeFromWorld(world).Rebuild();
	}

	ColorScheme AddColorScheme(Color cSpaceBase, Color cSpaceHighlight, Color cPlayer, Color c1, Color c2, Color c3)
	{
		// The id passed is the current list count, so it equals the new scheme's index.
		ColorScheme tScheme = new ColorScheme(sColorSchemes.Count, cSpaceBase, cSpaceHighlight, cPlayer, c1, c2, c3);
		sColorSchemes.Add(tScheme);
		return tScheme;
	}
		
	public void ApplyBlockTex(GameObject obj, int index, int colorScheme = -1)
	{
        if (colorScheme == -1)
        {
            colorScheme = sCurrentColorScheme;
        }

		// Block indices are shifted by one before lookup, so ApplyBlockTex(obj, 0) asks the scheme
		// for block texture 1; GetBlockTex below does the same.
		Texture2D tex = sColorSchemes[colorScheme].GetBlockTex(index + 1);

		// Renderer.material gives the object its own material instance, so only this object
		// changes.
		obj.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
	}

	public Texture2D GetBlockTex(int index)
	{
		return sColorSchemes[sCurrentColorScheme].GetBlockTex(index + 1);
	}

	public Texture2D GetSpaceTex(TriGridSpaceObj spaceObj)
	{
        TriGridSpace tSpace = spaceObj.mSpace;
		TriGridSpace.Special tSpecial = tSpace.mSpecial;

		// The texture name depends on the special type: "icy"; "color_" plus mSpecialId;
		// "elevator_goal_" or "elevator_" plus mSpecialId, depending on mGoalId; otherwise the
		// goal id as text or "blank". For example, a color space with mSpecialId 2 asks for
		// "color_2".
		if (tSpecial == TriGridSpace.Special.kIcy)
		{
			return sColorSchemes[sCurrentColorScheme].GetSpaceTex("icy");
		}
		else if (tSpecial == TriGridSpace.Special.kColor)
		{
			return sColorSchemes[sCurrentColorScheme].GetSpaceTex("color_" + tSpace.mSpecialId);
		}
        else if (tSpecial == TriGridSpace.Special.kElevator)
        {
            if (tSpace.mGoalId >= 0)
            {
                return sColorSchemes[sCurrentColorScheme].GetSpaceTex("elevator_goal_" + tSpace.mSpecialId);
            }
            else
            {
                return sColorSchemes[sCurrentColorScheme].GetSpaceTex("elevator_" + tSpace.mSpecialId);
            }
        }
        else
        {
            if (tSpace.mGoalId >= 0)
            {
                return sColorSchemes[sCurrentColorScheme].GetSpaceTex("" + tSpace.mGoalId);
            }
            else
            {
                return sColorSchemes[sCurrentColorScheme].GetSpaceTex("blank");
            }
        }
	}

	/// <summary>
	/// Same lookup for an explicit scheme, except that elevator spaces are not singled out and fall
	/// through to the goal-id or "blank" names.
	/// </summary>
	public Texture2D GetSpaceTex(int colorScheme, TriGridSpaceObj spaceObj)
	{
		TriGridSpace tSpace = spaceObj.mSpace;
		TriGridSpace.Special tSpecial = tSpace.mSpecial;

		if (tSpecial == TriGridSpace.Special.kIcy)
		{
			return sColorSchemes[colorScheme].GetSpaceTex("icy");
		}
		else if (tSpecial == TriGridSpace.Special.kColor)
		{
			return sColorSchemes[colorScheme].GetSpaceTex("color_" + tSpace.mSpecialId);
		}
        else
        {
            if (tSpace.mGoalId >= 0)
            {
                return sColorSchemes[colorScheme].GetSpaceTex("" + tSpace.mGoalId);
            }
            else
            {
                return sColorSchemes[colorScheme].GetSpaceTex("blank");
            }
        }
	}
		
	public void ApplySpaceTex(TriGridSpaceObj spaceObj)
	{
		spaceObj.mRenderer.material.SetTexture("_MainTex", this.GetSpaceTex(spaceObj));
	}

	public Color GetColor(int index)
	{
		// Indexes the current scheme's mColors; ColoredButton reads entries 1 and 2 of this array
		// for highlight and pressed.
		return sColorSchemes[sCurrentColorScheme].mColors[index];
	}
		
	public static Color RGB(int r = 255, int g = 255, int b = 255, int a = 255)
	{
		// Each 0–255 component is divided by 255, e.g. RGB(0,93,183) gives about (0, 0.365,
		// 0.718); the result's alpha is 1.0.
		return new Color(r/255.0f, g/255.0f, b/255.0f, 1.0f);
	}

	public Mesh GetTetraMesh()
	{
		return mMesh[0];
	}

	public Mesh GetOctaMesh()
	{
		return mMesh[1];
	}

    public Mesh GetSpaceMesh()
    {
        return mMesh[2];
    }

	public void ApplyRandomMesh(GameObject obj)
	{
		// The int overload of Random.Range excludes its upper bound, so any index from 0 to
		// Length-1 can be picked.
		obj.GetComponent<MeshFilter>().mesh = mMesh[UnityEngine.Random.Range(0, mMesh.Length)];
	}

	public void ApplyMesh(TriGridObj obj)
	{
		// Octa and space blocks get their own meshes; every other block type gets the tetra mesh.
		if (obj.mBlockType == BlockType.kOcta)
		{
			obj.mModel.GetComponent<MeshFilter>().mesh = GetOctaMesh();
		}
		else if (obj.mBlockType == BlockType.kSpace)
		{
			obj.mModel.GetComponent<MeshFilter>().mesh = GetSpaceMesh();
		}
		else
		{
			obj.mModel.GetComponent<MeshFilter>().mesh = GetTetraMesh();
		}
	}
    /// <summary>
    /// On each scene change SetupColors returns at once after the first build, and SetColorScheme
    /// reapplies the scheme for the world current at that point. Before a manager exists this does
    /// nothing.
    /// </summary>
    public static void OnGotoScene(MetaMgr.Scene scene)
    {
        if (theMgr == null)
        {
            return;
        }

        theMgr.SetupColors();
        theMgr.SetColorScheme();
    }
}
