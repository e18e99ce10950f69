/*
 * Runs the game's entry point and its scene routing on the Host frame loop, and checks where they
 * go, from the logged route and from the build indices passed to sceneLoaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Theory]
    [InlineData(false, "scene: kGame, world: 0, level: 0, mode: kInGame")]
    [InlineData(true, "scene: kMainMenu")]
    public void BootGoesToTheGameWithoutASaveAndToTheMenuWithOne(bool hasSave, string route)
    {
        // A save in slot 1 is the only difference between the two cases: it sends boot to the main
        // menu instead of world 0, level 0.
        if (hasSave)
            SaveMgr.SerializeSaveData(1, new SaveData());
        Assert.Contains(route, Log(() => Assert.Equal(0, Program.Main(new[] { mDataPath }))));
    }

    [Fact]
    public void LoadAndGotoScenePassesThroughTheLoadSceneAndQuitQuits()
    {
        var loaded = new List<int>();
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            loaded.Add(scene.buildIndex);
            // Scenes load empty here, so the handler rebuilds the boot objects when the load scene
            // arrives.
            if (scene.buildIndex == (int)MetaMgr.Scene.kLoad)
                Program.BuildBootScene();
        };
        RunStartup();
        Assert.True(MetaMgr.NeedToLoad());

        MetaMgr.LoadAndGotoScene(MetaMgr.Scene.kEnding);
        Step(3);
        // Within three frames kLoad is loaded first and kEnding second, each at the start of its
        // own frame.
        Assert.Equal(new List<int> { (int)MetaMgr.Scene.kLoad, (int)MetaMgr.Scene.kEnding }, loaded);
        Assert.False(MetaMgr.NeedToLoad());

        MetaMgr.GotoScene(MetaMgr.Scene.kQuit);
        Assert.True(Host.sHasQuit);
    }
}
