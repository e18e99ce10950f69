/*
 * Routes scene changes. LoadAndGotoScene records a target in the static sSceneToGoto and opens the
 * load scene, whose Start then passes that target to GotoScene. GotoScene notifies the audio,
 * material, animation and camera-background managers before loading the scene asynchronously, and
 * for kQuit it exits the application instead. Scenes are loaded by casting the enum to an int, so
 * the member order must match the build scene indices.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class MetaMgr : MonoBehaviour
{
    #region FIELDS
    public enum Scene
    {
        kLoad,
        kMainMenu,
        kGame,
        kIntro,
        kInterlude,
        kEnding,

        kQuit,

        kNumScenes,
    }

    /// <summary>
    /// kNumScenes means "no target". In the editor, the component's value is used only when the
    /// static target is unset.
    /// </summary>
    public Scene    mSceneToGoto    = Scene.kNumScenes;
    public static Scene
                    sSceneToGoto    = Scene.kNumScenes;
    #endregion

    #region UNITY
    void Start()
    {
        // An unset target means the app started directly in this scene, so a starting scene is
        // chosen here.
        if (sSceneToGoto == Scene.kNumScenes)
        {
            if (Application.isEditor && mSceneToGoto != Scene.kNumScenes)
            {
                // In the editor the scene picked on the component, if any, is used so any scene
                // can be started directly.
                sSceneToGoto                = mSceneToGoto;
            }
            else
            {
                // No sleep lock.
                Screen.sleepTimeout     = SleepTimeout.NeverSleep;

                // On the first launch the menu is skipped and the game starts at world 0, level 0.
                if (SaveMgr.sIsFirstLoad)
                {
                    GameMgr.theLvlIsSet     = true;
                    GameMgr.theWorld        = 0;
                    GameMgr.theLvl          = 0;
                    GameMgr.sMode           = GameMgr.Mode.kInGame;
                    sSceneToGoto            = Scene.kGame;
                }
                else
                {
                    sSceneToGoto            = Scene.kMainMenu;
                }
            }
        }

        GotoScene(sSceneToGoto);
    }

    #endregion

    #region PUBLIC
    /// <summary>
    /// True while either the audio or the material manager instance is missing.
    /// </summary>
    public static bool NeedToLoad()
    {
        return AudioMgr.theMgr == null || MatMgr.theMgr == null;
    }

    public static void LoadAndGotoScene(Scene scene)
    {
        sSceneToGoto    = scene;

        SceneManager.LoadScene((int)Scene.kLoad);
    }

    public static void GotoScene(Scene scene)
    {
        if (scene == Scene.kQuit)
        {
            Application.Quit();
            return;
        }

        // The managers are notified before the asynchronous load begins.
        AudioMgr.OnGotoScene(scene);
        MatMgr.OnGotoScene(scene);
        AnimMgr.theSpecialState = AnimMgr.SpecialState.kNone;
        CameraBgMgr.OnGotoScene(scene);
        SceneManager.LoadSceneAsync((int)scene);
    }
    #endregion
}
