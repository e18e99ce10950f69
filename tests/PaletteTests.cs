/*
 * Checks that a colour scheme picked by world number reaches every material, the camera
 * background, UI and sprite tints, and the block and space textures. Each test boots the scene and
 * then reads state from the MatMgr and CameraBgMgr singletons, calling Step to advance frames
 * where the managers act later. The world-to-scheme cases the tests expect are world 0 and 1 to
 * scheme 0, world 4 to 3, world 7 and 9 to 6, and going to the main menu with world 6 selects
 * scheme 5.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Special = TriGridSpace.Special;

public class PaletteTests : GameTest
{
    /// <summary>
    /// Reads the main texture through the renderer's material, where block and space textures are
    /// applied.
    /// </summary>
    static Texture2D Tex(Renderer r) => r.material.GetTexture("_MainTex");

    [Fact]
    public void SchemeFollowsTheWorldAndSceneChanges()
    {
        BootScene();
        var mat = MatMgr.theMgr;
        var bg = CameraBgMgr.theMgr;
        int fired = -1;
        Texture2D anchor = null;
        // The handler copies the anchor texture when the event fires, so the check on it shows the
        // material had already changed by then.
        MatMgr.OnColorSchemeChanged += s => { fired = s; anchor = mat.mMatAnchor.GetTexture("_MainTex"); };
        Assert.Equal(7, MatMgr.sColorSchemes.Count);

        // World 4 selects scheme 3, so the texture to expect comes from sColorSchemes[3] and the
        // event carries 3.
        mat.SetColorScheme(4);
        var tex = MatMgr.sColorSchemes[3].GetBlockTex(1);
        Assert.Equal(3, fired);
        Assert.Same(tex, anchor);
        foreach (var m in new[] { mat.mMatAnchorTrail, mat.mMatPlayerMotionTrail })
            Assert.Same(tex, m.GetTexture("_MainTex"));
        // The background texture is checked at two pixels, row 0 and row 1, against fixed colours
        // for scheme 3.
        Assert.Equal(MatMgr.RGB(6, 17, 34), bg.mBgTex.GetPixel(0, 0));
        Assert.Equal(MatMgr.RGB(26, 27, 44), bg.mBgTex.GetPixel(0, 1));

        // Changing the world alone has no effect here; the scheme is reapplied only once the scene
        // change is routed.
        GameMgr.theWorld = 6;
        MetaMgr.GotoScene(MetaMgr.Scene.kMainMenu);
        Assert.Equal(5, fired);
        Assert.Equal(MatMgr.RGB(184, 156, 145), bg.mBgTex.GetPixel(0, 1));
    }

    [Fact]
    public void WorldMappingAndASecondBootScene()
    {
        MetaMgr.GotoScene(MetaMgr.Scene.kMainMenu); // no managers yet: no-op
        Step();
        BootScene();
        var mat = MatMgr.theMgr;
        var bg = CameraBgMgr.theMgr;
        var schemes = MatMgr.sColorSchemes;
        // A second boot scene creates duplicate managers, and the asserts that follow expect the
        // singletons and the scheme list to stay the originals.
        Program.BuildBootScene();
        Step(); // copies go; routing reapplies
        Assert.Same(mat, MatMgr.theMgr);
        Assert.Same(bg, CameraBgMgr.theMgr);
        Assert.Same(schemes, MatMgr.sColorSchemes);

        // Worlds 0 and 1 both give scheme 0, and world 9 is held to the last of the 7 schemes.
        foreach (var (world, scheme) in new[] { (0, 0), (1, 0), (9, 6) })
        {
            mat.SetColorScheme(world);
            Assert.Equal(scheme, MatMgr.sCurrentColorScheme);
            Assert.Equal(schemes[scheme].mSpaceBaseColor, bg.mBgTex.GetPixel(0, 0));
        }
    }

    [Fact]
    public void ColoredFollowUntilDestroyed()
    {
        BootScene();
        var mat = MatMgr.theMgr;
        Step(2); // routed and loaded
        var half = new Color(0, 0, 0, .5f);
        // Each entry holds the colouring component, a way to read the tinted colour back, and
        // whether the original alpha of .5 survives.
        var parts = new List<(MonoBehaviour c, System.Func<Color> col, bool keepsAlpha)>();
        void Add<G, C>(bool keeps) where G : Graphic where C : MonoBehaviour
        {
            var g = new GameObject().AddComponent<G>();
            g.color = half;
            parts.Add((g.gameObject.AddComponent<C>(), () => g.color, keeps));
        }
        // Image, TextMeshPro and TextMeshProUGUI are expected to reach full alpha; the Graphic,
        // Text and sprite components keep .5.
        Add<Image, ColoredGraphic>(true);
        Add<Image, ColoredImage>(false);
        Add<Text, ColoredText>(true);
        Add<TextMeshPro, ColoredTextMesh>(false);
        Add<TextMeshProUGUI, ColoredTextPro>(false);
        var sprite = new GameObject().AddComponent<SpriteRenderer>();
        sprite.color = half;
        parts.Add((sprite.gameObject.AddComponent<ColoredSprite>(), () => sprite.color, true));
        void Check(int scheme)
        {
            var t = MatMgr.sColorSchemes[scheme].mTextColor;
            foreach (var p in parts)
                Assert.Equal(new Color(t.r, t.g, t.b, p.keepsAlpha ? .5f : 1f), p.col());
        }

        Step();
        Check(0);
        // World 7 maps to scheme 6.
        mat.SetColorScheme(7);
        Check(6);
        // Once the components are destroyed they stop following, so after switching to world 3 the
        // colours still match scheme 6.
        foreach (var p in parts)
            UnityEngine.Object.Destroy(p.c);
        Step();
        mat.SetColorScheme(3);
        Check(6);
    }

    [Fact]
    public void BlockAndSpaceLooks()
    {
        BootScene();
        var mat = MatMgr.theMgr;
        mat.SetColorScheme(3);
        var block = new GameObject().AddComponent<TriGridObj>();
        block.mModel = block.gameObject;
        var filter = block.gameObject.AddComponent<MeshFilter>();
        var r = block.gameObject.AddComponent<Renderer>();

        // Block texture 0 is filled with colour 1 of the current scheme, and ApplyBlockTex(…, 2,
        // 6) gives colour 3 of scheme 6: texture i carries colour i + 1.
        mat.ApplyBlockTex(block.gameObject, 0);
        Assert.Same(mat.GetBlockTex(0), Tex(r));
        Assert.Equal(MatMgr.RGB(235, 245, 238), mat.GetColor(1));
        Assert.Equal(mat.GetColor(1), Tex(r).GetPixel(0, 0));
        mat.ApplyBlockTex(block.gameObject, 2, 6);
        Assert.Equal(MatMgr.sColorSchemes[6].mColors[3], Tex(r).GetPixel(0, 0));

        // Each block type indexes mMesh directly by its enum value.
        foreach (var type in new[] { BlockType.kTetra, BlockType.kOcta, BlockType.kSpace })
        {
            block.mBlockType = type;
            mat.ApplyMesh(block);
            Assert.Same(mat.mMesh[(int)type], filter.mesh);
        }
        var picked = new HashSet<Mesh>();
        // 100 random picks are expected to reach all 3 meshes at least once.
        for (int i = 0; i < 100; ++i)
        {
            mat.ApplyRandomMesh(block.gameObject);
            picked.Add(filter.mesh);
        }
        Assert.Equal(3, picked.Count);

        var space = new GameObject().AddComponent<TriGridSpaceObj>();
        space.mRenderer = space.gameObject.AddComponent<Renderer>();
        // Only a goal id is set, so this space is expected to take the per-goal texture.
        space.mSpace = new TriGridSpace { mGoalId = 2 };
        mat.ApplySpaceTex(space);
        Assert.Same(mat.GetSpaceTex(space), Tex(space.mRenderer));
    }

    [Fact]
    public void SpaceKeysAndRebuild()
    {
        BootScene();
        var mat = MatMgr.theMgr;
        var cs = MatMgr.sColorSchemes[6];
        var space = new GameObject().AddComponent<TriGridSpaceObj>();
        // key, key for scheme 6
        foreach (var (sp, id, goal, key, keyOf) in new[] {
            (Special.kIcy, 0, -1, "icy", "icy"), (Special.kColor, 2, -1, "color_2", "color_2"),
            (Special.kElevator, 1, -1, "elevator_1", "blank"), (Special.kElevator, 1, 3, "elevator_goal_1", "3"),
            (Special.kNone, 0, 4, "4", "4"), (Special.kNone, 0, -1, "blank", "blank") })
        {
            space.mSpace = new TriGridSpace { mSpecial = sp, mSpecialId = id, mGoalId = goal };
            var tex = mat.GetSpaceTex(space);
            Assert.Equal(key, tex.name);
            // A second lookup returns the same instance, so textures are cached by key.
            Assert.Same(tex, mat.GetSpaceTex(space));
            tex = mat.GetSpaceTex(6, space);
            Assert.Equal(keyOf, tex.name);
            // Blank textures use the scheme's base colour; every other key uses its highlight
            // colour.
            Assert.Equal(keyOf == "blank" ? cs.mSpaceBaseColor : cs.mSpaceHighlightColor, tex.GetPixel(0, 0));
        }

        // Rebuild makes every texture anew from the scheme's current colours.
        var scheme = MatMgr.sColorSchemes[0];
        // Editing a scheme's colours changes nothing until RebuildColorScheme runs; after it,
        // block texture 0 shows the new colour 1 and the blank space shows the new base colour.
        var red = MatMgr.RGB(255, 0, 0);
        scheme.mColors[1] = red;
        scheme.mSpaceBaseColor = red;
        MatMgr.RebuildColorScheme(0);
        Assert.Equal(red, mat.GetBlockTex(0).GetPixel(0, 0));
        Assert.Equal(red, mat.GetSpaceTex(space).GetPixel(0, 0));
    }
}
